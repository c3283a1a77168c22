/*
 * Logs a given button name to the Unity console.
 */
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.Unity;

public class DebugButtonName : MonoBehaviour
{
    public void Debug ( string buttonName ) {
        // Qualified because this class's own Debug method hides UnityEngine.Debug inside the
        // class.
        UnityEngine.Debug.Log ( buttonName );
    }
}
