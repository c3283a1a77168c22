/*
 * Keeps a serialized channel list; at Start the fixed channels are inserted at its front in their
 * own order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimelineChannelManager : MonoBehaviour
{
    [SerializeField]
    private List<Channel> m_Channels = new List<Channel>();
    [SerializeField]
    private Channel[] m_FixedChannels;

    private void Start()
    {
        m_Channels.InsertRange(0, m_FixedChannels);
    }
}
