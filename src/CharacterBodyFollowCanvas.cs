/*
 * Gives a character a small canvas that turns to face the main camera each frame, places a head
 * marker at the character's head node, and forwards clicks on dialog bubbles. SetCharacter must be
 * called before Start runs: with no Role, Start builds nothing and Update returns at once. On a
 * click, Update raycasts the canvas and hands the hits to onClick.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TalbevikCor.Unity.Common;

public class CharacterBodyFollowCanvas : MonoBehaviour {
    [SerializeField]
    private Vector3 eulerMultiple = Vector3.up;

    public CharacterBehaviour Role { get; private set; }
    public Transform RoleHead { get; private set; }

    Canvas canvas;
    GraphicRaycaster caster;

    RectTransform rectTransform;
    public RectTransform Rect { get { return rectTransform; } }
    public CharacterHeadTrace HeadTrace { get; private set; }

    private void Start() {

        if (!Role) {
            return;
        }

        var go = new GameObject("[body canvas]");
        go.transform.SetParent(this.transform);
        canvas = go.AddComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        caster = canvas.gameObject.AddComponent<GraphicRaycaster>();
        rectTransform = canvas.gameObject.RawComponent<RectTransform>();
        // A scale of 0.01 makes 100 canvas units equal one world unit, which is why the head
        // offset below is multiplied by 100.
        rectTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        rectTransform.localPosition = Vector3.up * -180;
        rectTransform.localRotation = Quaternion.identity;
        rectTransform.offsetMin = rectTransform.offsetMax = rectTransform.anchorMin = rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        rectTransform.anchoredPosition = Vector2.zero;
        rectTransform.sizeDelta = Vector2.zero;
        // Case-insensitive substring match, so "Head" and "HeadTop" both qualify; FindFirstMatch
        // decides which one wins.
        RoleHead = FindFirstMatch(Role.transform, (string n) => {
            return n.ToLower().Contains("head");
        });
        if (RoleHead) {
            CreateRoleHeadTrace();
        } else {
            // Without a head node no head trace is built and HeadTrace stays null.
            Debug.LogError("FindNot Head node");
        }
    }

    private void Update() {
        if (!Role) {
            return;
        }
        RunpositionClamp();
        if (UserInputUtility.Click) {
            var ev = EventSystemUtil.Create();
            var lst = new List<RaycastResult>();
            caster.Raycast(ev, lst);
            onClick(lst);
        }
    }

    /// <summary>
    /// Hits on several graphics of one bubble resolve to one DialogRoleText, so each bubble is
    /// clicked only once; OnPointerClick receives null event data.
    /// </summary>
    protected virtual void onClick(List<RaycastResult> lst) {
        var toChecks = new List<IPointerClickHandler>();
        foreach (var ev in lst) {
            var d = ev.gameObject.GetComponentInParent<DialogRoleText>();
            if (d && !toChecks.Contains(d)) {
                toChecks.Add(d);
            }
        }

        var len = toChecks.Count;
        for (int i = 0; i < len; i++) {
            toChecks[i].OnPointerClick(null);
        }
    }

    /// <summary>
    /// The direction is negated so the canvas forward points away from the camera, the direction
    /// along which a UI canvas is viewed. The Euler angles then pass through VisionHelper.Multiple
    /// with eulerMultiple.
    /// </summary>
    private void RunpositionClamp() {
        var cameraDir = (Camera.main.transform.position - this.Rect.transform.position);
        cameraDir = -cameraDir.normalized;
        this.Rect.transform.rotation = Quaternion.LookRotation(cameraDir);
        var euler = Rect.transform.eulerAngles;
        euler = VisionHelper.Multiple(euler, this.eulerMultiple);
        Rect.transform.eulerAngles = euler ;
    }

    internal void SetCharacter(CharacterBehaviour role) {
        this.Role = role;
    }

    private void CreateRoleHeadTrace() {
        var testPosition = new GameObject("head point");
        testPosition.transform.SetParent(this.Rect.transform);
        testPosition.transform.localScale = Vector3.one;
        testPosition.transform.localEulerAngles = Vector3.zero;
        testPosition.transform.localPosition = Vector3.zero;
        HeadTrace = testPosition.AddComponent<CharacterHeadTrace>();
        HeadTrace.SetRectTransform(testPosition.gameObject.RawComponent<RectTransform>());
        // World offset from the character root to the head, times 100 to get canvas units; for
        // example, a head 1.6 above the root lands 160 units up.
        HeadTrace.transform.localPosition = (RoleHead.transform.position - Role.transform.position)*100;

        HeadTrace.SetRole(Role);
        HeadTrace.oninitFinished();
    }

    /// <summary>
    /// Checks every direct child before recursing, then searches each child's subtree depth-first
    /// in order. A matching child at the current level therefore beats any deeper match, and the
    /// result is null if nothing matches.
    /// </summary>
    private Transform FindFirstMatch(Transform root,System.Predicate< string> predicate) {
        var len = root.childCount;
        for (int i = 0; i < len; i++) {
            if (predicate(root.GetChild(i).name)) {
                return root.GetChild(i);
            }
        }
        for (int i = 0; i < len; i++) {
            var c0 = root.GetChild(i);
            var ret = FindFirstMatch(c0, predicate);
            if (ret) {
                return ret;
            }
        }
        return null;
    }
}
