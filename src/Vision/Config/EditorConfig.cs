/*
 * Holds editor-wide assets set in the inspector and looks them up by string. Textures, sprites,
 * fonts, prefabs and other assets are each found by a linear scan that returns the first entry
 * whose tag or object name matches exactly, or null when none does, though error textures and
 * fonts fall back to their first entry in some cases. The translation table is the only state
 * these methods change: GetTranslateCH appends identity pairs for unknown words, and
 * ClearTranslateUnUsed later strips them.
 */
using TalbevikCor.Tools;
using System.Collections.Generic;
using UnityEngine;
using System;
using TMPro;
using UnityEngine.UI;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
namespace Vision.Config
{
    /// <summary>
    /// Asset that editor code loads to reach shared resources; every lookup here compares strings
    /// by exact, case-sensitive ordinal equality.
    /// </summary>
    [CreateAssetMenu(fileName = "Data", menuName = "魅演配置/编辑器配置", order = 1)]
    public class EditorConfig : ScriptableObject
    {

        [SerializeField] private SpriteReference[] GlobalSpriteMap;
        /// <summary>
        /// Translation pairs scanned front to back, so with duplicate keys the first entry wins; an
        /// entry whose Key equals its Words is a placeholder recorded for an unknown term.
        /// </summary>
        [SerializeField] private List<WordsTranslate> Chinese;
        [SerializeField] private TextureReference[] GlobalTextures;
        /// <summary>
        /// Index 0 is the fallback GetErrorT returns when no tag is given or no tag matches.
        /// </summary>
        [SerializeField] private TextureReference[] GlobalErrorTextures;
        /// <summary>
        /// Matched by each component's object name, not by type; see TryGet and Get.
        /// </summary>
        [SerializeField] private Component[] Prefabs;
        /// <summary>
        /// Index 0 is the default font returned for an empty name.
        /// </summary>
        [SerializeField] private Font[] builtinFonts;
        [SerializeField] private GameObject[] NamedPrefabs;
        [SerializeField] private UnityEngine.Object[] NamedAssets;
        [Tooltip("选中对象标识颜色")]
        public Color SelectionColor;
        public FloatMenuPanel MenuPanelSample;
        public VisionItemMenuRoot MenuRootPrefab;
        public TMP_FontAsset DefaultFont;


        /// <summary>
        /// First entry whose TextureTag equals texName, or null if none; it does not fall back to
        /// the error textures.
        /// </summary>
        internal Texture GetNamedTexture(string texName)
        {
            for (int i = 0; i < GlobalTextures.Length; i++)
            {
                TextureReference reference = GlobalTextures[i];
                if (string.Equals(reference.TextureTag, texName))
                {
                    return reference.Texture;
                }
            }
            return null;
        }

