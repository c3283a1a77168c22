/*
 * Loads a character's saved JSON into a VisionFileCharacter and writes it back out. onReadFromJson
 * walks the root object and hands each top-level key to the factory registered under that key in
 * CharacterDateTypeFactory. The "data" factory finds concrete CharacterDataTypeHandler subclasses
 * by reflection and turns clip arrays, keyed by data-type name, into the m_Datas lists. Saving
 * first pulls scale and name from Role and lets each module flush into its list. It then sums
 * version counters, copies the fields into the nested Data class and serializes that with LitJson.
 * CharacterMotivateHelper retimes and trims the path keys of CharacterMotivate clips.
 */
using System;
using CalraRio;
using UnityEngine;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Vision.MovieDirector;
using Vision.MovieDirector.Role.AI;
using Vision.MovieDirector.Role;
using LitJson;
using v3dCharacter.Character;
using System.Reflection;
using Evravel.Data.Character;
/// <summary>
/// Extension helpers that read LitJson values into Unity types with lenient defaults; the factories
/// and handlers below all use them.
/// </summary>
public static class CharacterDataTypeHandlerHelper
{
    /// <summary>
    /// Checks only that the three keys exist, not that their values are numbers.
    /// </summary>
    public static bool CanConvertVector3(this JsonData dat)
    {
        if (!dat.Keys.Contains("x")) return false;
        if (!dat.Keys.Contains("y")) return false;
        if (!dat.Keys.Contains("z")) return false;
        return true;
    }
    /// <summary>
    /// Starts from Color.grey (0.5, 0.5, 0.5, 1) and replaces only the channels that are present,
    /// so {"r":1} gives (1, 0.5, 0.5, 1).
    /// </summary>
    public static Color ConvertColor(this JsonData dat)
    {
        var value = Color.grey;
        var keys = dat.Keys.ToList();
        if (keys.Contains("r")) value.r = dat["r"].ConvertToNumer();
        if (keys.Contains("g")) value.g = dat["g"].ConvertToNumer();
        if (keys.Contains("b")) value.b = dat["b"].ConvertToNumer();
        if (keys.Contains("a")) value.a = dat["a"].ConvertToNumer();
        return value;
    }
    /// <summary>
    /// Null and any non-string value, including a number, both give string.Empty; numbers are not
    /// turned into text.
    /// </summary>
    public static string ConvertToString(this JsonData dat)
    {
        if (dat == null) return string.Empty;
        return dat.IsString ? (string)dat : string.Empty;
    }
    /// <summary>
    /// The default is true, so any non-boolean value, for example the string "false", reads as true
    /// unless the caller passes a default.
    /// </summary>
    public static bool ConvertToBool(this JsonData dat, bool defaultValue = true)
    {
        return dat.IsBoolean ? (bool)dat : defaultValue;
    }
    /// <summary>
    /// Int, long and double become float, and strings or other kinds give defaultValue, so "3" as a
    /// string reads as 0. Large longs lose precision in the float conversion.
    /// </summary>
    public static float ConvertToNumer(this JsonData dat, float defaultValue = 0)
    {
        if (dat.IsInt) return (int)dat;
        if (dat.IsLong) return (long)dat;
        if (dat.IsDouble) return (float)(double)dat;
        return defaultValue;
    }
    /// <summary>
    /// Reads x, y and z by direct indexing, so all three keys must exist; CanConvertVector3 can
    /// check this first.
    /// </summary>
    public static Vector3 ConvertVector3(this JsonData dat)
    {
        var x = dat["x"].ConvertToNumer();
        var y = dat["y"].ConvertToNumer();
        var z = dat["z"].ConvertToNumer();
        return new Vector3(x, y, z);
    }
    /// <summary>
    /// Needs x, y, z and w; the values are used as given, with no normalisation.
    /// </summary>
    public static Quaternion ConvertQuaternion(this JsonData dat)
    {
        var x = dat["x"].ConvertToNumer();
        var y = dat["y"].ConvertToNumer();
        var z = dat["z"].ConvertToNumer();
        var w = dat["w"].ConvertToNumer();
        return new Quaternion(x, y, z, w);
    }

