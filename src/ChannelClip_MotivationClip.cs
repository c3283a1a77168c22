/*
 * A TimeChannelClip that carries a speed value, plus TransformSnap, a position-and-rotation pair
 * that GetClip returns for a given time.
 */
using UnityEngine;

public class ChannelClip_MotivationClip : TimeChannelClip
{
    private float m_Speed = 0f;
    public float Speed
    {
        get{ return m_Speed; }
        set
        {
            m_Speed = value;
        }
    }

    public TransformSnap GetClip(float time)
    {
        var progress = Mathf.Clamp01((time - Start) / Length);
        return new TransformSnap();
    }
}

public class TransformSnap
{
    public Vector3 position;
    public Quaternion rotation;
}
