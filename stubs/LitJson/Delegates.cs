// Stand-in for LitJson: the custom exporter/importer delegates JsonMapper takes.
namespace LitJson
{
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
}