    /// <summary>
    /// start and end are optional and keep the clip's current values when absent, but TimelineID,
    /// ObjectID and editorAuth must be present and hold int values for the casts.
    /// </summary>
    public static void FillWith(this CharacterClipRange clip, JsonData data)
    {
        var startProp = "start";
        var endProp = "end";
        if (data.Keys.Contains(startProp)) clip.start = data[startProp].ConvertToNumer();
        if (data.Keys.Contains(endProp)) clip.end = data[endProp].ConvertToNumer();
        clip.TimelineID = (int)data["TimelineID"];
        clip.ObjectID = (int)data["ObjectID"];
        clip.editorAuth = (int)data["editorAuth"];
    }
}
/// <summary>
/// Maps top-level keys of a character file to the object that applies that section to the file.
/// Lookup is case-sensitive, so "Scale" with a capital S is the only key that sets the scale.
/// </summary>
public static class CharacterDateTypeFactory
{
    static Dictionary<string, ICharacterDateTypeFactory> factories;
    /// <summary>
    /// The static constructor fills the table once, on the first use of the class.
    /// </summary>
    static CharacterDateTypeFactory()
    {
        factories = new Dictionary<string, ICharacterDateTypeFactory>();
        factories.Add("data", new CharacterDateTypeFactoryData());
        factories.Add("character", new CharacterDateTypeFactoryCharacter());
        factories.Add("options", new CharacterDateTypeFactoryOptions());
        factories.Add("position", new CharacterDateTypeFactoryStartPosition());
        factories.Add("rotation", new CharacterDateTypeFactoryStartRotation());
        factories.Add("Scale", new CharacterDateTypeFactoryScale());
        factories.Add("fileGuid", new CharacterDateTypeFactoryFileIdentity());
        factories.Add("features", new CharacterDateTypeFactoryFeatures());
    }
    /// <summary>
    /// Has no body; calling it only makes the static constructor run.
    /// </summary>
    internal static void init() { }

    /// <summary>
    /// Returns null for a null, empty or unknown key, and onReadFromJson then skips that section.
    /// </summary>
    internal static ICharacterDateTypeFactory GetFactory(string key)
    {
        if (string.IsNullOrEmpty(key)) return null;
        if (factories.ContainsKey(key)) return factories[key];
        return null;
    }
}
[CustomDataHandlerAttribute(targetType = typeof(CharacterBlink))]
public class CharacterDataHandlerBlink : CharacterDataTypeHandler<CharacterBlink>
{
    /// <summary>
    /// Only start is read; every other field keeps its constructor value, including the generated
    /// ObjectID.
    /// </summary>
    public override CharacterBlink Convert(JsonData data)
    {
        return new CharacterBlink()
        {
            start = data["start"].ConvertToNumer()
        };
    }
}
[CustomDataHandlerAttribute(targetType = typeof(CharacterEmotion))]
public class CharacterDataHandlerEmotions : CharacterDataTypeHandler<CharacterEmotion>
{
    /// <summary>
    /// emotion and the range tolerate wrong kinds through the lenient converters.
    /// </summary>
    public override CharacterEmotion Convert(JsonData data)
    {
        var emotion = new CharacterEmotion
        {
            emotion = data["emotion"].ConvertToString(),
            start = data["start"].ConvertToNumer(),
            end = data["end"].ConvertToNumer()
        };
        // When ObjectID is missing or not an int, the exception is caught, and the id generated by
        // CharacterClipRange's constructor stays.
        try
        {
            emotion.ObjectID = (int)data["ObjectID"];
        }
        catch { }
        return emotion;
    }
}
[CustomDataHandlerAttribute(targetType = typeof(CharacterSpeakOrder))]
public class CharacterDataHandlerSpeakOrder : CharacterDataTypeHandler<CharacterSpeakOrder>
{
    /// <summary>
    /// Ignores the JSON; each speak-order clip comes back with a new ObjectID and the default
    /// range.
    /// </summary>
    public override CharacterSpeakOrder Convert(JsonData data)
    {
        return new CharacterSpeakOrder();
    }
}
[CustomDataHandlerAttribute(targetType = typeof(CharacterMotion))]
public class CharacterDataHandlerMotion : CharacterDataTypeHandler<CharacterMotion>
{
    /// <summary>
    /// Each field is optional, but a present "motion" value must be a JSON string for the cast.
    /// </summary>
    public override CharacterMotion Convert(JsonData data)
    {
        var motion = new CharacterMotion();
        if (data.Keys.Contains("motion")) motion.motion = (string)data["motion"];
        if (data.Keys.Contains("speed")) motion.speed = data["speed"].ConvertToNumer();
        if (data.Keys.Contains("startoffset")) motion.startoffset = data["startoffset"].ConvertToNumer();
        if (data.Keys.Contains("loopAnimate")) motion.loopAnimate = data["loopAnimate"].ConvertToBool();
        return motion;
    }
}
[CustomDataHandlerAttribute(targetType = typeof(CharacterMotivate))]
public class CharacterDataHandlerMotivate : CharacterDataTypeHandler<CharacterMotivate>
{
    /// <summary>
    /// Builds a path clip from Type, isLocal and the Keys array.
    /// </summary>
    public override CharacterMotivate Convert(JsonData data)
    {
        var motivate = new CharacterMotivate();
        var type = data["Type"];
        NaviType a_type;
        // A string Type is parsed by enum name and an unknown name falls back to NaviPath. An int
        // is cast directly, and any other kind leaves the field's default.
        if (type.IsString)
        {
            if (Enum.TryParse<NaviType>((string)type, out a_type))
            {
                motivate.Type = a_type;
            }
            else
            {
                motivate.Type = NaviType.NaviPath;
            }
        }
        else if (type.IsInt)
        {
            motivate.Type = (NaviType)(int)type;
        }
        // isLocal is required and must be a JSON boolean.
        motivate.isLocal = (bool)data["isLocal"];
        var keys = data["Keys"];
        var count = keys.Count;
        if (count > 0)
        {
            // version goes up once per entry, even for entries skipped for lacking "time". Three
            // entries with one skipped give two keys and version + 3.
            for (var i = 0; i < count; i++)
            {
                var key = keys[i];
                RoleNaviPathKey o_key;
                if (tryConvert(key, out o_key)) motivate.Keys.Add(o_key);
                motivate.version++;
            }
        }
        return motivate;
    }
    /// <summary>
    /// An entry without "time" is rejected. Accepted entries must also carry full position (x, y,
    /// z) and rotation (x, y, z, w) objects.
    /// </summary>
    bool tryConvert(JsonData dat, out RoleNaviPathKey key)
    {
        if (!dat.Keys.Contains("time"))
        {
            key = null;
            return false;
        }
        key = new RoleNaviPathKey();
        key.time = dat["time"].ConvertToNumer();
        key.position = dat["position"].ConvertVector3();
        key.rotation = dat["rotation"].ConvertQuaternion();
        return true;
    }
}
/// <summary>
/// Handles the "data" section, which maps clip data-type names to arrays of clips.
/// </summary>
public class CharacterDateTypeFactoryData : ICharacterDateTypeFactory
{

