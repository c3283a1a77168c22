/// <summary>
/// Pixel position and size of one rectangle to cut from a source image.
/// </summary>
public class TextureCutInfo {
    public int x;
    public int y;
    public int width;
    public int height;
}
