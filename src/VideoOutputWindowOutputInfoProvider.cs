/*
 * Holds the output path in a text field, which is the only place the path is stored. The browse
 * button writes a chosen path there, and the window reads and rewrites it through the get and set
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoOutputWindowOutputInfoProvider : MonoBehaviour
{
    [SerializeField]
    Button browserFileButton;
    [SerializeField]
    InputField fileDirInputField;
    VideoOutputWindow window;

    // Start is called before the first frame update
    void Start()
    {
        browserFileButton.onClick.AddListener(BrowserFile);
    }

    /// <summary>
    /// 将路径拾取至用户选择的目标路径。
    /// </summary>
    public void BrowserFile()
    {
        // The dialog is asynchronous, so the field changes only when the callback runs with the
        // chosen path.
        FileBrowser.SaveFileAsync("视频文件|*.flv,*.avi,*.mpeg,*.mp4", (str) =>
        {
            fileDirInputField.text = str;

        });
    }

    public string GetSaveLocation()
    {
        return fileDirInputField.text;
    }

    internal void SetSaveLocation(string saveDir)
    {
        fileDirInputField.text = saveDir;
    }

    /// <summary>
    /// Keeps the window reference and immediately fills the field with the window's default save
    /// path.
    /// </summary>
    internal void SetParent(VideoOutputWindow window)
    {
        this.window = window;
        window.SetDefaultSaveLocation();
    }
}