    private Dictionary<Type, CharacterDataTypeHandler> handlers;
    /// <summary>
    /// Scans the assembly that defines CharacterDataTypeHandler for every concrete subclass and
    /// creates one instance of each. Activator.CreateInstance needs a public parameterless
    /// constructor on each.
    /// </summary>
    public CharacterDateTypeFactoryData()
    {
        handlers = new Dictionary<Type, CharacterDataTypeHandler>();
        var thandlerDef = typeof(CharacterDataTypeHandler);
        var ts = thandlerDef.Assembly.GetTypes()
            .Where(t => thandlerDef.IsAssignableFrom(t) && !t.IsAbstract).ToArray();
        var count = ts.Length;
        if (count > 0)
        {
            for (var i = 0; i < count; i++)
            {
                var t = ts[i];
                RegisterType(t);
            }
        }
    }

    /// <summary>
    /// Each key starting with "Character" whose name matches a registered data type is converted
    /// clip by clip. For example, "CharacterMotion" matches typeof(CharacterMotion).Name. Clips are
    /// appended to any list already stored under that key.
    /// </summary>
    public void Process(LitJson.JsonData mdatas, VisionFileCharacter file)
    {
        var kmd = mdatas.Keys.ToArray();
        var maxmd = kmd.Length;
        for (var i = 0; i < maxmd; i++)
        {
            var type = kmd[i];
            CharacterDataTypeHandler converter;
            // Keys without the prefix, or with no matching handler, are skipped without any error.
            if (type.StartsWith("Character") && tryGetFactory(type, out converter))
            {
                if (!file.Datas.ContainsKey(type))
                {
                    file.Datas.Add(type, new List<CharacterClipRange>());
                }
                var clipInfos = mdatas[type];
                for (int j = 0, maxj = clipInfos.Count; j < maxj; j++)
                {
                    var clip = clipInfos[j];
                    var data = converter.ConvertFrom(clip);
                    file.Datas[type].Add(data);
                }
            }
        }
    }
    /// <summary>
    /// A CustomDataHandlerAttribute decides the data type; without it, the type comes from the
    /// handler's generic base class.
    /// </summary>
    void RegisterType(Type t)
    {
        var attr = t.GetCustomAttribute<CustomDataHandlerAttribute>();
        if (attr == null)
        {
            RegisterTypeByGenericType(t); return;
        }
        RegisterTypeByAttr(t, attr);
    }

    void RegisterTypeByGenericType(Type t)
    {
        // Needs the handler's direct base class to be generic, with the data type as its first
        // type argument.
        var dtype = t.BaseType.GetGenericArguments()[0];
        register(t, dtype);
    }
    void RegisterTypeByAttr(Type t, CustomDataHandlerAttribute attr)
    {
        var dtype = attr.targetType;
        register(t, dtype);
    }

