/*
 * Abstract base for character content: it shares hash, thumbnail and animation list, and leaves
 * the character object, data and source to subclasses.
 */
using Evravel.Data.Character;
using System.Collections.Generic;
using UnityEngine;

public abstract class ResourceContentCharacter : ResourceContent
{
    public string hash { get; set; }
    public Texture thumbnail { get; set; }
    public List<AnimationStateInfo> animationInfos { get; set; }

    public abstract CharacterObject Character { get; }
    public abstract VisionCharacter CharacterData { get; }
    /// <summary>
    /// Redeclared abstract so each subclass must supply a source instead of inheriting null.
    /// </summary>
    public abstract override ContentSource Source { get; }
}
