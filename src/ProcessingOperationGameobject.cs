/*
 * Progress handle for operations producing a GameObject; keeps the given root.
 */
using UnityEngine;

public class ProcessingOperationGameobject : ProcessingOperation<GameObject>
{
    private GameObject root;

    public ProcessingOperationGameobject(GameObject root)
    {
        this.root = root;
    }

}
