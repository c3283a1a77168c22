/*
 * UpdateState shows or hides each of the three tags independently; a tag left unassigned in the
 * inspector is skipped.
 */
using UnityEngine;

/// <summary>
/// 素材项上的商业标签: 隐藏, 团队和 VIP 三个标记, 各自按状态显示或隐藏.
/// </summary>
public class RemoteResourceBusinessDot : MonoBehaviour
{
    [SerializeField] private GameObject hiddenTag;
    [SerializeField] private GameObject teamTag;
    [SerializeField] private GameObject vipTag;

    public void UpdateState(bool hidden, bool team, bool vip)
    {
        if (hiddenTag) hiddenTag.SetActive(hidden);
        if (teamTag) teamTag.SetActive(team);
        if (vipTag) vipTag.SetActive(vip);
    }
}
