/*
 * Asset type, listed in Unity's Create menu, that stores an array of EmotionDetail.
 */
using UnityEngine;

namespace Evravel.Data.Character
{
    [CreateAssetMenuAttribute]
    public class CharacterEmotionConfig : ScriptableObject
    {
        public EmotionDetail[] Emotions;

    }
}
