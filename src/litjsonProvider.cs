/*
 * Implements IJsonParse by forwarding each serialize and deserialize call directly to LitJson's
 * JsonMapper.
 */
using LitJson;
using TalbevikCor.Unity;
using UnityEngine;
using Evravel;
using Evravel.TTS.Data;

internal class litjsonProvider : IJsonParse {
    public string ToJson<T>(T obj) => JsonMapper.ToJson(obj);

    public T ToObject<T>(string json) => JsonMapper.ToObject<T>(json);
    public object ToObject(string json) => JsonMapper.ToObject(json);
}
