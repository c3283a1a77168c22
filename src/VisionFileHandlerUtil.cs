/*
 * Maps a file's runtime type full name to the handler that sets it up after creation; the
 * constructor registers handlers for content containers, canvas layer profiles and TTS audio, and
 * stores itself as lastInstance. Handle matches the exact type name, so a subclass of a registered
 * type finds no handler, and records each handled file for isAlreadyHandled.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Vision.MovieDirector;

public class VisionFileHandlerUtil
{
    /// <summary>
    /// Set by every constructor call, so it refers to the most recently built instance.
    /// </summary>
    internal static VisionFileHandlerUtil lastInstance;
    public VisionFileHandlerUtil()
    {
        handlers = new Dictionary<string, IVisionFileCreateHandler>();
        fileMarkAlreadyHandled = new List<VisionFile>();

        #region 添加 文件創建的轉移時間軸的流程
        var type = typeof(ContentContainerFile);
        // Dictionary.Add throws on a duplicate key, so each file type can be registered only once.
        handlers.Add(type . FullName, new VisionFileCreateContentTimeline());
        #endregion

        #region 添加 CanvasLayer
        AddHandler<CanvasLayerBehaviour.CanvasLayerProfile>(new VisionFileCreationCanvasLayer());
        #endregion


        AddHandler<Audio_TTS_File>(new VisionFileCreateTTSAudio());
        lastInstance = this;
    }

    void AddHandler<T>( IVisionFileCreateHandler handler)
    {
        handlers.Add(typeof(T).FullName, handler);
    }

   internal IVisionFileCreateHandler GetHandler(Type type)
    {
        return GetHandler(type.FullName);
    }

    internal IVisionFileCreateHandler GetHandler(string type)
    {
        if (handlers.ContainsKey(type))
        {
            return handlers[type];
        }

        return null;
    }

    internal IVisionFileCreateHandler GetHandler<T>( )
    {
        var type = typeof(T).FullName;
        return GetHandler(type);
    }

    static IEnumerable<Type> ListChildType(Type tHandle )
    {
        return AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes())  
                .Where(p =>  tHandle.IsAssignableFrom(p)  );
    }

    Dictionary<string, IVisionFileCreateHandler> handlers;
    List<VisionFile> fileMarkAlreadyHandled;
    public void Handle(VisionFile obj)
    {
        if (obj == null)
        {
            return;
        }
        // TTS audio files return before the lookup, so the handler registered for them in the
        // constructor is not called from here.
        if (obj is Audio_TTS_File)
        {
            return;
        }

        var key = obj.GetType( ).FullName;
        if (handlers.ContainsKey(key))
        {  
            handlers[key].Handle(obj); 
            // A file is recorded only when a handler exists, after that handler returns; handling
            // the same file twice records it twice.
            fileMarkAlreadyHandled.Add(obj);
        }
    }

    /// <summary>
    /// 檢查這個類型的文件是否被處理過
    /// </summary>
    /// <param name="vf"></param>
    /// <returns></returns>
    public bool isAlreadyHandled(VisionFile vf)
    {
        return fileMarkAlreadyHandled.Contains(vf);
    }
}
