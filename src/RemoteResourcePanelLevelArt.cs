/*
 * Panel for level art, holding a public list of supported asset types that is empty by default.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoteResourcePanelLevelArt : RemoteResourcePanelBase
{
    public List<EvravelAssetType> typiesSupported = new List<EvravelAssetType>();

    void Start()
    {
    }
}
