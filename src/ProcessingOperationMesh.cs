/*
 * Progress handle for mesh operations, carrying the target Mesh to fill.
 */
using UnityEngine;

public class ProcessingOperationMesh : ProcessingOperation<Mesh>
{
    public Mesh Mesh { get; set; }
}
