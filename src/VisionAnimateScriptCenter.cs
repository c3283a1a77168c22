/*
 * Static hub for the animation catalog and clip creation. ListAllAnimations hands out a copy of
 * the fixed AnimationInfo list. CreateAnimate wraps an entry in an AnimateInfoClip, gets an
 * instance from AnimScCreationFactory by its Class name, attaches the clip and calls
 * ReloadParameters. The hub also keeps one timeline binder per AnimateTransformAnimate, created on
 * the first update and destroyed on removal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public static class VisionAnimateScriptCenter
{
	public class ANIMATE_TYPE
	{
		public const string EntryAnimate = "出场动画";
		public const string StrongAnimate = "强调动画";
		public const string ExitAnimate = "退场动画";
		public const string Clear = "Clear";
	}

	/// <summary>
	/// The Type values match the ANIMATE_TYPE constants, and the Clear entry has an empty Class.
	/// </summary>
	static List<AnimationInfo> animations = new List<AnimationInfo>()
	{
		new AnimationInfo()
		{
			Class = "",
			Icon="None_Anim",
			Name="无动画",
			Type=ANIMATE_TYPE.Clear,
			Keywords=new string[]{"default"}
		},
		new AnimationInfo()
		{
			Class = nameof(AnimSc_T01_ActiveGameObject),
			Icon="sample_1",
			Name="默认显示",
			Type="出场动画",
			Keywords=new string[]{"出场 显示"}
		},
		new AnimationInfo()
		{
			Class=nameof(AnimSc_T01_MoveGameobjects),
			Icon="direct_move",
			Name="直线移动",
			Type="强调动画",
			Keywords=new string[]{"强调 移动 位置"}
		},
		new AnimationInfo()
		{
			Class=nameof(AnimSc_T01_DeactiveGameObject),
			Icon="sample_2",
			Name="默认退场",
			Type="退场动画",
			Keywords=new string[]{"退场 消失"}
		}
	};

	public static List<AnimationInfo> ListAllAnimations()
	{
		UpdateAnimationList();
		// Returns a new list, so callers can change it without touching the catalog.
		return new List<AnimationInfo>(animations);
	}

	static AnimScCreationFactory animScFactory = new AnimScCreationFactory();

	public static void OpenAnimateSelector(NormalSceneObject3D obj)
	{
		AnimationWindow3DObjects.instance?.AddOrUpdateAnimate(obj.TransformAnimateComponent);
	}

	public static I3DAnimationClip CreateAnimate(AnimationInfo info)
	{
		return CreateAnimate(new AnimateInfoClip
		{
			AnimationInfo = info,
			Parameters = GetDefaultAnimateParameters(info)
		});
	}

	public static I3DAnimationClip CreateAnimate(AnimateInfoClip info)
	{
		var r = createAnimateClipByClassName(info.AnimationInfo.Class);
		r.AnimateClip = info;
		r.ReloadParameters();
		return r;
	}

	public static IPropertiesProvider GetPropertiesProvider(string className)
	{
		return DynamicPropertiesProvider.Create(className);
	}

	internal static IPropertiesProvider GetPropertiesProvider(I3DAnimationClip anim)
	{
		return DynamicPropertiesProvider.Create(anim);
	}

	private static I3DAnimationClip createAnimateClipByClassName(string className)
	{
		return animScFactory.GetCreator(className).Create(className);
	}

	private static string[] GetDefaultAnimateParameters(AnimationInfo info)
	{
		TalbevikDebug.LogEditor("获取改动画的默认属性", TalbevikDebugLogType.Normal_5);
		// Always returns an empty array, so new clips start with no parameters.
		return new string[0];
	}

	private static void UpdateAnimationList()
	{
	}


	/// <summary>
	/// Keyed by the animate component; each value is the binder on that component's timeline
	/// GameObject.
	/// </summary>
	static Dictionary<AnimateTransformAnimate, AnimateTransformAnimateTimelineBinder> tl_maps
		= new Dictionary<AnimateTransformAnimate, AnimateTransformAnimateTimelineBinder>();

	internal static void CreateOrUpdateTimeline(AnimateTransformAnimate transAnim)
	{
		AnimateTransformAnimateTimelineBinder comp = null;
		if (tl_maps.ContainsKey(transAnim))
		{
			comp = tl_maps[transAnim];
		}
		else
		{
			var tl = TimelineGUIManager.CreateTimeline<TimelineAutoType>();
			comp = tl.gameObject.AddComponent<AnimateTransformAnimateTimelineBinder>();
			tl_maps.Add(transAnim, comp);
			comp.SetTimeline(tl);
			comp.SetTarget(transAnim);
		}

		// Runs on both paths, so an existing timeline is also marked for refresh.
		comp.SetDirty();
	}

	internal static void RemoveTimeline(AnimateTransformAnimate transAnim)
	{
		if (tl_maps.ContainsKey(transAnim))
		{
			var x = tl_maps[transAnim];
			// The entry is removed before Release and Destroy; a key that is not present does
			// nothing.
			tl_maps.Remove(transAnim);
			x.Release();
			GameObject.Destroy(x.gameObject);
		}
	}
}