    /// <summary>
    /// One handler per data type. A later registration for the same type replaces the earlier one,
    /// so GetTypes order decides which handler wins.
    /// </summary>
    private void register(Type t, Type dataType)
    {
        var handler = Activator.CreateInstance(t) as CharacterDataTypeHandler;
        if (!handlers.ContainsKey(dataType)) handlers.Add(dataType, null);
        handlers[dataType] = handler;
    }
    /// <summary>
    /// Matches on Type.Name alone, ignoring namespaces, and takes the first match in key order. Any
    /// exception inside becomes a plain false.
    /// </summary>
    bool tryGetFactory(string type, out CharacterDataTypeHandler handler)
    {
        try
        {
            var tsreg = handlers.Keys.Where(t => string.Equals(t.Name, type)).ToList();
            if (tsreg.Count > 0)
            {
                handler = handlers[tsreg[0]];
                return true;
            }
        }
        catch { }
        handler = null;
        return false;
    }
}
public class CharacterDateTypeFactoryCharacter : ICharacterDateTypeFactory
{
    /// <summary>
    /// Builds a fresh CharacterData and swaps it in through Rebuild. The five scalar fields
    /// tolerate wrong kinds, but "source" must be present.
    /// </summary>
    public void Process(JsonData table, VisionFileCharacter file)
    {
        var charData = new CharacterData();
        charData.objectName = (table["objectName"]).ConvertToString();
        charData.baseMotion = (table["baseMotion"]).ConvertToString();
        charData.hash = (table["hash"]).ConvertToString();
        charData.Height = (table["Height"]).ConvertToNumer();
        charData.Weight = (table["Weight"]).ConvertToNumer();
        var source = table["source"];
        var type = source["Type"].ConvertToString();
        // A source is created only when its Type is a non-empty string, and the whole source
        // object is passed on as JSON text.
        if (!string.IsNullOrEmpty(type))
        {
            var json = source.ToJson();
            charData.source = ContentSource.CreateWithJson(type, json);
        }
        file.Rebuild(charData);
    }
}
public class CharacterDateTypeFactoryOptions : ICharacterDateTypeFactory
{
    /// <summary>
    /// Converts the section to JSON text and maps it back as a typed CharacterOptions through
    /// VisionHelper.
    /// </summary>
    public void Process(JsonData table, VisionFileCharacter file)
    {
        var json = table.ToJson();
        file.SetActiveOption(VisionHelper.ToObject<CharacterOptions>(json));
    }
}
public class CharacterDateTypeFactoryStartPosition : ICharacterDateTypeFactory
{
    /// <summary>
    /// Maps the section onto a Vector3 through JsonMapper; the section needs fields LitJson can
    /// match to x, y and z.
    /// </summary>
    public void Process(JsonData table, VisionFileCharacter file)
    {
        var json = table.ToJson();
        file.position = JsonMapper.ToObject<Vector3>(json);
    }
}
public class CharacterDateTypeFactoryStartRotation : ICharacterDateTypeFactory
{
    /// <summary>
    /// Same JSON round trip as position, here into a Quaternion.
    /// </summary>
    public void Process(JsonData table, VisionFileCharacter file)
    {
        var json = table.ToJson();
        file.rotation = JsonMapper.ToObject<Quaternion>(json);
    }
}
public class CharacterDateTypeFactoryScale : ICharacterDateTypeFactory
{
    /// <summary>
    /// A non-numeric value falls back to 1, the same default as the field.
    /// </summary>
    public void Process(JsonData table, VisionFileCharacter file)
    {
        file.Scale = table.ConvertToNumer(1);
    }
}
public class CharacterDateTypeFactoryFileIdentity : ICharacterDateTypeFactory
{
    /// <summary>
    /// A non-string value leaves fileGuid empty rather than null.
    /// </summary>
    public void Process(JsonData table, VisionFileCharacter file)
    {
        file.fileGuid = table.ConvertToString();
    }
}
public class CharacterDateTypeFactoryFeatures : ICharacterDateTypeFactory
{
    /// <summary>
    /// The section must be a string array; repeated names are dropped by AddFeatures.
    /// </summary>
    public void Process(JsonData table, VisionFileCharacter file)
    {
        var allFeats = VisionHelper.ToObject<string[]>(table.ToJson());
        var max = allFeats.Length;
        for (int i = 0; i < max; i++)
        {
            var feature = allFeats[i];
            file.AddFeatures(feature);
        }
    }
}
[CustomDataHandlerAttribute(targetType = typeof(CharacterDialogContent))]
public class CharacterDataHandlerDialogContent : CharacterDataTypeHandler<CharacterDialogContent>
{
    /// <summary>
    /// "text" must be a JSON string. When a "data" object is present, every style field is read
    /// from it; only dialogID must be a string, while the rest use the lenient converters.
    /// </summary>
    public override CharacterDialogContent Convert(JsonData data)
    {
        var text = new CharacterDialogContent();
        text.text = (string)data["text"];
        var setting = data["data"];
        if (setting != null)
        {
            var style = new DialogRoleStylePreset();
            style.dialogID = (string)setting["dialogID"];
            style.dialogMessage = setting["dialogMessage"].ConvertToString();
            // Missing colour channels keep grey's values (see ConvertColor).
            style.fontColor = setting["fontColor"].ConvertColor();
            style.offset = setting["offset"].ConvertVector3();
            style.dialogColor = setting["dialogColor"].ConvertColor();
            style.dialogLocalScale = setting["dialogLocalScale"].ConvertToNumer();
            style.dialogAngle = setting["dialogAngle"].ConvertToNumer();
            style.dialogPos = setting["dialogPos"].ConvertToNumer();
            style.showDialogScript = setting["showDialogScript"].ConvertToString();
            style.hideDialogScript = setting["hideDialogScript"].ConvertToString();
            text.data = style;
        }
        return text;
    }
}
/// <summary>
/// In-memory form of one character file: clip lists by type name, options, base CharacterData,
/// placement, scale, source guid and feature tags. Role must be assigned before any save path runs,
/// because those paths read scale, name and modules from it.
/// </summary>
public class VisionFileCharacter : VisionFileJsonSerialized
{
    [LitJson.Ignore]
    internal Dictionary<string, List<CharacterClipRange>> Datas { get { return m_Datas; } }
    public CharacterBehaviour Role { get; internal set; }
    Dictionary<string, List<CharacterClipRange>> m_Datas = new Dictionary<string, List<CharacterClipRange>>();
    CharacterOptions characterOption;
    CharacterData character = new CharacterData();
    private CharacterDataObject characterData;
    public Vector3 position;
    public Quaternion rotation;
    public float Scale = 1f;
    public string fileGuid;
    private int version;
    public override bool MarkAsDirty
    {
        get
        {
            return m_isDirty;
        }
    }
    private bool m_isDirty;
    /// <summary>
    /// Stores the caller's list instance under T's type name, replacing any earlier list, so later
    /// edits to that list show up in saves.
    /// </summary>
    internal void Register<T>(List<CharacterClipRange> list) where T : CharacterClipRange
    {
        var key = typeof(T).Name;
        if (!m_Datas.ContainsKey(key)) m_Datas.Add(key, null);
        m_Datas[key] = list;
    }
    internal void Register<T>(List<T> list) where T : CharacterClipRange
    {

    }

