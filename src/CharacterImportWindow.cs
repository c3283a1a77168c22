/*
 * Window for choosing a character's options before it is placed. Open takes a character object,
 * lists its options and draws a preview thumbnail. SetPrefab records the chosen options and
 * applies them to the resource given earlier through NotifyEssentialData. Import passes two
 * callbacks to CharacterDeployHelper and closes the window. Closing clears the character data,
 * which each callback restores from captured copies before it acts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using v3dCharacter.Character;

public class CharacterImportWindow : IVisionWindow
{
    internal static bool autoFocusOnCharacterWasCreate = false;

    public RawImage CharacterPreview;
    [SerializeField]
    Button CloseBtn;
    [SerializeField]
    Button CancelBtn;

    [SerializeField]
    Button Import;
    [SerializeField]
    CharacterListPresetContainer CharListContainer;
    CharacterDataObject CharData;
    GameObject CharPrefab;
    public CharacterOptions ActiveOptions { get; private set; }
    public string ActiveRoleName { get; private set; }

    /// <summary>
    /// Set by NotifyEssentialData; SetPrefab dereferences it, so that call must come first.
    /// </summary>
    ResourceContentCharacter reference;

    protected override void Start()
    {
        base.Start();
        CloseBtn.onClick.AddListener(Close);
        CancelBtn.onClick.AddListener(Close);

        Import.onClick.AddListener(TryCreateCharacter);
        // Hides the window at startup, before it is registered with the editor.
        Close();

        VAEditor.Editor.CharacterImportWindow = this;
    }

    internal void NotifyEssentialData(ResourceContentCharacter rc)
    {
        reference = rc;
    }

    void TryCreateCharacter()
    {
        // Close below nulls these fields, so a callback that runs afterwards puts the captured
        // values back.
        var cacheCharData = CharData;
        var cacheCharPrefab = CharPrefab;

        DeployHelperCallback DeployObi = (position, rotation) =>
        {
            CharData = cacheCharData;
            CharPrefab = cacheCharPrefab;
            DeployObject(position, rotation);
        };
        DeployHelperCallback DeployWui = (position, rotation) =>
        {
            CharData = cacheCharData;
            CharPrefab = cacheCharPrefab;
            // Reopens the window with the restored character data.
            gameObject.SetActive(true);
        };

        CharacterDeployHelper.CreateDeploy(
        DeployObi,
        DeployWui);

        Close();
    }

    void DeployObject(Vector3 position, Quaternion rotation)
    {
       TalbevikDebug.LogError("Dont use this anymore.");
    }

    internal void SetPrefab(CharacterOptions charset, string charName)
    {
        ActiveOptions = charset;
        ActiveRoleName = charName;
        CharacterObjectHelper.UpdateOptions(reference.Character, charset);
    }

    internal void UpdateThumbnail()
    {
        // The thumbnail is generated at the RawImage's current rect size, truncated to whole
        // pixels.
        var targetTextureSize = CharacterPreview.rectTransform.rect.size;
        RuntimePreviewGenerator.TransparentBackground = true;
        CharacterPreview.texture = RuntimePreviewGenerator.GenerateModelPreview(CharPrefab.transform, (int)targetTextureSize.x, (int)targetTextureSize.y, false);
    }

    public void Open(CharacterObject ch)
    {
        CharPrefab = ch.Character;
        CharData = ch.m_data_obj;

        CharListContainer.DrawData(CharData);
        // The thumbnail is built before the window is shown, and the option selection is reset
        // afterwards.
        UpdateThumbnail();
        gameObject.SetActive(true);
        //reset archtype resource view selection
        CharListContainer.SelectFirstObject();
    }

    public void Close()
    {
        CharPrefab = null;
        CharData = null;
        gameObject.SetActive(false);
    }
}
