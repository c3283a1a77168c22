namespace Evravel.TTS.Data
{
    /// <summary>
    /// JSON 读写的提供者; 程序用它接入自己选用的 JSON 库。
    /// </summary>
    public interface IJsonParse
    {
        string ToJson<T>(T obj);

        T ToObject<T>(string json);

        object ToObject(string json);
    }
}
