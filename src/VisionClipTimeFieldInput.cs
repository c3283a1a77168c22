/*
 * Edits a time value as text in an InputField. While typing, separators are normalized and
 * disallowed characters are stripped. On end of edit, the text is parsed into seconds, clamped to
 * 0..65535, rewritten in h:mm:ss.fff form and sent through onSubmitTime. SetTime and OnEnable
 * rewrite the text from the stored seconds without raising the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using TalbevikCor.Unity;
using UnityEngine.Events;
using System;

[ RequireComponent ( typeof ( InputField ) ) ]
public class VisionClipTimeFieldInput : MonoBehaviour {

    public UnityFloatEvent onSubmitTime = new UnityFloatEvent ();

    [ SerializeField ]
    private InputField input = null;

    private const string pattern = @"[^0123456789:.]";


    private bool isInfManaged = false;

    // 外界阅览
    public bool Actived {
        get {
            return input.isFocused;
        }
    }

    private float representTime = 0.0f;

    private bool ignore_event = false;

    private void Awake () {
        if ( !input ) input = GetComponent<InputField> ();
        input.characterLimit = 12;
    }

    private void Start () {
        RegisterEvent ();
    }


    public void Active () {
        input.ActivateInputField ();
    }

    public void Deactive () {
        input.DeactivateInputField ();
    }


    private void RegisterEvent () {
        input.onEndEdit.AddListener ( arg0 => {
            onSubmitValue ( arg0 );
        } );

        // Accepts every character; filtering happens in the value-changed handler below.
        input.onValidateInput = ( text, charIndex, addedChar ) => {
            return addedChar;
        };

        input.onValueChanged.AddListener ( arg0 => {
            arg0 = Regex.Replace ( arg0 , "[;]" , ":" );
            arg0 = Regex.Replace ( arg0 , "[,]" , "." );
            // Runs whenever a '.' is present: every '.' becomes ':', then the last ':' becomes
            // '.', so "1.2:3.5" becomes "1:2:3.5".
            if ( Regex.Matches ( arg0 , @"[.:]" ).Count > 0 && arg0.Contains ( "." ) ) {
                arg0 = Regex.Replace ( arg0 , "[.]" , ":" );
                var last = arg0.LastIndexOf ( ":" );
                arg0 = arg0.Substring ( 0 , last ) + "." + arg0.Substring ( last + 1 );
            }

            // Setting input.text below raises this handler again; the flag stops that nested call
            // from writing the text.
            if ( isInfManaged ) return;
            
            isInfManaged = true;
            input.text = Regex.Replace ( arg0 , pattern , string.Empty );
            isInfManaged = false;
        } );
    }

    private void onSubmitValue ( string arg0 ) {

        ComputeRepresentTime ( arg0 );

        OntimeValueChanged ();

        onSubmitTime.Invoke ( representTime );
    }

    private void ComputeRepresentTime ( string arg0 ) {
        if ( arg0.StartsWith ( "." ) ) {
            arg0 = "0" + arg0;
        }
        var addTime = 0.0f;

        if ( arg0.Contains ( "." ) || arg0.Contains ( ":" ) ) {
            // Without a '.', the last part is seconds rather than a fraction, so every level
            // shifts up by one. For example, "1:30.5" gives levels 3, 2, 1 for 60 + 30 + 0.5 =
            // 90.5, and "2:15" gives levels 3, 2 for 135.
            var offset = arg0.Contains ( "." ) ? 0 : 1;
            string [ ] strs = Regex.Split ( arg0 , @"[.:]" );
            var len = strs.Length;

            // At most the first five parts are read.
            len = Mathf.Min ( 5 , len );
            for ( int i = 0 ; i < len ; i++ ) {
                addTime += GetFloat(strs [ i ], len - i + offset);
            }
        } else {
            // A plain number is read as seconds. Empty or non-numeric text keeps the current
            // time.
            if ( !float.TryParse ( arg0 , out addTime ) ) {
                addTime = representTime;
            }
        }
        // An empty or non-numeric part adds +Infinity, which this clamp turns into 65535.
        addTime = Mathf.Clamp ( addTime , 0.0f , 65535.0f );
        representTime = addTime;
    }

    private void OnEnable () {
        OntimeValueChanged ();
    }

    public void SetTime ( float time ) {
        // Equal values skip the rewrite, and onSubmitTime is never raised here.
        if ( representTime == time ) return;

        representTime = time;
        OntimeValueChanged ();
    }

    private void OntimeValueChanged () {
        // For example, 3725.25 gives hour 1, minute 2, sec 5 and fraction "250", trimmed to "25",
        // shown as "1:02:05.25"; leading zero units are dropped, so 5 shows as "5".
        int temp = (int)(representTime);
        int sec = temp % 60;
        int minute = ( temp / 60 ) % 60;
        int hour = (temp/3600) % 60;
        string subSec = ( representTime % 1.0f ).ToString ( "0.000" ).Substring ( 2 );
        int msec = ( int ) ( representTime * 1000.0f % 1000.0f );
        Func<int , string> toString = n => {
            return n < 10 ? "0" + n : n.ToString ();
        };
        string res = string.Empty;
        if ( hour != 0 ) {
            res = string.Format ( "{0}:{1}:{2}" , hour , toString ( minute ) , toString ( sec ) );
        } else if ( minute != 0 ) {
            res = string.Format ( "{0}:{1}" , minute , toString ( sec ) );
        } else {
            res = string.Format ( "{0}" , sec );
        }

        if ( msec != 0 ) {
            while ( subSec.Length > 0 && subSec [ subSec.Length - 1 ] == '0' ) {
                subSec = subSec.Substring ( 0 , subSec.Length - 1 );
            }
            if ( !string.IsNullOrWhiteSpace ( subSec ) ) {
                res += "." + subSec;
            }
        }
        input.text = res;
    }

    private float GetFloat ( string str , int level ) {
        float parse;
        if ( float.TryParse ( str , out parse ) ) {
            switch ( level ) {
                case 1:
                    // Level 1 reads the digits as a fraction, so "5" gives 0.5 and "25" gives
                    // 0.25. Levels 2 to 5 are seconds, minutes, hours and days, and any other
                    // level gives +Infinity.
                    return float.Parse ( "0." + str );
                case 2:
                    return parse;
                case 3:
                    return parse * 60.0f;
                case 4:
                    return parse * 60.0f * 60.0f;
                case 5:
                    return parse * 3600.0f * 24.0f;
                default:
                    return float.PositiveInfinity;

            }
        } else {
            return float.PositiveInfinity;
        }
    }
}
