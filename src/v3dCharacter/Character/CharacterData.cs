/*
 * Serializable container for one character's data: a name, an index, description strings, an array
 * of CharacterOptions, a base motion name, and several string lists of actions and motions.
 */
using System;
using UnityEngine;

namespace v3dCharacter.Character
{
    [Serializable]
    public class CharacterData
    {
        public string Name { get; set; }
        public int CharacterIndex { get; set; }
        public string[] CharacterDesciptions { get; set; }
        public CharacterOptions[] CharacterSelections { get; set; }
        public string baseMotions { get; set; }
        public string[] MoveActions { get; set; }
        public string[] motions { get; set; }
        public string[] triggerMotions { get; set; }


    }
}