    /// <summary>
    /// Returns one entry, the source guid, even when that guid is null.
    /// </summary>
    public override List<string> ListDependence()
    {
        string guid = this.fileGuid;
        List<string> rst = new List<string>();
        rst.Add(guid);
        return rst;
    }

    /// <summary>
    /// Raises the counter that tryComputeJson adds into its total, so the next Flush writes even
    /// when no module reports a change.
    /// </summary>
    public void PushVersion()
    {
        version++;
    }
    /// <summary>
    /// Writes to Path only when tryComputeJson finds a change since the last write.
    /// </summary>
    public override void Flush(WorkCache.SaveWorkCacheAsync saveWorkCacheAsync = null)
    {
        string json;
        if (tryComputeJson(out json))
        {
            System.IO.File.WriteAllText(Path, json);
        }
    }

    List<string> features = new List<string>();

    /// <summary>
    /// Features act as a set of strings: adds are deduplicated and removes of absent names do
    /// nothing.
    /// </summary>
    public void AddFeatures(string feature)
    {
        if (!features.Contains(feature))
            features.Add(feature);
    }
    public void RemoveFeatures(string feature)
    {
        if (features.Contains(feature))
            features.Remove(feature);
    }
    public bool ContainsFeature(string feature)
    {
        return features.Contains(feature);
    }

