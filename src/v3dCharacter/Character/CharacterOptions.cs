/*
 * Serializable pair of string arrays, Hiden and Shown, held per character selection.
 */
using System;
using UnityEngine;

namespace v3dCharacter.Character
{
    [Serializable]
    public class CharacterOptions
    {
        public string[] Hiden;
        public string[] Shown;
    }
   
}
