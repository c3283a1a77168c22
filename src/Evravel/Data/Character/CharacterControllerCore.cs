using System;
using UnityEngine;

namespace Evravel.Data.Character
{
    /// <summary>
    /// 包含与animat相关的数据结构
    /// </summary>
    public class MotionInfo
    {
        public float averageDuration { get; set; }
        public float averageAngularSpeed { get; set; }
        public Vector3 averageSpeed { get; set; }
        public float apparentSpeed { get; set; }
        public bool isLooping { get; set; }
        public bool isHumanMotion { get; set; }
        /// <summary>
        /// 判断是否为旧的Legacy动画
        /// Is this motion an old "legacy" motion?
        /// </summary>
        public bool legacy { get; set; }

        public MotionInfo()
        {
            this.averageDuration = 0f;
            this.averageAngularSpeed = 0f;
            this.averageSpeed = default;
            this.apparentSpeed = 0f;
            this.isLooping = false;
            this.isHumanMotion = false;
            this.legacy = false;

        }
        /// <summary>
        /// Throws NullReferenceException when motion is null.
        /// </summary>
        public MotionInfo(Motion motion) : this()
        {
            this.averageDuration = motion.averageDuration;
            this.averageAngularSpeed = motion.averageAngularSpeed;
            this.averageSpeed = motion.averageSpeed;
            this.apparentSpeed = motion.apparentSpeed;
            this.isLooping = motion.isLooping;
            // Copied here and again in AnimationClipInfo; both read the same property.
            this.legacy = motion.legacy;
            this.isHumanMotion = motion.isHumanMotion;
        }

    }
    /// <summary>
    /// Adds AnimationClip-only properties on top of the base Motion snapshot.
    /// </summary>
    public class AnimationClipInfo : MotionInfo
    {
        /// <summary>
        /// Clip的持续时间，以秒为单位
        /// </summary>
        public float length { get; set; }

        /// <summary>
        /// 该动画是否至少包含一个RootT或RootQ的跟踪曲线。
        /// 这项属性作为AnimationClip.hasRootCurves只读，用于获取当前片段是否具有RootT或RootQ曲线       
        ///他们对应AnimationCurve，RootT和RootQ类型的绑定。
        /// </summary>
        public bool hasRootCurves { get; set; }

        /// <summary>
        /// Does the Clip have any keyframe based motion curves?  
        /// Used for getting whether this clip has any keyframe based motion curves
        /// </summary>
        public bool hasMotionCurves { get; set; }

        /// <summary>
        /// Does this clip use floating pointing curves to control Transform in the animation?  
        /// Used for getting whether this clip has floating pointing curves to control Transform in the animation
        /// </summary>
        public bool hasMotionFloatCurves { get; set; }

        /// <summary>
        /// Does this clip have root transform curves animating the game object, and are not considered to be Humanoid.
        /// </summary>
        public bool hasGenericRootTransform { get; set; }
        /// <summary>
        /// Is the motion clip empty, as in the clip doesn’t contain any curves.
        /// 判断该动画是否为空。为空意味着不包含任何动态曲线（只有一个默认值，不会进行动画混合）
        /// </summary>
        public bool empty { get; set; }
        /// <summary>
        /// 判断此动作是否来自人类模型
        /// Is this motion from a humanoid?
        /// https://docs.unity3d.com/Manual/class-AnimationClip.html
        /// </summary>
        public bool humanMotion { get; set; }

        /// <summary>
        /// 该动作播放所占的空间范围。
        /// Motion的局部坐标包裹框
        /// </summary>
        public Bounds localBounds { get; set; }

        /// <summary>
        /// 返回动画行为 如 WrapMode.Default Legacy动画专用  
        /// </summary>
        public WrapMode wrapMode { get; set; }

        /// <summary>
        /// 动画的帧率（以每秒为单位）
        /// </summary>
        public float frameRate { get; set; }
        /// <summary>
        /// Explicit defaults match what the base constructor already sets for the inherited fields.
        /// </summary>
        public AnimationClipInfo()
        {
            this.length = 0f;
            this.hasRootCurves = false;
            this.hasMotionCurves = false;
            this.hasMotionFloatCurves = false;
            this.hasGenericRootTransform = false;
            this.empty = false;
            this.humanMotion = false;
            this.localBounds = default;
            this.wrapMode = default;
            this.frameRate = 0f;

        }
        /// <summary>
        /// The clip must be non-null; base(motion) reads it before these lines run.
        /// </summary>
        public AnimationClipInfo(AnimationClip motion) : base(motion)
        {
            this.hasMotionCurves = motion.hasMotionCurves;
            this.hasMotionFloatCurves = motion.hasMotionFloatCurves;
            this.hasGenericRootTransform = motion.hasGenericRootTransform;
            this.empty = motion.empty;
            this.humanMotion = motion.humanMotion;
            this.legacy = motion.legacy;
            this.localBounds = motion.localBounds;
            this.wrapMode = motion.wrapMode;
            this.frameRate = motion.frameRate;
            this.length = motion.length;
            this.hasRootCurves = motion.hasRootCurves;

        }
    }

    /// <summary>
    /// Links a state, the condition that selects it, and its clip, for lookup by any of the three
    /// names.
    /// </summary>
    public class AnimationStateInfo
    {
        /// <summary>
        /// 目标状态
        /// </summary>
        public AnimationClipInfo destinationState { get; set; }

        public string stateName { get; set; }

        public string condition { get; set; }

        /// <summary>
        /// 指向动作片段名称拷贝来自动画剪辑的引用名称
        /// </summary>
        public string motionName { get; set; }

        public AnimationStateInfo()
        {

        }
        /// <summary>
        /// Null or empty names never match, even if a field is itself empty; comparison is ordinal
        /// and case sensitive.
        /// </summary>
        public bool isNameEquals(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            return string.Equals(name, stateName) ||
                    string.Equals(name, condition) ||
                    string.Equals(name, motionName);
        }
        /// <summary>
        /// 使用clip做构造器
        /// </summary>
        /// <param name="clip"></param>
        public AnimationStateInfo(AnimationClip clip)
        {
            destinationState = new AnimationClipInfo(clip);
            motionName = clip.name;
            stateName = clip.name;
            condition = clip.name;
        }

    }

}