    /// <summary>
    /// Serialization shape of the file. Its field names match the factory keys "data", "character",
    /// "options", "position", "rotation", "fileGuid", "features" and "Scale", so saved files read
    /// back through onReadFromJson. The dictionary and list fields point at the file's own
    /// instances.
    /// </summary>
    [System.Serializable]
    class Data
    {
        public Dictionary<string, List<CharacterClipRange>> data;
        public CharacterData character;
        public CharacterOptions options;
        public Vector3 position;
        public Quaternion rotation;
        public string fileGuid;
        public List<string> features;
        public float Scale = 1f;
        public Data(VisionFileCharacter character)
        {
            this.data = character.m_Datas;
            this.character = character.character;
            this.options = character.characterOption;
            this.position = character.position;
            this.rotation = character.rotation;
            this.Scale = character.Scale;
            this.fileGuid = character.fileGuid;
            this.features = character.features;
        }
    }
    /// <summary>
    /// Runs the same refresh as tryComputeJson but serializes every time, whatever the dirty state,
    /// and leaves lastVersion alone.
    /// </summary>
    string forceComputeJson()
    {
        var data = version;
        var scale = GetCharacterScale();
        Scale = scale;
        character.objectName = Role.name;
        foreach (var godict in Role.Modules)
        {
            var type = godict.Key; var go = godict.Value;
            var displayName = type.Name;
            checkdataMapTypeReflect(displayName);
            if (this.m_Datas.ContainsKey(displayName))
            {
                var l = this.m_Datas[displayName];
                go.onFlushCall(this, l);
                data += go.ComputeVersion();
            }
        }
        Data d = new Data(this);
        return JsonMapper.ToJson(d);
    }
    /// <summary>
    /// Starts at -1, so the first save writes unless the version total happens to be -1.
    /// </summary>
    int lastVersion = -1;
    /// <summary>
    /// The file is added to the editor cache root if missing. The result is dirty when the scale or
    /// the Role name changed, when any module's flush reports a change, or when the version total
    /// differs from the last write. For example, version 2 plus module versions 5 and 3 give 10; if
    /// lastVersion is 10 and nothing else changed, nothing is written.
    /// </summary>
    bool tryComputeJson(out string json)
    {
        json = string.Empty;
        var shouldContain = !Vision.MovieDirector.Editor.cache.Root.Contains(this);
        if (shouldContain) Vision.MovieDirector.Editor.cache.Root.Add(this);
        bool dirty = false;
        // Total of the file's own version and every matched module's ComputeVersion, compared with
        // lastVersion below.
        var data = this.version;
        var scale = GetCharacterScale();
        if (Scale != scale)
        {
            Scale = scale; dirty = true;
        }
        if (!string.Equals(character.objectName, Role.name))
        {
            character.objectName = Role.name; dirty = true;
        }
        foreach (var godict in Role.Modules)
        {
            var type = godict.Key;
            var go = godict.Value;
            var displayName = type.Name;
            checkdataMapTypeReflect(displayName);
            if (this.m_Datas.ContainsKey(displayName))
            {
                var l = this.m_Datas[displayName];
                // Every module flushes, so each list is refreshed before the Data snapshot is written.
                dirty = go.onFlushCall(this, l) || dirty;
                data += go.ComputeVersion();
            }
        }
        if (this.lastVersion != data) dirty = true;
        if (!dirty) return false;
        // Recorded only when JSON is produced, so a skipped save does not consume a change.
        this.lastVersion = data;
        Data d = new Data(this);
        json = LitJson.JsonMapper.ToJson(d);
        return true;
    }
    /// <summary>
    /// Writes the fully refreshed JSON as UTF-8 bytes, with no byte-order mark, to the caller's
    /// stream.
    /// </summary>
    public override void CopyThisTo(System.IO.Stream s)
    {
        var json = forceComputeJson();
        var bytes = Encoding.UTF8.GetBytes(json);
        s.Write(bytes, 0, bytes.Length);
    }

    float GetCharacterScale()
    {
        return Role.GetScale();
    }

    internal void Rebuild(CharacterData cd)
    {
        this.character = cd;
    }

    /// <summary>
    /// Creates an empty list on first request and returns the stored instance, so callers edit the
    /// file's data directly.
    /// </summary>
    public List<CharacterClipRange> GetContents<T>()
    {
        var key = typeof(T).Name;
        if (!m_Datas.ContainsKey(key)) m_Datas.Add(key, new List<CharacterClipRange>());
        return m_Datas[key];
    }

    /// <summary>
    /// Private, so instances come only from CreateEmpty and CreateFrom.
    /// </summary>
    private VisionFileCharacter()
    {
        Extension = "";
    }
    /// <summary>
    /// Gives each new file a unique default name made of a fixed prefix and a short generated id.
    /// </summary>
    internal static VisionFileCharacter CreateEmpty()
    {
        return new VisionFileCharacter()
        {
            Name = "Character_" + UidGenerator.GetShortId()
        };
    }

    /// <summary>
    /// Sections are applied in the JSON's key order, and keys without a factory are ignored.
    /// Sections add to or overwrite the current state rather than clearing it first.
    /// </summary>
    protected override void onReadFromJson(string json)
    {
        var rootdata = LitJson.JsonMapper.ToObject(json);
        var keys = rootdata.Keys.ToArray();
        var max = keys.Length;
        for (int i = 0; i < max; i++)
        {
            var key = keys[i];
            var process = CharacterDateTypeFactory.GetFactory(key);
            if (process != null)
            {
                process.Process(rootdata[key], this);
            }
        }
    }
    public override void ReadFile(string filename)
    {
        // Name becomes the file name with its extension, replacing the generated name.
        this.Name = System.IO.Path.GetFileName(filename);
        var json = System.IO.File.ReadAllText(filename);
        this.onReadFromJson(json);
    }
    void checkdataMapTypeReflect(string type)
    {
    }

    internal string GetBaseMotion()
    {
        return this.character.baseMotion;
    }

    /// <summary>
    /// Also overwrites the base motion with the object's baseMotions value.
    /// </summary>
    internal void SetCharData(CharacterDataObject charData)
    {
        this.characterData = charData;
        SetBaseMotion(charData.baseMotions);
    }

