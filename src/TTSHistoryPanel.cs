/*
 * Shows TTSHistory.records newest first by walking the list backwards. Update redraws the list
 * whenever TTSHistory.version differs from the last version drawn. Nothing is drawn until Init has
 * created the DataStruct.
 */
using UnityEngine;

/// <summary>
/// TTS 历史记录面板: 每条记录一项, 最新的在最上面; TTSHistory.version 变化时重画.
/// </summary>
public class TTSHistoryPanel : MonoBehaviour
{
    [SerializeField]
    private TTSHistoryPanelLi prefab;
    DataStruct ds;
    int drawnVersion;

    public void Init()
    {
        ds = new DataStruct();
        // 模板项隐藏, 只作为复制的来源.
        prefab.gameObject.SetActive(false);
        ds.prefab = prefab;
        // 与当前版本不同, 下一次 Update 会画出列表.
        drawnVersion = TTSHistory.version - 1;
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Unity calls Update only while the GameObject is active, so a closed panel catches up on
        // its next Open.
        if (ds != null && drawnVersion != TTSHistory.version)
            Redraw();
    }

    void Redraw()
    {
        drawnVersion = TTSHistory.version;
        ds.ClearAlreadyDisplay();
        for (int i = TTSHistory.records.Count - 1; i >= 0; i--)
        {
            var clip = ds.GetT();
            ds.alreadyDisplay.Add(clip);
            clip.Prepare();
            clip.SetItem(TTSHistory.records[i]);
            clip.transform.SetAsLastSibling();
        }
    }
}
