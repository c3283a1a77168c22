/*
 * Keeps a static reference to the scene instance so that its hidden timeline-graphic prefab can be
 * fetched from anywhere; GetTimelinePrefab returns null before Awake has run.
 */
using UnityEngine;

public class TimelineCanvaslayerManager : RectMonoBehaviour
{
    [SerializeField]
    private Timeline_CanvasGraphic prefab;
    private static TimelineCanvaslayerManager singleton;

    protected override void Awake()
    {
        // Deactivates the template so that the prefab itself never shows in the scene.
        this.prefab.gameObject.SetActive(false);
        singleton = this;
    }

    public static Timeline_CanvasGraphic GetTimelinePrefab(string tips)
    {
        return singleton?.prefab; 
    } 

}