    internal string GetDisplayName()
    {
        return character.objectName;
    }

    internal void SetBaseMotion(string obj)
    {
        this.character.baseMotion = obj;
    }

    internal void SetReferenceHash(string hash)
    {
        this.character.hash = hash;
    }

    internal CharacterOptions GetActiveOption()
    {
        return characterOption;
    }

    internal void SetActiveOption(CharacterOptions activeOptions)
    {
        this.characterOption = activeOptions;
    }

    internal string GetReferenceHash()
    {
        return character.hash;
    }

    /// <summary>
    /// fileGuid is taken from raw-file sources only; any other kind of source sets it to null.
    /// </summary>
    internal void SetSource(ContentSource source)
    {
        this.character.source = source;
        this.fileGuid = (source as ContentSourceRawFile)?.guid;
    }

    internal ContentSource GetSource()
    {
        return character.source;
    }

    /// <summary>
    /// Creates a new empty file and fills it from disk; the generated name is then replaced by the
    /// file name.
    /// </summary>
    internal static VisionFileCharacter CreateFrom(string file)
    {
        var file2 = VisionFileCharacter.CreateEmpty();
        file2.ReadFile(file);
        return file2;
    }
}
/// <summary>
/// Base description saved under the "character" key; height and weight default to 1.
/// </summary>
public class CharacterData
{
    public float Height = 1;
    public float Weight = 1;
    public string objectName;
    public string baseMotion = "";
    public ContentSource source;
    public string hash;
}
public class CharacterMotion : CharacterClipRange
{
    public string motion;
    public float speed;
    public float startoffset;
    public bool loopAnimate;

    public CharacterMotion() { }
    /// <summary>
    /// Copies the looping flag and the condition from an animation state, with speed 1 and no
    /// offset.
    /// </summary>
    public CharacterMotion(AnimationStateInfo animState)
    {
        var destBoolInfo = animState.destinationState;
        loopAnimate = destBoolInfo.isLooping;
        motion = animState.condition;
        speed = 1;
        startoffset = 0;
    }
}
/// <summary>
/// Path clip whose start and end are derived from the first and last Keys and are not serialized.
/// Setting either one retimes the keys, so Keys must stay in time order.
/// </summary>
public class CharacterMotivate : CharacterClipRange
{
    [LitJson.Ignore]
    public override float end
    {
        // An empty path logs an error and reports 0.
        get
        {
            if (Count > 0) return this[Count - 1].time;
            Debug.LogError("这是个不正确的数值");
            return 0;
        }
        // Keeps the current start and rescales the keys to the new end through UpdateNewTime.
        set
        {
            var s = this.start;
            CharacterMotivateHelper.UpdateNewTime(this, s, value);
        }
    }
    [LitJson.Ignore]
    public override float start
    {
        get
        {
            // Reads Keys[0], so an empty path throws from the List indexer.
            return this[0].time;
        }
        set
        {
            // Keeps the current end while moving the start; the end must be read before any key
            // moves.
            var e = this.end;
            CharacterMotivateHelper.UpdateNewTime(this, value, e);
        }
    }
    [LitJson.Ignore]
    RoleNaviPathKey this[int index] { get { return Keys[index]; } }
    [LitJson.Ignore]
    int Count { get { return Keys.Count; } }
    public NaviType Type;
    public bool isLocal;
    public List<RoleNaviPathKey> Keys = new List<RoleNaviPathKey>();
}
internal static class CharacterMotivateHelper
{
    /// <summary>
    /// Returns the last key, or null for a null clip or an empty path; an empty path also logs an
    /// error.
    /// </summary>
    public static RoleNaviPathKey Key(this CharacterMotivate mot)
    {
        if (mot == null) return null;
        if (mot.Keys.Count > 0) return mot.Keys[mot.Keys.Count - 1];
        Debug.LogError("Empty Key found");
        return null;
    }


    internal static void UpdateNewTime(this CharacterMotion motion, float start, float end)
    {
        motion.start = start;
        motion.end = end;
    }
    /// <summary>
    /// Generic overload for other ClipRange types, which sets the two properties directly.
    /// </summary>
    internal static void UpdateNewTime<T>(this T motion, float start, float end) where T : ClipRange
    {
        motion.start = start;
        motion.end = end;
    }

