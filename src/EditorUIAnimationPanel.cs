/*
 * A UI panel that an animation snapshot can address by its full hierarchy path.
 */
using UnityEngine;

public class EditorUIAnimationPanel : RectMonoBehaviour
{
    public EditorUIAlignMethod Align; 
    

    public string Path
    {
        get{
            return GetItemFullPath(transform);
        }
    }

    /// <summary>
    /// A root "Canvas" with a child "Left" that holds "Panel" gives "Canvas/Left/Panel".
    /// </summary>
    static string GetItemFullPath(Transform transform)
    {
        var parent = transform.parent;
        string text = transform.name;
        while (parent)
        {
            text = parent.name + "/" + text;
            parent = parent.parent;
        }
        return text;
    }
}
