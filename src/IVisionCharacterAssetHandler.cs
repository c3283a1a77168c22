/*
 * Contract for handlers that read one loaded asset into a character resource.
 */
using System;
using UnityEngine;

public interface IVisionCharacterAssetHandler {
    void Handle(UnityEngine.Object asset, ResourceContentCharacter target);
}
