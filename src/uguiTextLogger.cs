/*
 * Shows one message at a time in a UI Text, replacing the previous one and tinting it by level:
 * gray by default, yellow for warnings, red for errors, or a color the caller gives.
 */
using UnityEngine;
using UnityEngine.UI;

public class uguiTextLogger : MonoBehaviour {
    [SerializeField] private Color defColor = Color.gray;
    [SerializeField] private Color warmingColor = Color.yellow;
    [SerializeField] private Color errorColor = Color.red;
    [SerializeField] private Text text;

    public void Log( object obj ) {
        logObj( obj, defColor );
    }

    public void LogWarming( object log ) {
        logObj( log, warmingColor );
    }

    public void LogError( object log ) {
        logObj( log, errorColor );
    }

    public void LogCustom( object log, Color c ) {
        logObj( log, c );
    }

    private void logObj( object log, Color c ) {
        text.color = c;
        // A null message throws here, since ToString is called on it.
        text.text = log.ToString( );
    }
}
