/*
 * Holds the same character fields as CharacterData as public fields on a ScriptableObject, so
 * instances can be created from the editor asset menu and saved by Unity.
 */
using UnityEngine;

namespace v3dCharacter.Character
{
    [CreateAssetMenu(fileName = "CharacterData", menuName = "对象数据/CharacterDataObject", order = 1)]
    public class CharacterDataObject : ScriptableObject
    {
        public string Name;
        public int CharacterIndex;
        public string[] CharacterDesciptions;
        public CharacterOptions[] CharacterSelections;
        public string baseMotions;
        public string[] MoveActions;
        public string[] motions;
        public string[] triggerMotions;
    }
}
