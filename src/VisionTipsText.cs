/*
 * Shows tips in a singleton text panel whose visibility is set through a CanvasGroup. Queued tips
 * are tried once per frame in Update through ShowTip, which refuses while a cooldown covering the
 * previous tip's display and fade time runs. ShowTipDirect skips the cooldown and leaves hiding to
 * a returned callback. A shown tip sets both texts, then after two end-of-frame waits becomes
 * visible and is placed against the chosen Pointer edge. A static coroutine hides it once lifeEnd
 * passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.Unity;
using System;

[RequireComponent(typeof(CanvasGroup))]
public class VisionTipsText : MonoBehaviour {
    public enum Pointer {
        topleft = 1 ,
        top = 2 ,
        topright = 3 ,
        left = 4 ,
        center = 5 ,
        right = 6 ,
        bottomleft = 7 ,
        bottom = 8 ,
        bottomright = 9 ,
    }
    [SerializeField]
    private Text sizeFilterText = null;
    [SerializeField]
    private Text displayText = null;

    private CanvasGroup m_AlphaGroup = null;
    /// <summary>
    /// Cached after the first successful lookup; RequireComponent keeps a CanvasGroup on the
    /// object.
    /// </summary>
    private CanvasGroup AlphaGroup {
        get {
            if ( !m_AlphaGroup ) return m_AlphaGroup=GetComponent<CanvasGroup> ();
            return m_AlphaGroup;
        }
    }

    private static string animationid;

    private static VisionTipsText singleton = null;
    private struct TipsWorkData {
        public string Info { get; set; }
        public float LifeTime { get; set; }
        public float FadeOutTime { get; set; }
        public Vector2 AnchorPosition { get; set; }
        public Pointer pointer { get; set; }
    }

    /// <summary>
    /// The queue and timers are static, so they outlive any instance and are shared with the static
    /// methods.
    /// </summary>
    private static Queue<TipsWorkData> tips = new Queue<TipsWorkData> ();

    /// <summary>
    /// lifeEnd is when the current tip is hidden; cd is when ShowTip accepts the next one.
    /// </summary>
    private static float lifeEnd = 0.0f;

    private static float cd = 0.0f;
    private void Awake () {
        singleton = this;
    }
    private void Update () {
        if ( tips.Count > 0 ) {
            var data = tips.Dequeue ();
            // A rejected tip is requeued at the back, so several waiting tips rotate, and the
            // first shown after the cooldown is whichever is at the front then; a missing instance
            // also keeps tips waiting.
            var res = ShowTip ( data.Info , data.LifeTime , data.FadeOutTime , data.AnchorPosition , data.pointer );

            // No room for execute next time
            if ( !res ) tips.Enqueue ( data );
        }
    }

    public static void PushShowTipsTask ( string info , float existTime = 1.0f , float fadeOutTime = 0.25f ,
        Vector2 locationOffset = default , Pointer pointer = Pointer.center ) {
        var data = new TipsWorkData ();
        data.Info = info;
        data.LifeTime = existTime;
        data.FadeOutTime = fadeOutTime;
        data.AnchorPosition = locationOffset;
        data.pointer = pointer;

        // Nothing is shown here; Update shows queued tips later, at most one per frame.
        tips.Enqueue ( data );
    }
    public static Action<float> ShowTipDirect ( string info , Vector2 locationOffset = default , Pointer pointer = Pointer.center ) {
        var self = singleton;
        // Without an instance, the info is only logged and a callback that does nothing is
        // returned.
        if ( !self ) {
            Debug.LogError ( "未能发现 提示文本实例 , 请创建" );
            Debug.Log ( info );
            return t => { };
        }
        // lifeEnd is set to now and cd is left alone, so the fade coroutine started by the
        // returned callback hides the tip without waiting, unless lifeEnd has moved later
        // meanwhile.
        lifeEnd = Time.time;

        self.sizeFilterText.text = self.displayText.text = info;
        FixAnchorPositionNextFrame ( locationOffset , pointer );

        return fadeOutTime => {
            CoroutineHelper.Run ( FadeoutInTime ( fadeOutTime ) );
        };
    }

    public static bool ShowTip ( string info , float existTime = 1.0f , float fadeOutTime = 0.25f ,
        Vector2 locationOffset = default , Pointer pointer = Pointer.center ) {
        var self = singleton;
        if ( !self ) {
            return false;
        }
        // For example, at time 10 with existTime 1 and fadeOutTime 0.25, the tip hides at the
        // first check from 11, and further tips are refused until 11.25.
        if ( cd  > Time.time ) {
            return false;
        }

        cd = Time.time + existTime + fadeOutTime;
        lifeEnd = Time.time + existTime;

        self.sizeFilterText.text = self.displayText.text = info;
        FixAnchorPositionNextFrame ( locationOffset , pointer );

        CoroutineHelper.Run ( FadeoutInTime ( fadeOutTime ) );

        return true;
    }

    private static void FixAnchorPositionNextFrame ( Vector2 locationOffset , Pointer pointer ) {
        CoroutineHelper.Run ( singleton.waitAndFixPositionOffset ( locationOffset , pointer ) );
    }
    private IEnumerator waitAndFixPositionOffset ( Vector2 locationOffset , Pointer pointer ) {
        // Alpha is set to 1, and sizeDelta is read, only after two end-of-frame waits following
        // the text change.
        yield return new WaitForEndOfFrame ();
        yield return new WaitForEndOfFrame ();
        
        singleton.AlphaGroup.alpha = 1.0f;

        // SetAxis must run first because the offset computed next is relative to the anchor it
        // sets.
        singleton.SetAxis ( pointer );
        singleton.SetCorrectAnchorPosition ( pointer , locationOffset );
    }
    private void SetCorrectAnchorPosition ( Pointer pointer , Vector2 locationOffset ) {
        var rect = transform as RectTransform;
        var size = rect.sizeDelta;

        // On each axis a case handles, the given offset's sign is dropped, half the size is added,
        // and the result is signed to point inward from the anchored edge; center keeps the offset
        // as given. For example, topleft with size 200×40 and offset (10, -5) gives (110, -25);
        // with a centered pivot, that puts the tip's corner 10 right of and 5 below the parent's
        // corner.
        switch ( pointer ) {
            case Pointer.topleft:
                locationOffset.x = Mathf.Abs ( locationOffset.x );
                locationOffset.y = Mathf.Abs ( locationOffset.y );
                locationOffset += size / 2.0f;
                locationOffset.y *= -1.0f;
                break;
            case Pointer.top:
                locationOffset.y = Mathf.Abs ( locationOffset.y );
                locationOffset.y += size.y / 2.0f;
                locationOffset.y *= -1.0f;
                break;
            case Pointer.topright:
                locationOffset.x = Mathf.Abs ( locationOffset.x );
                locationOffset.y = Mathf.Abs ( locationOffset.y );
                locationOffset += size / 2.0f;
                locationOffset *= -1.0f;
                break;
            case Pointer.left:
                locationOffset.x = Mathf.Abs ( locationOffset.x );
                locationOffset.x += size.x / 2.0f;
                break;
            case Pointer.right:
                locationOffset.x = Mathf.Abs ( locationOffset.x );
                locationOffset.x += size.x / 2.0f;
                locationOffset.x *= -1.0f;
                break;
            case Pointer.bottomleft:
                locationOffset.x = Mathf.Abs ( locationOffset.x );
                locationOffset.y = Mathf.Abs ( locationOffset.y );
                locationOffset += size / 2.0f;
                break;
            case Pointer.bottom:
                locationOffset.y = Mathf.Abs ( locationOffset.y );
                locationOffset.y += size.y / 2.0f;
                break;
            case Pointer.bottomright:
                locationOffset.x = Mathf.Abs ( locationOffset.x );
                locationOffset.y = Mathf.Abs ( locationOffset.y );
                locationOffset += size / 2.0f;
                locationOffset.x *= -1.0f;
                break;
        }
        rect.anchoredPosition = locationOffset;
    }

    private void SetAnchorPosition ( Vector2 locationOffset ) {
        (transform as RectTransform).anchoredPosition = locationOffset;
    }
    private void SetAxis ( Pointer pointer ) {
        var rect = transform as RectTransform;
        switch ( pointer ) {
            case Pointer.topleft:
                // Both anchors are set to one point of the parent, so the tip keeps its own size;
                // values outside the enum use the center.
                rect.anchorMin = rect.anchorMax = Vector2.up;
                break;
            case Pointer.top:
                rect.anchorMin = rect.anchorMax = new Vector2(0.5f,1.0f);
                break;
            case Pointer.topright:
                rect.anchorMin = rect.anchorMax = new Vector2(1.0f , 1.0f);
                break;
            case Pointer.left:
                rect.anchorMin = rect.anchorMax = new Vector2(0.0f, 0.5f);
                break;
            case Pointer.center:
                rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
                break;
            case Pointer.right:
                rect.anchorMin = rect.anchorMax = new Vector2(1.0f, 0.5f);
                break;
            case Pointer.bottomleft:
                rect.anchorMin = rect.anchorMax = new Vector2(0.0f, 0.0f);
                break;
            case Pointer.bottom:
                rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.0f);
                break;
            case Pointer.bottomright:
                rect.anchorMin = rect.anchorMax = new Vector2(1.0f, 0.0f);
                break;
            default:
                rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
                break;
        }
    }

    private static IEnumerator FadeoutInTime ( float fadeOutTime ) {
        fadeOutTime = Mathf.Clamp01 ( fadeOutTime );
        while ( Time.time < lifeEnd ) yield return new WaitForEndOfFrame ();

        // The tip is hidden at once by zero alpha, and interaction and raycast blocking are turned
        // off.
        singleton.AlphaGroup.alpha = 0.0f;
        singleton.AlphaGroup.interactable = singleton.AlphaGroup.blocksRaycasts = false;
    }

    public static void Close () {
        // Only the alpha is zeroed; queued tips, cd and lifeEnd are untouched, so Update can still
        // show the next queued tip.
        if(singleton) 
            singleton.AlphaGroup.alpha= 0.0f;
    }
}
