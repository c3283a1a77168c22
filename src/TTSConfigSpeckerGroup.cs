/*
 * Shows the speaker groups of a chosen TTS service as a list of toggles and reports the group that
 * the user switches on. RedrawList(TTSService) starts a coroutine that fetches a service's speaker
 * list at most once per service code and keeps only responses whose code is "ok" in any letter
 * case. Those responses go into a static cache, and the cached list is then drawn. Drawing clears
 * the shown clips, fills one clip per group and hooks each clip's onActived to raise
 * onValueChanged with that group.
 */
using Evravel.TTS;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class UnityTTSGroupEvent : UnityEvent<Evravel.TTS.Data.Role.TTSSpeckerGroup>
{

}

internal class UnityTTSSpeckerEvent : UnityEvent<Evravel.TTS.Data.Role.TTSSpecker>
{

}

public class TTSConfigSpeckerGroup : MonoBehaviour
{
    [HideInInspector]
    internal UnityTTSGroupEvent onValueChanged = new UnityTTSGroupEvent();
    public UnityEvent onDrawListFinished = new UnityEvent();

    [SerializeField]
    private TTSGroupDrawer prefab;
    DataStruct ds;
    /// <summary>
    /// Static and keyed by service code, so fetched lists are shared by every instance and kept for
    /// the whole run.
    /// </summary>
    private static Dictionary<string, Evravel.TTS.Data.Role.ResponseTTSSpeckerList> cached = new Dictionary<string, Evravel.TTS.Data.Role.ResponseTTSSpeckerList>();
    [SerializeField]
    private GridLayoutCustom layout;

    void Start()
    {
        ds = new DataStruct();
        prefab.gameObject.SetActive(false);
        ds.prefab = prefab;
    }

    public bool RedrawList(TTSService server)
    {
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(waitFinishedCreateList(server));
        // Always returns false, because the coroutine draws the list later; the result says
        // nothing about whether a list was drawn.
        return false;
    }

    IEnumerator waitFinishedCreateList(TTSService code)
    {
        if (!cached.ContainsKey(code.code))
        {
            var speckers = EvravelUtil.GetSpeckerList(code);
            yield return new WaitForEndOfFrame();
            var data = speckers?.data;
            if (speckers != null && speckers.code.ToLower() == "ok")// 不OK的, 用户不会存储下来, 想要更新下载,需要重启APP
            {
                // This is checked again because the frame wait above lets another call for the
                // same code add the key first, and Add throws on a duplicate key.
                if (!cached.ContainsKey(code.code))
                {
                    cached.Add(code.code, null);
                }
                cached[code.code] = speckers;
            }
        }

        yield return new WaitForEndOfFrame();

        // When the fetch failed or was not ok there is no key, nothing is redrawn, and the
        // previous list stays on screen.
        if (cached.ContainsKey(code.code))
        {
            RedrawList(cached[code.code]);
        }

    }

    public bool RedrawList(Evravel.TTS.Data.Role.ResponseTTSSpeckerList list)
    {
        // This is a reference comparison: drawing the same cached response again is skipped and
        // returns false, so choosing one service repeatedly does not rebuild the clips.
        if (activeList == list)
            return false;
        activeList = list;

        ds.ClearAlreadyDisplay();

        foreach (var item in list.data)
        {
            var clip = ds.GetT();

            var togglePreset = clip as TTSGroupDrawer;

            ds.alreadyDisplay.Add(clip);
            // Prepare removes every onActived listener, so it must run before the new listener is
            // added below.
            clip.Prepare();

            clip.SetItem(item);
            clip.transform.SetAsLastSibling();
            var val = item.name;

            (clip as DataStructClipToggle).onActived.AddListener(() =>
            {
                SetActiveGroup(togglePreset);
            });
        }

        layout.ForceUpdateImmediately();

        onDrawListFinished.Invoke();

        return true;
    }


    Evravel.TTS.Data.Role.ResponseTTSSpeckerList activeList;

    void SetActiveGroup(TTSGroupDrawer com)
    {
        onValueChanged.Invoke(com.group);
    }

    internal Evravel.TTS.Data.Role.TTSSpeckerGroup CheckFirst()
    {
        // Scans the siblings of the hidden prefab in order and switches on the first active
        // drawer, which raises onValueChanged through its listener.
        Transform parent = prefab.transform.parent;
        int len = parent.childCount;
        for (int i = 0; i < len; i++)
        {
            Transform child = parent.GetChild(i);
            TTSGroupDrawer preset = child.GetComponent<TTSGroupDrawer>();
            if (preset && preset.gameObject.activeInHierarchy)
            {
                preset.SetToggleValue(true);
                return preset.group;
            }
        }

        UnityEngine.Debug.LogError("Not Role Groups Was Draw");
        return null;
    }
}