        public Sprite GetSpriteByName(string spriteName)
        {
            for (int i = 0; i < GlobalSpriteMap.Length; i++)
            {
                if (GlobalSpriteMap[i].SpriteTag.Equals(spriteName))
                {
                    return GlobalSpriteMap[i].sprite;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the error texture with a matching tag, else the first entry; e.g. tag "missing"
        /// with no such tag gives GlobalErrorTextures[0].Texture. Null only when the array is null
        /// or empty.
        /// </summary>
        public Texture GetErrorT(string tag = "")
        {
            if (GlobalErrorTextures == null || GlobalErrorTextures.Length == 0)
                return null;
            if (!string.IsNullOrEmpty(tag))
            {
                for (int i = 0; i < GlobalErrorTextures.Length; i++)
                {
                    TextureReference reference = GlobalErrorTextures[i];
                    if (string.Equals(reference.TextureTag, tag))
                        return reference.Texture;
                }
            }
            return GlobalErrorTextures[0].Texture;
        }


        /// <summary>
        /// Drops placeholder pairs whose Words still equal the Key, such as those GetTranslateCH
        /// records for unknown terms, so only real translations remain.
        /// </summary>
        public void ClearTranslateUnUsed() {
            Chinese.RemoveAll((pair) =>
            {
                return string.Equals(pair.Key,pair.Words);
            });
        }

        /// <summary>
        /// Looks up the whole key first. On a miss the key is split on hyphens, underscores and
        /// spaces; a key with fewer than two non-empty parts is recorded as a placeholder and
        /// returned unchanged, while a multi-part key is translated part by part.
        /// </summary>
        public string GetTranslateCH(string key)
        {
            string word;
            if (findTranslate(key,out word))
            {
                return word;
            }
            string pattern = @"[-_ ]";
            List<string> strs = new List<string>();
            strs.AddRange(Regex.Split(key, pattern));
            strs.RemoveAll(str=>string.IsNullOrEmpty(str));
            // Also covers an empty key, which splits into no non-empty parts and is recorded as a
            // pair with an empty Key.
            if (strs.Count < 2)
            {
                WordsTranslate translate = new WordsTranslate();
                translate.Key = key;
                translate.Words = key;
                Chinese.Add(translate);
                return key;
            }
            else
            {
                // Example: "move_speed" with only move→移动 in the table yields "移动 speed" and adds
                // the placeholder speed→speed; the combined key itself is not recorded.
                StringBuilder stringBuilder = new StringBuilder();
                foreach (var str in strs)
                {
                    if (findTranslate(str,out word))
                    {
                        // A part mapped to empty Words is dropped from the output.
                        if (!string.IsNullOrEmpty(word))
                            stringBuilder.Append(word + " ");
                    }
                    else if (!string.IsNullOrEmpty(str))
                    {

                        Chinese.Add(new WordsTranslate() { Key = str, Words = str });
                        stringBuilder.Append(str);
                        stringBuilder.Append(" ");
                    }
                }
                // Trim removes the trailing separator; if every part mapped to empty Words, the
                // original key is returned instead.
                string ch = stringBuilder.ToString().Trim();
                if (string.IsNullOrEmpty(ch))
                    return key;
                return ch;
            }
            
        }

        /// <summary>
        /// Linear exact-match scan; on a miss word is empty, so callers must test the return value
        /// rather than the word.
        /// </summary>
        private bool findTranslate(string key, out string word)
        {
            for (int i = 0; i < Chinese.Count; i++)
            {
                if (string.Equals(Chinese[i].Key, key))
                {
                    word = Chinese[i].Words;
                    return true;
                }
            }
            word = string.Empty;
            return false;
        }


        /// <summary>
        /// An empty name returns the first font; a named lookup compares asset names and returns
        /// null for an unknown name rather than the default.
        /// </summary>
        public Font GetFont(string fontName = "")
        {
            if (builtinFonts == null || builtinFonts.Length == 0)
                return null;
            if (string.IsNullOrEmpty(fontName))
            {
                return builtinFonts[0];
            }

            int i = 0,len;
            for (len = builtinFonts.Length; i < len; ++i)
            {
                if (string.Equals(fontName, builtinFonts[i].name))
                {
                    return builtinFonts[i];
                }
            }
            return null;
        }


        /// <summary>
        /// True means a prefab with that name exists; component is still null when that prefab has
        /// no T, and the scan stops at the first name match either way.
        /// </summary>
        public bool TryGet<T>(string name, out T component) where T : Component
        {
            component = null;
            if (Prefabs != null)
            {
                foreach (var prefab in Prefabs)
                {

                    if (string.Equals(name, prefab.name))
                    {
                        component = prefab.GetComponent<T>();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same first-name-match lookup as TryGet, but a null result does not tell a missing prefab
        /// from one without a T.
        /// </summary>
        public T Get<T>(string name) where T : Component
        {
            if (Prefabs != null)
            {
                foreach (var prefab in Prefabs)
                {
                    if (string.Equals(name, prefab.name))
                    {
                        return prefab.GetComponent<T>();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Names come out in array order, so index i corresponds to NamedPrefabs[i].
        /// </summary>
        public string[] GetNamedPrefabNames()
        {
            string[] strs = new string[NamedPrefabs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                strs[i] = NamedPrefabs[i].name;
            }
            return strs;
        }

        /// <summary>
        /// Stops at the first asset with that name; if it is not a T, the as cast yields null even
        /// when a later asset of type T has the same name.
        /// </summary>
        public T GetNamedAssets<T>(string prefabName) where T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(prefabName))
                return null;
            for (int i = 0, len = NamedAssets.Length; i < len; i++)
            {
                if (NamedAssets[i].name == prefabName)
                {
                    return NamedAssets[i] as T;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact name match over NamedPrefabs; a null or empty name returns null without scanning.
        /// </summary>
        public GameObject GetNamedPrefab(string prefabName)
        {
            if (string.IsNullOrEmpty(prefabName))
                return null;
            for (int i = 0; i < NamedPrefabs.Length; i++)
            {
                var prefab = NamedPrefabs[i];
                if (string.Equals(prefabName, prefab.name))

                {
                    return prefab;
                }
            }
            return null;
        }

    }

    /// <summary>
    /// Serialized tag-to-texture pair used by GlobalTextures and GlobalErrorTextures.
    /// </summary>
    [Serializable]
    public class TextureReference
    {
        public string TextureTag;
        public Texture Texture;
    }

    /// <summary>
    /// Serialized tag-to-sprite pair read by GetSpriteByName.
    /// </summary>
    [Serializable]
    public class SpriteReference
    {
        public string SpriteTag;
        public Sprite sprite;
    }
}
