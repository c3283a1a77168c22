/// <summary>
/// Categories for a PlayerablePrefab's pType, with fixed values 0 through 5.
/// </summary>
public enum PrefabType
{
    地形 = 0,
    树木 = 1,
    建筑 = 2,
    交通 = 3,
    其他 = 4,
    音乐 = 5
}
