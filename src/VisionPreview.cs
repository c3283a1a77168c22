/*
 * Plays posture data items one after another as a single enumerator: a ready stage, then each
 * item's finished wait followed by an end-of-frame wait, then a quit stage.
 */
using System.Collections;
using Vision.Data;

public class VisionPreview
{
    protected PostureData[] m_Frames;
    protected virtual IEnumerator GetReady()
    {
        yield return null;
    }
    protected virtual IEnumerator Play()
    {
        if (m_Frames == null) yield break;
        for (int i = 0; i < m_Frames.Length; i++)
        {
            yield return m_Frames[i].WaitFinished();
            yield return new UnityEngine.WaitForEndOfFrame();
        }
    }
    protected virtual IEnumerator QuitPlay()
    {
        yield return null;
    }

    VisionPreview() { }

    public VisionPreview(params PostureData[] data)
    {
        m_Frames = data;
    }

    /// <summary>
    /// Sets the array directly through the private constructor, giving the same result as the
    /// public constructor.
    /// </summary>
    public static VisionPreview Build(params PostureData[] data)
    {
        return new VisionPreview() { m_Frames = data };
    }

    public virtual IEnumerator AsyncRunPlayAction()
    {
        yield return GetReady();
        yield return Play();
        yield return QuitPlay();
    }
}
