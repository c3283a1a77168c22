/// <summary>
/// A float range; Min equal to Max means no limit to the number boxes.
/// </summary>
[System.Serializable]
public struct RangeF
{
    public float Min;
    public float Max;
}
