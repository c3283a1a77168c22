/*
 * Adapts a Unity Animation component to the INormalAnimate playback interface of flow, Prepare,
 * QuitPlay and Seek.
 */
using UnityEngine;
/// <inheritdoc/>
public class NormalAnimation : INormalAnimate
{
    public NormalAnimation(Animation anim)
    {

    }
    public void flow()
    {
        TalbevikDebug.NotImplementedException();
    }

    public void Prepare()
    {
        TalbevikDebug.NotImplementedException();
    }

    public void QuitPlay()
    {
        TalbevikDebug.NotImplementedException();
    }

    public void Seek(float time)
    {
        TalbevikDebug.NotImplementedException();
    }
} // !NormalAnimation;
