/*
 * Screen-space canvas shared through a singleton that is found or created on demand. Each frame it
 * asks every registered provider whether it has new content through CanClearDirty. For each such
 * provider it passes to Draw every world object that has no match in alreadyUsed. It then lets
 * each used screen object refresh itself when that object reports dirty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 绘制在激活了 Display = Global 的相机
/// </summary>
public class ScreenCanvas: RectMonoBehaviour
{
    [Obsolete("破旧的屏幕内容显示方案, 放弃", true)]
    Iw2sResourcesFactory factory;
	
    private List<Iw2sWorldObjectProvider> worldObjectsProviders = new List<Iw2sWorldObjectProvider>();
	
    private List<Iw2sScreenObject> alreadyUsed = new List<Iw2sScreenObject>();

    private static ScreenCanvas singleton;

    public static ScreenCanvas Singleton
    {
		get {
			// Looks up or creates the instance on first access, so callers do not need to place
			// one in the scene first.
			if (!singleton)
			{
				CheckState();
			}
			return singleton;
		}
	}

    void Update() {
        //dirty check
        checkProvider();
        //remove outside
        clearCheck();
		
        checkDirty();
    }

    void checkDirty()
	{
        foreach(var q in alreadyUsed)
		{
            if (q.markAsDirty())
			{
                q.UpdateDirt();
			}
		}
	}

    void checkProvider()
    {
        foreach (var provider in worldObjectsProviders)
        {
            if (provider.CanClearDirty())
            {
                //process this provider to gen
                Gen(provider);
            }
        }
    }

	bool NeedToDraw(Iw2sWorldObject item)
    {
        // An item counts as already drawn when any used screen object shares its reference. A null
        // result from Find means that none does.
        return alreadyUsed.Find((Iw2sScreenObject obj) =>
        {
            return obj.SameReference(item);
        }) == null;
    }

    void clearCheck()
    {

    }

    public void Draw(Iw2sWorldObject source)
    {
    
    }

    void init()
    {

    }

	/// <summary>
	/// registery some provider that ready to dirty..
	/// </summary>
	/// <param name="provider"></param>
	public void RegisterProvider(Iw2sWorldObjectProvider provider)
    {
        // Duplicate registrations are ignored, so each provider is polled once per frame.
        if (!worldObjectsProviders.Contains(provider))
            worldObjectsProviders.Add(provider);
    }

    void Gen(Iw2sWorldObjectProvider provider)
    {
        foreach (var item in provider.GetIw2sWorldObject())
        {
            if (NeedToDraw(item))
            {
                Draw(item);
            }
        }
    }

    internal static void CheckState()
    {
        // Unity's overloaded null check also treats destroyed objects as null.
        if (!singleton)
            singleton = FindObjectOfType<ScreenCanvas>();

        if (!singleton)
        {
            GameObject _ = new GameObject("[ScreenCanvas]");
            singleton = _.AddComponent<ScreenCanvas>();
            singleton.init();
        }
    }
}
