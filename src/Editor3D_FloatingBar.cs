/*
 * Toolbar for the runtime 3D editor. Its buttons and keyboard shortcuts save or export the scene,
 * import a packaged scene, duplicate or delete the current selection, or return to the home scene.
 * Duplicate and delete act on the IRTE selection resolved in Start, and Update enables them only
 * while something is selected. Export actions target the first VisionStaticObject found in the
 * scene and do nothing when there is none.
 */
using Battlehub.RTCommon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Editor3D_FloatingBar : MonoBehaviour
{
    [SerializeField]
    
    Button saveScene;
    [SerializeField]   
    
    Button backHome;
    [SerializeField]    
    Button loadFromFile;
    [SerializeField]    
    Button import;
    [SerializeField]
    Button delete;
    [SerializeField]
    Button duplicate;
    [SerializeField]
    Button refresh;
    [Header("CMDS")]
    public KeyCode cmd_Editor = KeyCode.LeftAlt;
    public KeyCode cmd = KeyCode.LeftCommand;
    public KeyCode copy = KeyCode.D;
    public KeyCode del = KeyCode.Delete;
    public KeyCode del_2 = KeyCode.Backspace;
    private IRTE editor;
    public bool CMD_HOLD => Input.GetKey(cmd);

    // Start is called before the first frame update
    void Start()
    {
        editor=IOC.Resolve<IRTE>();
        saveScene.onClick.AddListener(saveSceneClicked);
        backHome.onClick.AddListener(loadHomePage);
        delete.onClick.AddListener(tryDeleteCurrentSelected);
        loadFromFile.interactable = true;
        // Despite its name, this button exports the scene as plain JSON.
        loadFromFile.onClick.AddListener(ExportJson);
        duplicate.onClick.AddListener(tryDuplicateCurrentSelected);
        import.onClick.AddListener(ImportFromFile);

    }

    // Update is called once per frame
    void Update()
    {
        // A selected object converts to true, so both buttons, and their shortcuts below, are live
        // only while there is an active selection.
        duplicate.interactable = delete.interactable =editor.Selection.activeObject;
        // Command plus D duplicates; Delete or Backspace on its own deletes.
        if (CMD_HOLD&& duplicate.interactable)
        {
            if(Input.GetKeyDown(copy))
            {
                tryDuplicateCurrentSelected();
            }
        } 
        if(delete .interactable)
        {
            if (Input.GetKeyDown(del)|| Input.GetKeyDown(del_2))
            {
                tryDeleteCurrentSelected();
            }
        }
    }

    
    private void ExportJson()
    {
       var fo=FindObjectOfType<VisionStaticObject>();
        if (fo)
        Editor3D_StaticFunctions.ExportJson(fo);
    }

      private void ImportFromFile()
    {
      Editor3D_StaticFunctions.Import();
    }

    private void tryDuplicateCurrentSelected()
    {
        editor.Duplicate(editor.Selection.gameObjects);
    }
    private void tryDeleteCurrentSelected()
    {
        editor.Delete(editor.Selection.gameObjects);
    }

    private void loadHomePage()
    {
        // Clears the loaded resource unit before switching to the home scene.
        Evravel3DObjectResourceUnit.RunClear();
        SceneManager.LoadScene("m02-home");
    }

    
    private void saveSceneClicked()
    {
        var fo = FindObjectOfType<VisionStaticObject>();
        if (fo)
        {
            Editor3D_StaticFunctions.Export(fo);
        }
    }
}
