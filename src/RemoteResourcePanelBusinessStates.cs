/*
 * Shows commercial, team and VIP tags for an asset through a badge created from the 'businessDot'
 * prefab. Init must run before UpdateDetails, which uses that badge.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.UI;

public class RemoteResourcePanelBusinessStates : MonoBehaviour
{
    RemoteResourceBusinessDot gui;
    internal void UpdateDetails(TelvarelAssetInfo loadedAssetInfo )
    {
        gui.UpdateState(
            loadedAssetInfo.commercial == "Y",//隐藏标签
            loadedAssetInfo.vip == 4,//团队标签
            loadedAssetInfo.vip == 3//VIP标签
        );
    }
    internal void Init()
    {
        GameObject ps = Global.Data.GetNamedAssets<GameObject>("businessDot");
        gui = Instantiate(ps, transform).GetComponent<RemoteResourceBusinessDot>(); ;
        gui.name = ".downloadableGui";
    }
}
