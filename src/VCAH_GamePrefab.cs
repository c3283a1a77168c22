/*
 * Picks the character prefab from GameObject assets. Nameless or non-GameObject assets are logged
 * and skipped, and only a GameObject named "Character" or "character" is stored.
 */
using UnityEngine;

public class VCAH_GamePrefab : IVisionCharacterAssetHandler {
    public void Handle(Object asset, ResourceContentCharacter data) {
        GameObject n = asset as GameObject;
        string name = n?.name;
        if (string.IsNullOrEmpty(name)) {
            TalbevikDebug.LogEditor("Character Bundle Contains un named asset (GO)", TalbevikDebugLogType.Normal_5);
            return;
        }
        if (name == "Character" || name == "character") {
            data.Character.Character = n;
        }
    }
}
