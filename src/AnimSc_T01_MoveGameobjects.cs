/*
 * Moves Component.Position in a straight line from beginPosition to stopPosition over the clip's
 * duration. ReloadParameters must run first, because it builds the two PointBinder objects that
 * the panel callbacks use. When the clip has a component, ReloadParameters also places the path at
 * that component's base position. Drag edits come back through setBeginPosition and
 * setStopPosition, which seek again at the player's current time so the edit shows at once.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// 第0类型的动画.
/// 位移.
/// 改动画有三个步骤：
///
/// 1、在一段时间之内，“激活”显示成想要的形态.
/// 2、在一段时间【内】加入具体的动画持续到形态生成之后.
/// 3、在一段时间之后，【丢弃】“激活”的想要状态，进行回退.
/// </summary>
/// <remarks>
/// "激活"和"丢弃"，更想要的功能可能大多数是布尔属性。这个及其有用。请使用IKeyFrameManager的接口操作布尔属性.
/// 如果想要更好的支持易用性，请对激活和丢弃的状态请去静态存储到AnimateClip的Parameters里面.
/// </remarks>
public class AnimSc_T01_MoveGameobjects : AnimSc_Base
{
	static Vector3 defaultTranslateDistance = new Vector3(3, 0, 3);
	[DynamicPropertyAttribute("初始位置", nameof(positionChanged), callbackBindings = BindingFlags.Instance | BindingFlags.NonPublic)]
	Vector3 beginPosition = default;

	[DynamicPropertyAttribute("结束位置", nameof(positionChanged1), callbackBindings = BindingFlags.Instance | BindingFlags.NonPublic)]
	Vector3 stopPosition = default;

	Vector3 differenceValue => stopPosition - beginPosition;

	private PointBinder beginBinder;
	private PointBinder stopBinder;

	public AnimSc_T01_MoveGameobjects()
	{
	}

	[DynamicPropertiesPanelActiveCallback]
	void onActivePropertiesPanel()
	{
		// The binders are null until ReloadParameters has run.
		beginBinder.point = beginPosition;
		stopBinder.point = stopPosition;
		ObjectDragMoveRelativeEditor.ActivePointSelector(new PointBinder[] { beginBinder, stopBinder });
	}

	[DynamicPropertiesPanelDeActiveCallback]
	void onDeActivePropertiesPanel()
	{
		ObjectDragMoveRelativeEditor.DeactivePointSelector();
	}

	void positionChanged1()
	{
		TalbevikDebug.LogWarning("结束位置");
	}

	void positionChanged()
	{
		TalbevikDebug.LogWarning("初始位置");
	}

	private void setStopPosition(Vector3 obj)
	{
		this.stopPosition = obj;
		this.Seek(Player.Time.time);
	}

	private void setBeginPosition(Vector3 obj)
	{
		// Holding Alt moves both ends together and keeps the current offset.
		if (UserInputUtility.Alt)
		{
			ResetStartPosition(obj);
		}
		else
			this.beginPosition = obj;

		this.Seek(Player.Time.time);
	}

	public AnimSc_T01_MoveGameobjects(AnimateTransformAnimate component)
	{
		this.Component = component;
	}

	/// <summary>
	/// Example: start 2, duration 4 and time 3 give percent 0.25, so a move from (0,0,0) to (3,0,3)
	/// places the object at (0.75,0,0.75). A zero duration leaves the position as it is.
	/// </summary>
	public override void Seek(float time)
	{
		if (!AnimateClip.PointIn(time))
		{
			return;
		}

		float diffTime = time - AnimateClip.start;
		float duration = VisionHelper.GetDuration(this.AnimateClip);
		if (duration == 0)
		{
			return;
		}

		float percent = diffTime / duration;
		percent = Mathf.Clamp01(percent);
		Component.Position = beginPosition + percent * differenceValue;
	}

	public void ResetStartPosition(Vector3 point)
	{
		// The offset is read before beginPosition changes. For example, begin (0,0,0), stop
		// (3,0,3) and point (1,0,1) give stop (4,0,4). The stop binder is updated so its handle
		// follows.
		var xx = this.differenceValue;
		this.beginPosition = point;
		this.stopPosition = beginPosition + xx;
		this.stopBinder.point = this.stopPosition;
	}

	public override void ReloadParameters()
	{
		if (beginBinder == null)
		{
			beginBinder = new PointBinder
			{
				point = this.beginPosition,
				hitPointOffset = Vector3.zero,
				changeCallback = setBeginPosition
			};
			stopBinder = new PointBinder()
			{
				point = stopPosition,
				hitPointOffset = Vector3.zero,
				changeCallback = setStopPosition
			};
		}

		if (Component != null)
		{
			// Sets the offset to defaultTranslateDistance first, so the path becomes basePosition
			// to basePosition plus (3,0,3).
			this.stopPosition = this.beginPosition + defaultTranslateDistance;
			ResetStartPosition(Component.basePosition);
		}
	}
}
