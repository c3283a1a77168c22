/*
 * Routes a text asset by its lower-cased name into the character resource. "config" JSON supplies
 * emotions, "features" a string array, "characterdataobject" the data object, and "animationinfos"
 * the state list that CharacterBehaviour.TellReferenceData reads. Parse errors in the last three
 * are caught and logged with the raw text, leaving the field unchanged; config has no catch, so
 * its errors reach the caller.
 */
using System;
using System.Collections.Generic;
using Evravel.Data.Character;
using UnityEngine;
using v3dCharacter.Character;

public class VCAH_TextAsset : IVisionCharacterAssetHandler {


    public void Handle(UnityEngine.Object asset, ResourceContentCharacter data) {
        var n = asset as TextAsset;
        string name = n?.name;
        if (string.IsNullOrEmpty(name)) {
            TalbevikDebug.LogWarning("Meet an empty file name text asset.");
            return;
        }
        // Lower-casing lets "Config" or "CONFIG" match the cases below.
        name = name.ToLower();
        switch (name) {
            case "config":
                var json = n.text;
                var jsonData = LitJson.JsonMapper.ToObject(json);
                const string keyEmotions = "Emotions";
                // Emotions are appended rather than replaced, so two config assets add both lists.
                // A missing "Emotions" key logs the whole JSON instead.
                if (jsonData.Keys.Contains(keyEmotions)) {
                    var emotionArry = jsonData[keyEmotions];
                    var len = emotionArry.Count;
                    for (int i = 0; i < len; i++) {
                        var emt = EmotionDetail.CreateFrom(emotionArry[i]);
                        data.CharacterData.Emotions.Add(emt);
                    }
                    TalbevikDebug.LogEditor( string.Format("Load Emotions:{0}",len));
                } else {
                    TalbevikDebug.LogEditor("Unable load as emotions " + json);
                }
                break;
            case "features":
                try {
                    // Assignment follows a successful parse, so a failure keeps the previous
                    // features.
                    string[] fts = VisionHelper.ToObject<string[]>(n.text); data.CharacterData.Features = fts;
                } catch (Exception err) {
                    TalbevikDebug.LogError("读取features 出错.");
                    TalbevikDebug.LogException(err);
                    TalbevikDebug.LogEditor(n.text);
                }
                break;
            case "characterdataobject":
                try {
                    HandleAsCharDataJson(n.text, data);
                } catch (Exception err) {
                    TalbevikDebug.LogError("读取CharacterDataObject出错.");
                    TalbevikDebug.LogException(err);
                    TalbevikDebug.LogEditor(n.text);
                }
                break;
            case "animationinfos":
                try {
                    data.animationInfos = VisionHelper.ToObject<List<AnimationStateInfo>>(n.text);
                } catch (Exception err) {
                    TalbevikDebug.LogError("读取animationInfos出错.");
                    TalbevikDebug.LogException(err);
                    TalbevikDebug.LogEditor(n.text);
                }
                break;
            default:
                TalbevikDebug.LogEditor("Unknow file " + n.name + " cannot handle it. " , "red", TalbevikDebugLogType.Warming_1);
                break;
        }
    }

    private void HandleAsCharDataJson(string json, ResourceContentCharacter source) {
        var n = LitJson.JsonMapper.ToObject<CharacterDataObject>(json);
        source.Character.m_data_obj = n;
    }
}
