/*
 * A pooled row in the preset list. The container activates it, binds a preset and its label, and
 * sets its shade. Turning the row's toggle on sends that preset and name to the character import
 * window and refreshes the thumbnail. Rows join the parent's ToggleGroup, so selection moves
 * between them.
 */
using UnityEngine;
using UnityEngine.UI;
using v3dCharacter.Character;

public class CharacterListPresetLi : MonoBehaviour, IRecyclable {

    [SerializeField] private Text txt;
    [SerializeField] private Toggle btn;
    private static Color doubleIndexColor = new Color(249 / 255f, 249 / 255f, 249 / 255f);

    CharacterOptions reference;

    private void Start( ) {
        // Initial shading by sibling order; the container later overrides it through
        // SetOptions(bool).
        if ( transform.GetSiblingIndex( ) % 2 == 0 ) {
            ResetToggleBaseColor( );
        }
    }

    void ResetToggleBaseColor( ) {
        var color = btn.colors;
        color.normalColor = doubleIndexColor;
        btn.colors = color;
    }

    public void Prepare() {
        gameObject.SetActive(true);
    }

    public void Recycle() {
        gameObject.SetActive(false);
    }

    internal void SetOptions( CharacterOptions charset ,string v) {
        // Clearing the toggle first keeps a reused row from appearing selected; any resulting
        // false event is ignored by the handler.
        btn.isOn = false;
        btn.group = transform.parent.RawComponent<ToggleGroup>();
        reference = charset;
        // The label doubles as the object name, which the handler passes on as the preset name.
        name = txt.text = v;
        // Removes the listener first, so a reused row that is set up again calls the handler
        // only once.
        btn.onValueChanged.RemoveListener(OnSetCharPresetClick);
        btn.onValueChanged.AddListener(OnSetCharPresetClick);
    }

    private void OnSetCharPresetClick(bool value) {
        // Deselection events, such as those the group sends to the row losing selection, do
        // nothing.
        if (!value) return;
        var CharacterWindowUI = GameObject.FindObjectOfType<CharacterImportWindow>();
        CharacterWindowUI.SetPrefab(reference, name);
        CharacterWindowUI.UpdateThumbnail( );
    }

    internal void NotifyOn() {
        btn.isOn = true;
    }

    /// <summary>
    /// 偶数项背景为灰色
    /// </summary>
    /// <param name="v"></param>
    internal void SetOptions(bool v) {
        ColorBlock color = btn.colors;
        // The container passes i % 2 == 0, so rows 0, 2, 4 are white and rows 1, 3 are light gray.
        color.normalColor = v ? Color.white : new Color(249/255f, 249/255f, 249/255f); ;
        btn.colors = color;
    }
}
