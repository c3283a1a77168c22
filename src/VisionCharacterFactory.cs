/*
 * Lazily created single instance that maps lower-cased Unity type names to asset handlers.
 * GetHandler(Object) looks up the object's exact runtime type name, so an unregistered subclass
 * gets null even when its base type is registered. Texture and Texture2D each map to their own
 * VCAH_Texture.
 */
using System.Collections.Generic;
using Evravel.Data.Character;
using UnityEngine;
using v3dCharacter.Character;

public class VisionCharacterFactory {
    private static VisionCharacterFactory m_instance;
    public static VisionCharacterFactory Util {
        get {
            if (m_instance == null) {
                m_instance = new VisionCharacterFactory();
            }
            return m_instance;
        }
    }
    private Dictionary<string, IVisionCharacterAssetHandler> handlers = new Dictionary<string, IVisionCharacterAssetHandler>();

    private VisionCharacterFactory() {
        handlers.Add(typeof(TextAsset).Name.ToLower(), new VCAH_TextAsset());
        handlers.Add(typeof(Texture).Name.ToLower(), new VCAH_Texture());
        handlers.Add(typeof(Texture2D).Name.ToLower(), new VCAH_Texture());
        handlers.Add(typeof(GameObject).Name.ToLower(), new VCAH_GamePrefab());
        handlers.Add(typeof(CharacterDataObject).Name.ToLower(), new VCAH_CharacterDataObject());
    }

    public IVisionCharacterAssetHandler GetHandler(Object obj) {
        // Null or destroyed objects return null before any lookup.
        if (!obj) {
            return null;
        }
        return GetHandler(obj.GetType().Name);
    }

    /// <summary>
    /// Lower-cases the name so "TextAsset" and "textasset" both match; unknown names return null.
    /// </summary>
    public IVisionCharacterAssetHandler GetHandler(string type) {
        type = type.ToLower();
        if (handlers.ContainsKey(type)) {
            return handlers[type];
        }
        return null;
    }
}
