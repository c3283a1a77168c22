/*
 * Plain data naming an image by ID, plus its original size.
 */
using UnityEngine;

public class VisionImageData
{
    public string ImageID;

    public Vector2 OriginSize;
}
