/*
 * Declares a panel type that adds nothing to RemoteResourcePanelBase.
 */
using UnityEngine;

public class RemoteResourcePanelStage : RemoteResourcePanelBase
{
    
}
