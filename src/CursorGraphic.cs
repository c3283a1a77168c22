/*
 * Keeps a singleton UI cursor at the mouse position and lets callers show one named child as the
 * cursor image. Update scales Input.mousePosition by Player.ScreenPixelScale into the anchored
 * position. SetActive first hides the child it showed last (lastMatch), then looks up and shows
 * the new one, so switching names swaps images. Start hides every existing child and then builds a
 * small debug Text child.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorGraphic : RectMonoBehaviour {
    public static CursorGraphic instance;

    Transform lastMatch = null;
    Text txt;
    protected override void Awake() {
        instance = this;
        transform.name = "[__EditorCursorGraphic (should not be delete.)]";
    }

    protected override void Start() {
        // Runs before the debug text is created, so that new child stays visible.
        disableAll();
        GameObject go=new GameObject("[DEBUG CURSOR POSI]");
        go.transform.SetParent(transform);
        RectTransform rtf = go.AddComponent<RectTransform>();
        rtf.anchoredPosition = Vector2.zero;
        rtf.localScale = Vector3.one;
        rtf.localEulerAngles = Vector3.zero;
        rtf.sizeDelta = new Vector2(200, 20);

        txt = rtf.gameObject.AddComponent<Text>();
        // Replaces the zero position set above: the text sits 60 right and 12 up from the cursor.
        rtf.anchoredPosition = new Vector2(60, 12);
        txt.supportRichText = true;
        txt.color = Color.white;
        txt.horizontalOverflow = HorizontalWrapMode.Overflow;
        txt.verticalOverflow = VerticalWrapMode.Overflow;
        txt.fontSize = 12;
        txt.gameObject.AddComponent<Shadow>();
        txt.alignment = TextAnchor.MiddleLeft;
        txt.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        txt.raycastTarget = false;
    }

    protected override void OnDestroy() {
        instance = null;
    }

    // Update is called once per frame
    void Update() {
        Rect.anchoredPosition = Input.mousePosition * Player.ScreenPixelScale;
    }

    void disableAll() {
        for (int i = 0,len= transform.childCount; i < len ; i++) {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void SetActive(string childName) {
        checkLastMatchDisable();
        if (string.IsNullOrEmpty(childName)) {
            lastMatch = null;
        } else {
            lastMatch = transform.Find(childName);
        }

        // Stops the lookup from resolving to the cursor itself, which must not be shown or later
        // hidden as a child.
        if (transform == lastMatch) {
            TalbevikDebug.LogError("Error");
            lastMatch = null;
            return;
        }

        if (lastMatch) {
            lastMatch.gameObject.SetActive(true);
        }
    }

    void checkLastMatchDisable() {
        if (lastMatch) {
            lastMatch.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the last shown child as well as the named one, but leaves lastMatch set.
    /// </summary>
    public void SetDeActive(string childName) {
        checkLastMatchDisable();
        var match = transform.Find(childName);
        if (match) {
            match.gameObject.SetActive(false);
        }
    }

    public RectTransform Find(string childname) {
        return transform.Find(childname) as RectTransform;
    }
}
