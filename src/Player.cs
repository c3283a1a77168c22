/*
 * Drives timeline playback through a lazily created Player GameObject that holds every registered
 * IPlayableObject. While isPlaying is set, Update advances Player.Time.time by Unity delta time or
 * wall-clock time, scaled by ElapseSpeed. It then wraps or clamps the time to CaptureMaxLength and
 * seeks each object to it. Playback stops on a key press, at the end of the capture, or when the
 * installed stop predicate returns true. Resume calls Prepare on every object and Pause calls
 * QuitPlay. Static properties convert between timeline pixels and seconds using TimeScale,
 * FixedRatio, UI scale, header width and Offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TalbevikCor;
using Vision.MovieDirector;
using UnityEngine.Events;

internal abstract class RuntimeEditorBaseAbs : IRuntimeEditor
{
    public abstract Type target { get; }

    public abstract void Delete(object obj);
}

internal abstract class RuntimeEditorBaseAbs<T> : RuntimeEditorBaseAbs where T : class
{
    public override Type target => typeof(T);
    public abstract void Delete(T obj);

    /// <summary>
    /// Casts to T and forwards to the typed overload; an object of any other type goes to
    /// NonTypeObejctMet, which does nothing unless a subclass overrides it.
    /// </summary>
    public override void Delete(object obj)
    {
        var refObj = obj as T;
        if (null == refObj)
        {
            NonTypeObejctMet(obj);
            return;
        }

        Delete(refObj);
    }

    protected virtual void NonTypeObejctMet(object o) { }
}


class VisionFileEditor : RuntimeEditorBaseAbs<VisionFile>
{
    public override void Delete(VisionFile file)
    {

    }
}
class VisionFileEditorAudio_TTS_File : RuntimeEditorBaseAbs<Audio_TTS_File>
{
    public override void Delete(Audio_TTS_File obj)
    {

    }
}

public class Player : MonoBehaviour
{
    public static float EditorTimeScale { get; internal set; } = 1;
    internal static bool blockCameraTrace { get; private set; } = false;
    /// <summary>
    /// Backing field for isPlaying; the per-frame tick only advances time while it is true.
    /// </summary>
    public static bool m_IsPlaying = false;

    // Player.TimeFiexScale  Fix Timeline Ruler Scale Pixel Per Timeline
    public static float TimeScale { get; set; } = 1;

    // Player.TimeFiexScale  Fix Timeline Ruler Scale Pixel Per Timeline
    public static int FixedRatio { get; set; } = 200;

    /// <summary>
    /// Pixel width of the timeline header, subtracted from the pointer x before converting to time.
    /// </summary>
    public static float ConstHeaderWidth = 132;

    public static float ElapseSpeed { get; set; } = 1;

    //Holds every playable objects in instance.
    static Player m_Player;
    /// <summary>
    /// Instance list reached from static code through objs, so touching objs creates the Player if
    /// none exists.
    /// </summary>
    List<IPlayableObject> m_objs = new List<IPlayableObject>();
    /// <summary>
    /// Re-entry guard: a stop predicate may itself call Stop or Pause, which would call
    /// clearStopPlayerEventRunIfNotNull again; the flag makes that nested call return at once.
    /// </summary>
    private static bool isClearStopEventCallbackIng = false;

    private void Update()
    {
        Play();
    }

    private void OnDestroy()
    {
        m_Player = null;
    }

    /// <summary>
    /// Creates the Player on first access and again after OnDestroy clears m_Player; a re-created
    /// Player starts with an empty object list.
    /// </summary>
    static Player player
    {
        get
        {
            if (null == m_Player)
            {
                CreatePlayer();
            }

            return m_Player;
        }
    }

    public static bool isPlaying
    {
        get { return m_IsPlaying; }
        set { m_IsPlaying = value; }
    }

    public static int CaptureMaxLength
    {
        get
        {
            return Vision.MovieDirector.Editor.Project.Config.maxCaptureLength;
        }
        // Values below 5 are raised to 5, and the event fires only on a real change. Setting 3
        // when the stored value is 60 stores 5 and raises OnCaptureLengthChanged(5).
        set
        {
            if (value < 5)
            {
                value = 5;
            }
            if (Vision.MovieDirector.Editor.Project.Config.maxCaptureLength != value)
            {
                Vision.MovieDirector.Editor.Project.Config.maxCaptureLength = value;
                OnCaptureLengthChanged.Invoke(value);
            }
        }
    }

    public static float Offset { get; set; }

    public static UnityIntEvent OnCaptureLengthChanged = new UnityIntEvent();

    internal static void Clear()
    {
        objs.Clear();
    }

    public static float PointerRepresentTime => (Input.mousePosition.x * ScreenPixelScale - ConstHeaderWidth) * AnchoredPosition2Time - Offset;
    public static float Time2AnchoredPosition => TimeFiexScale * ScreenPixelScale;
    public static float AnchoredPosition2Time => Pixel2Time / ScreenPixelScale;
    public static float Time2Pixel => TimeFiexScale;
    /// <summary>
    /// With TimeScale 1, FixedRatio 200 and UI scale 1, TimeFiexScale is 200 pixels per second and
    /// Pixel2Time is 0.005. A mouse x of 332 gives (332 - 132) * 0.005 - Offset = 1 - Offset
    /// seconds.
    /// </summary>
    public static float PointerXRepresenTime => (UserInputUtility.MousePosition.x - ConstHeaderWidth) * Pixel2Time - Offset;
    public static float Pixel2Time => 1 / Time2Pixel;
    /// <summary>
    /// ScreenPixelScale is 1 / UIScale, so this equals TimeScale * FixedRatio * UIScale: a larger
    /// UI scale spreads each second over more pixels.
    /// </summary>
    public static float TimeFiexScale => TimeScale * FixedRatio / ScreenPixelScale;
    public static float ScreenPixelScale => 1 / Global.Program.UIScale;
    public static float TimelineAnchorPositionToTime(float screenPosition)
    {
        // Equals position * Pixel2Time * UIScale - Offset; at UI scale 1 and default ratio, 400
        // gives 2 - Offset.
        return screenPosition * Pixel2Time / ScreenPixelScale - Offset;
    }

    public static float ScreenPositionToTime(float screenPosition)
    {
        // The header width is first scaled by UIScale, because ConstHeaderWidth / ScreenPixelScale
        // is 132 * UIScale.
        return (screenPosition - ConstHeaderWidth / ScreenPixelScale) * Pixel2Time - Offset;
    }

    /// <summary>
    /// Seconds visible to the right of the header. A 1920-pixel screen at UI scale 1 and 200 pixels
    /// per second shows (1920 - 132) / 200 = 8.94 seconds.
    /// </summary>
    public static float ScreenRepresentTime => (Screen.width / Global.Program.UIScale - ConstHeaderWidth) / TimeFiexScale;

    public static float ScreenRulerEnd => ScreenRepresentTime - Offset;

    internal static IPlayableObject[] GetPlayables()
    {
        return objs.ToArray();
    }

    public static TimeRange GetScreenTimeRange()
    {
        return new TimeRange
        {
            min = Offset,
            max = ScreenRulerEnd
        };
    }

    private static List<IPlayableObject> objs => player?.m_objs;

    private static void Play()
    {
        if (isPlaying)
        {
            Elapse();
            KillIfSimulateAnykeyDown();
        }
    }

    public static void Stop()
    {
        Pause();
    }

    public static void StopAutoPlay()
    {
        if (isPlaying)
        {
            Stop();
        }
    }

    internal static void ManualSeek(float time)
    {
        Seek(time);
    }

    /// <summary>
    /// Player.Time.time is the playhead in seconds, written by Seek and Elapse and read by stop
    /// predicates.
    /// </summary>
    public static class Time
    {
        public static float time { get; set; }
        internal const long dex = 10000000;
    }

    public class Setting
    {
        public static bool RealTime { get; set; }
        public static bool Loop { get; internal set; } = false;
        /// <summary>
        /// Toggles looping and returns the new state.
        /// </summary>
        internal static bool LoopReverse()
        {
            Loop = !Loop;
            return Loop;
        }
    }


    /// <summary>
    /// Called every tick. The predicate is cleared only when it returns true, so a false result
    /// keeps it for the next frame.
    /// </summary>
    static bool runAndClearStopPlayerEvent()
    {
        if (null != stopPlayerEvent && stopPlayerEvent())
        {
            stopPlayerEvent = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs any pending predicate once, for its side effects only, ignoring its result, then clears
    /// it. Errors are logged rather than rethrown.
    /// </summary>
    static void clearStopPlayerEventRunIfNotNull()
    {
        if (isClearStopEventCallbackIng) return;

        try
        {
            isClearStopEventCallbackIng = true;
            if (null != stopPlayerEvent)
                stopPlayerEvent();
            stopPlayerEvent = null;

            isClearStopEventCallbackIng = false;
        }
        catch (Exception e)
        {
            TalbevikDebug.LogError("stop player failure");
            TalbevikDebug.LogError(e?.Message);
        }
    }

    public struct TimeRange
    {
        public float min;
        public float max;
    }

    public static void Seek(float time)
    {
        // Clamped to the capture range before objects are notified: with a maximum of 60, Seek(-2)
        // lands on 0 and Seek(100) on 60.
        Player.Time.time = Mathf.Clamp(time, 0, Player.CaptureMaxLength);
        NotifyObjectsUpdate(Player.Time.time);
    }

    public static void Pause()
    {
        blockCameraTrace = false;

        // The nested try blocks let each object quit independently. An exception goes to
        // ThrowHelper.Throw, and anything that escapes is logged as a warning, so later objects
        // still get QuitPlay.
        foreach (IPlayableObject obj in objs)
        {
            try
            {
                try
                {
                    obj.QuitPlay();
                }
                catch (System.Exception ex)
                {
                    VisionMovieDirector.ThrowHelper.Throw(ex, string.Format("Player.Puase {0}", obj));
                }
            }
            catch
            {
                Debug.LogWarning("ERROR QUIT :" + obj);
            }
        }

        // The pending stop predicate runs and is cleared before isPlaying drops, so every stop
        // path discards it.
        clearStopPlayerEventRunIfNotNull();
        isPlaying = false;
    }

    static void KillIfSimulateAnykeyDown()
    {
        // Any key press ends playback, except while a video is rendering.
        if (!EditorUtil.isVideoRendering && UserInputUtility.Anykey)
        {
            Stop();
        }
    }

    public static void Play(Func<bool> stopev)
    {
        // The old predicate is run and cleared before the new one is installed, and only then does
        // playback resume.
        setNewStopEvent(stopev);
        Resume();
    }

    /// <summary>
    /// Seeks first, so objects see the start time before Prepare. The stop check fires on the first
    /// tick where time reaches to. With 2 to 5, a tick that lands on 5.02 seeks objects to 5.02 and
    /// then stops.
    /// </summary>
    public static void Play(float from, float to)
    {
        Seek(from);

        Resume();

        setNewStopEvent(() =>
        {
            return Time.time >= to;
        });
    }

    private static void setNewStopEvent(Func<bool> stopev)
    {
        clearStopPlayerEventRunIfNotNull();
        stopPlayerEvent = stopev;
    }

    /// <summary>
    /// Notify each IPlayableObject object  Prepare Play
    /// </summary>
    public static void Resume(bool disableCameraTrace = false)
    {
        blockCameraTrace = disableCameraTrace;

        foreach (var obj in objs)
        {
            try
            {

                obj.Prepare();

            }
            catch (Exception e)
            {
                TalbevikDebug.LogException(e);
            }

        }

        // Resets the wall-clock reference so the first real-time tick measures from Resume, not
        // from the last stop.
        _tick_time = DateTime.Now;
        isPlaying = true;
    }

    static void CreatePlayer()
    {
        GameObject go = new GameObject("[player]");
        m_Player = go.AddComponent<Player>();

        Vision.MovieDirector.Editor.ParticleManager.Init_ParticleSystemManager();
        SoundSystemManager.Init_SoundSystemManager();

    }

    internal static void RegisterObject(IPlayableObject obj)
    {
        objs?.Add(obj);
    }

    internal static void UnRegisterObject(IPlayableObject obj)
    {
        objs?.Remove(obj);
    }

    internal static bool Containes(IPlayableObject obj)
    {
        return objs.Contains(obj);
    }

    static Func<bool> stopPlayerEvent = null;

    public static void NormalSpeedPreview()
    {
        ElapseSpeed = 1;
    }

    public static void DoubleSpeedPreview()
    {
        ElapseSpeed = 2f;
    }
    static DateTime _tick_time;

    static void Elapse()
    {
        // Real-time mode uses wall-clock seconds since the last tick, otherwise Unity's frame
        // delta; both are multiplied by ElapseSpeed, which double-speed preview sets to 2.
        if (Player.Setting.RealTime)
        {
            TimeSpan span = (DateTime.Now - _tick_time);
            Time.time += ElapseSpeed * (float)span.TotalSeconds;
        }
        else
        {
            Time.time += ElapseSpeed * UnityEngine.Time.deltaTime;
        }
        _tick_time = DateTime.Now;

        if (Setting.Loop)
        {
            // Wraps by whole lengths: with a maximum of 10, 10.3 becomes 0.3, while exactly 10
            // stays 10 because the test is strictly greater.
            while (Time.time > CaptureMaxLength)
            {
                Time.time -= CaptureMaxLength;
            }
        }
        else
        {
            // Without looping, time is clamped and playback stops. Objects are still seeked to the
            // final clamped time just below, after Stop has run.
            bool enough = Time.time >= CaptureMaxLength;
            Time.time = Mathf.Clamp(Time.time, 0, CaptureMaxLength);
            if (enough) Stop();
        }

        NotifyObjectsUpdate(Time.time);

        if (runAndClearStopPlayerEvent())
        {
            Stop();
        }
    }

    private static void NotifyObjectsUpdate(float detailTime)
    {
        // Count is re-read each iteration. An exception from one object is logged and the loop
        // continues with the next.
        for (int i = 0; i < objs.Count; i++)
        {
            IPlayableObject obj = objs[i];

            try
            {
                obj.Seek(detailTime);

            }
            catch (Exception e)
            {
                TalbevikDebug.LogError("play an target error");
                TalbevikDebug.Exception(e);
            }
        }
    }
}
