/*
 * Stores the asset as the character's data object; a non-CharacterDataObject asset yields null and
 * clears m_data_obj.
 */
using Evravel.Data.Character;
using UnityEngine;
using v3dCharacter.Character;

public class VCAH_CharacterDataObject : IVisionCharacterAssetHandler {
    public void Handle(Object asset, ResourceContentCharacter data) {
        var n = asset as CharacterDataObject;
        data.Character.m_data_obj = n;
    }
}
