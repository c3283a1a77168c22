/*
 * Only a texture named "thumbnail", in any case, becomes the thumbnail. Other textures are logged
 * as errors, and non-textures are ignored.
 */
using UnityEngine;

public class VCAH_Texture : IVisionCharacterAssetHandler {
    public void Handle(Object asset, ResourceContentCharacter data) {
        var n = asset as Texture;
        if (n) {
            var name = n.name.ToLower();
            if (name == "thumbnail") {
                data.thumbnail = n;
            } else {
                unableHandleLog("Not Handle :" + name);
            }
        }
    }

    private void unableHandleLog(object v) {
        Debug.LogError(v);
    }
}