    /// <summary>
    /// A reversed range is swapped. Later keys are scaled around the old start and shifted onto the
    /// new start, and Keys[0] is set last; start and end are all read before any key moves. Keys at
    /// 2, 4, 6 with range 0..8 give ratio 8 / 4 = 2 and shift -2, so the keys become 0, 4, 8.
    /// </summary>
    public static void UpdateNewTime(this CharacterMotivate role, float newStartTime, float newEndTime)
    {
        role.version++;
        if (newStartTime > newEndTime)
        {
            var mem = newStartTime;
            newStartTime = newEndTime;
            newEndTime = mem;
        }
        // With one key only its time moves; with none a warning is logged and nothing changes.
        if (role.Keys.Count <= 1)
        {
            if (role.Keys.Count == 1)
            {
                role.Keys[0].time = newStartTime;
            }
            else
            {
                Debug.LogWarning("这条路劲上没有任何路标, 不能通过此方法更新时间");
            }
            return;
        }
        var oldTime = role.end - role.start;
        // A zero or negative old span would make the ratio meaningless, so the method logs an
        // error and stops.
        if (oldTime <= 0)
        {
            Debug.LogError("存在时长不能小于0");
            return;
        }
        var newTime = newEndTime - newStartTime;
        var currentActiveStart = role.start;
        var ratio = newTime / oldTime;
        var newStart = newStartTime - role.start;
        for (int i = 1; i < role.Keys.Count; i++)
        {
            var key = role.Keys[i];
            var tl = key.time - currentActiveStart;
            tl *= ratio;
            key.time = currentActiveStart + tl;
            key.time = newStart + key.time;
        }
        role.Keys[0].time = newStartTime;
    }

    /// <summary>
    /// Trims a path to [begin, end], adding interpolated keys at the cut points first. Keys at 0
    /// and 10 at x = 0 and x = 10, cut to 2..5, gain keys at 5 and 2 with x = 5 and x = 2; the
    /// outer keys are then removed, leaving 2 and 5.
    /// </summary>
    internal static void CutTo(this CharacterMotivate role, float begin, float end)
    {
        if (begin > role.end || end < role.start)
        {
            Debug.LogError("没有发生交集, 这是不正确的...\n无法对Path进行裁切"); return;
        }
        // Finds the nearest key strictly before value and the nearest at or after it, then adds a
        // key at value with linearly interpolated position and the left key's rotation, unless a key
        // already sits at value.
        Action<float> cuttingHelper = (float value) =>
        {
            RoleNaviPathKey left = null; RoleNaviPathKey right = null;
            foreach (var k in role.Keys)
            {
                if (k.time < value)
                {
                    if (left == null || left.time < k.time)
                    {
                        left = k;
                    }
                }
                else if (right == null || right.time > k.time) right = k;
            }
            // An existing key exactly at the cut time is kept as it is, with nothing inserted.
            if (right != null && right.time == value) return;
            if (left == null || right == null)
            {
                Debug.LogError("无法找到正常的边界...\n无法对Path进行裁切");
                return;
            }
            else
            {
                var dur = right.time - left.time;
                var del = value - left.time;
                // Guards against division by zero and against a cut outside the two neighbours.
                if (dur <= 0 || dur < del)
                {
                    Debug.LogError("两个步程之间的距离为0,或者裁切标签不在范围之间,这是不正确的"); return;
                }
                else
                {
                    var r = del / dur;
                    var npos = (right.position - left.position) * r + left.position;
                    var nrot = left.rotation;
                    // New keys go in before the right key, so Keys stay in time order; start and
                    // end read the first and last list entries.
                    role.Keys.Insert(role.Keys.IndexOf(right), new RoleNaviPathKey()
                    {
                        time = value,
                        position = npos,
                        rotation = nrot
                    });
                    role.version++;
                }
            }
        };
        // role.end reads the last list entry and role.start the first.
        if (role.end > end) cuttingHelper(end);
        if (role.start < begin) cuttingHelper(begin);
        // Keys exactly at begin or end survive, including the ones just inserted.
        role.Keys.RemoveAll(k => k.time < begin || k.time > end);
        role.version++;
    }
}
/// <summary>
/// Marker clip types with no extra data; only the range and ids from CharacterClipRange are stored.
/// </summary>
public class CharacterSpeakOrder : CharacterClipRange { }
public class CharacterBlink : CharacterClipRange { }
public class CharacterEmotion : CharacterClipRange { public string emotion = ""; }
/// <summary>
/// Dialog clip whose text and style preset are read by CharacterDataHandlerDialogContent.
/// </summary>
public class CharacterDialogContent : CharacterClipRange
{
    public string text = "请输入文本";
    public DialogRoleStylePreset data = new DialogRoleStylePreset();
}
/// <summary>
/// Base for every clip kept in m_Datas lists.
/// </summary>
public class CharacterClipRange : ClipRange
{
    public CharacterClipRange()
    {
        // Uses the current tick count modulo int.MaxValue, so the id stays within 0 to 2147483646.
        // Clips created within one tick share an id.
        ObjectID = (int)(DateTime.Now.Ticks % 2147483647);
    }
}



/// <summary>
/// Non-generic base that the "data" factory discovers by reflection and calls through ConvertFrom
/// for each clip JSON object.
/// </summary>
public abstract class CharacterDataTypeHandler
{
    public abstract CharacterClipRange ConvertFrom(JsonData data);
}
