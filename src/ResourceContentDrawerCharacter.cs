/*
 * Its button opens the character import window. The window first receives the stored character
 * content, then opens on that content's Character.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawerCharacter : ResourceContentDrawer
{
    [SerializeField] private Button button;

    public ResourceContentCharacter Reference { get; private set; }
    private void Start()
    {
        button.onClick.AddListener(ShowCharacterImportWindow);
    }
    private void ShowCharacterImportWindow()
    {
        CharacterImportWindow characterImportWindow = VAEditor.Editor?.CharacterImportWindow;
        // Reference must be set through SetCharData before the button is pressed.
        characterImportWindow.NotifyEssentialData(Reference);
        characterImportWindow.Open(Reference.Character);
    }

    internal void SetCharData(ResourceContentCharacter resourceContentCharacter)
    {
        Reference = resourceContentCharacter;
    }
}
