/*
 * Builds a toggle list from a speaker group, taking items from a DataStruct that copies a hidden
 * template, and maps each item to its speaker in drawn. Each item's onActived forwards its speaker
 * through onValueChanged. CheckFirst turns on the first shown item that is active in the hierarchy
 * and returns its speaker.
 */
using System.Collections.Generic;
using Evravel.TTS.Data.Role;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 发音人列表: 画出一个发音人组里的发音人, 选中一个时发出 onValueChanged.
/// </summary>
public class TTSConfigSpeckerList : MonoBehaviour
{
    [HideInInspector]
    internal UnityTTSSpeckerEvent onValueChanged = new UnityTTSSpeckerEvent();

    [SerializeField]
    private DataStructClipToggle prefab;
    DataStruct ds;
    TTSSpeckerGroup activeGroup;
    Dictionary<DataStructClip, TTSSpecker> drawn = new Dictionary<DataStructClip, TTSSpecker>();

    void Start()
    {
        checkDataStruct();
    }

    void checkDataStruct()
    {
        // Redraw also calls this method and may run before Start, so the null check keeps the
        // setup to a single run.
        if (ds != null) return;
        ds = new DataStruct();
        // 模板项隐藏, 只作为复制的来源.
        prefab.gameObject.SetActive(false);
        ds.prefab = prefab;
    }

    /// <summary>
    /// 重画发音人; 组为空或与正在显示的组相同时不重画, 返回 false.
    /// </summary>
    public bool Redraw(TTSSpeckerGroup group)
    {
        if (group == null || activeGroup == group)
            return false;
        activeGroup = group;
        checkDataStruct();

        ds.ClearAlreadyDisplay();
        drawn.Clear();
        // A group whose speakers array is null draws an empty list.
        foreach (var specker in group.speckers ?? new TTSSpecker[0])
        {
            var clip = ds.GetT() as DataStructClipToggle;
            ds.alreadyDisplay.Add(clip);
            // Prepare 清掉上一次使用时的 onActived 监听.
            clip.Prepare();
            clip.SetItem(specker);
            clip.transform.SetAsLastSibling();
            clip.name = specker.name;
            var label = clip.GetComponentInChildren<Text>();
            if (label) label.text = specker.name;
            drawn[clip] = specker;

            // Each listener captures the speaker that belongs to its own item.
            var selected = specker;
            clip.onActived.AddListener(() => onValueChanged.Invoke(selected));
        }
        return true;
    }

    /// <summary>
    /// 选中第一个显示的发音人并返回它; 没有画出发音人时返回 null.
    /// </summary>
    internal TTSSpecker CheckFirst()
    {
        if (ds != null)
        {
            foreach (var clip in ds.alreadyDisplay)
            {
                if (clip.gameObject.activeInHierarchy)
                {
                    (clip as DataStructClipToggle).SetToggleValue(true);
                    return drawn[clip];
                }
            }
        }

        // Reached when nothing was drawn or no drawn item is active in the hierarchy, for example
        // while the list itself is hidden.
        Debug.LogError("Not Speckers Was Draw");
        return null;
    }
}
