/*
 * Rebuilds a title each physics step from a program declaration, the saved project file name or a
 * fixed default name, and a trailing asterisk.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProjectSaviorGUI : MonoBehaviour
{
    public Text titleText;
    private void FixedUpdate()
    {
        // Undo availability is used as the unsaved-changes marker: "*" when CanUndo is true,
        // otherwise a space.
        var b = Vision.MovieDirector.Editor.RuntimeUndo.CanUndo;
        var projectSaveName = "未保存动画工程";
        if (!string.IsNullOrEmpty( ProjectSaver.ProjectSceneSaveFileName))
        {
            // Only the file name is shown, e.g. a saved path "C:/work/a.scene" shows "a.scene".
            projectSaveName = System.IO.Path.GetFileName(ProjectSaver.ProjectSceneSaveFileName);
        }
        titleText.text = $"({NavigationBarTitle.GetProgrammaDeclareion()}) " +
            $"{projectSaveName}" +
            $" {  (b ? "*" : " ")}" ;
    }
}
