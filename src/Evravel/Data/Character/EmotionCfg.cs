/*
 * Holds emotion entries, each a name, a display name and a list of named float values, and builds
 * them from LitJson data. CreateFrom reads name and displayName directly, and replaces the default
 * values only when the table has a values key, reading Name and value from each item.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evravel.Data.Character
{
    public class EmotionConf
    {
        public EmotionDetail[] Emotions;
    }


    [Serializable]
    public class EmotionDetail
    {
        public string name;
        public string displayName;
        public ConfigValue[] values;

        public EmotionDetail()
        {
            // Every new instance starts with _hide_angry and _hide_happiness at 0, which
            // CreateFrom keeps when the JSON has no values key.
            values = new ConfigValue[] { new ConfigValue() { Name = "_hide_angry", value = 0f } , new ConfigValue() { Name = "_hide_happiness", value = 0f } };
            
        }

        internal static EmotionDetail CreateFrom(JsonData emo_table)
        {

            EmotionDetail tmp = new EmotionDetail()
            {
                name = (string)emo_table["name"],
                displayName = (string)emo_table["displayName"]
            };
            // When values is present its items fully replace the defaults, so an empty list leaves
            // an empty array.
            if (emo_table.Keys.Contains("values"))
            {
                JsonData list = emo_table["values"];
                int itemCount = list.Count;

                List<ConfigValue> values = new List<ConfigValue>();

                for (int i = 0; i < itemCount; i++)
                {
                    JsonData item = list[i];
                    string Name = "Name";
                    string value = "value";
                    ConfigValue v = new ConfigValue()
                    {
                        Name = (string)item[Name],
                        value = VisionHelper.GetNumber(item[value])
                    };
                    values.Add(v);
                }

                tmp.values = values.ToArray();
            }
            return tmp;
        }
    }
    [Serializable]
    public class ConfigValue
    {
        public string Name;
        public float value;
    }
}
