using UnityEngine;

#region cube script
/// <summary>
/// Start and Update have empty bodies, so this component does no per-frame work.
/// </summary>
public class CubePositionChangedListening : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
#endregion
