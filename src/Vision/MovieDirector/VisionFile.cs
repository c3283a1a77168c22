/*
 * Models the editor's project files as an in-memory tree mapped onto disk paths. VisionFile splits
 * a name into base name and extension and builds its path from its parent folder, attaching itself
 * to the cache root when it has none; VisionFileJsonSerialized stores a file as UTF-8 JSON of the
 * object. VisionFolder holds child folders and files, answers lookups over them, saves subtrees
 * either directly or by queueing dirty files, and deletes from disk on some removals. Its async
 * methods finish their work before returning and hand back results already marked complete.
 */
using System;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using UnityEngine;
using System.Collections.Generic;

using TalbevikCor.FIO;
using LitJson;
using System.Xml.XPath;

namespace Vision.MovieDirector
{
    /// <summary>
    /// File type whose disk form is the UTF-8 JSON of the object itself via VisionHelper.ToJson; a
    /// subclass only has to rebuild its state from text in onReadFromJson.
    /// </summary>
    public abstract class VisionFileJsonSerialized : VisionFile
    {
        protected abstract void onReadFromJson(string json);
        /// <summary>
        /// Writes the JSON bytes at the stream's current position without a byte order mark, and
        /// neither rewinds nor closes the stream.
        /// </summary>
        protected virtual void CopyObjectTo(object obj,Stream s)
        {
            string json = VisionHelper.ToJson(obj);
            byte[] bts = Encoding.UTF8.GetBytes(json);
            s.Write(bts, 0, bts.Length);
        }


        public override void CopyThisTo(Stream s) {
            CopyObjectTo(this,s);
        }
       

        /// <summary>
        /// Reads the whole stream from the start whatever its current position: it rewinds to 0 and
        /// buffers s.Length bytes, so the stream must be seekable and report its length.
        /// </summary>
        public override void ReadFrom(Stream s)
        {
            var len = (int)s.Length;
            s.Position = 0;
            var bts = new byte[len];
            s.Read(bts, 0, len);
            var json = Encoding.UTF8.GetString(bts);

            onReadFromJson(json);
        }

        /// <summary>
        /// Writes to Path, which throws on a blank Name and assigns the cache root as parent if
        /// none is set.
        /// </summary>
        public override void Flush(WorkCache.SaveWorkCacheAsync saveWorkCacheAsync = null)
        {
            string json = VisionHelper.ToJson(this);
            File.WriteAllText(Path, json);
        }
    }

    public abstract class VisionFile : FIO_File, fioContent
    {
        /// <summary>
        /// Placeholder name kept until Name receives a non-empty value, since the setter ignores
        /// empty input.
        /// </summary>
        private string pureName = "__empty_cache_def_" + UidGenerator.GetShortId();
        [XmlIgnore]
        [IgnoreAttribute]
        public VisionFolder parent { get; set; }
        /// <summary>
        /// Full path is parent.Path combined with fileName. Reading it sets parent to the cache
        /// root when unset, but does not add the file to the root's file list.
        /// </summary>
        [XmlIgnore]
        [IgnoreAttribute]
        public string Path
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Name)) { throw new Exception("FileName Can not be null."); }
                if (parent == null)
                    parent = Vision.MovieDirector.Editor.cache.Root;
                return System.IO.Path.Combine(parent.Path, fileName);
            }
        }

        /// <summary>
        /// Appends Extension unless Name already ends with it; e.g. Name "scene" with ".json" gives
        /// "scene.json".
        /// </summary>
        private string fileName
        {
            get
            {
                if (!string.IsNullOrEmpty(Extension) && !Name.EndsWith(Extension))
                {
                    return Name + Extension;
                }
                return Name;
            }
        }

        /// <summary>
        /// Unlike fileName this always appends Name + Extension. Example: file "a" with ".json" in
        /// folder "clips" under the root gives "clips/a.json", since the root's RelativePath is
        /// empty.
        /// </summary>
        [IgnoreAttribute]
        [XmlIgnore]
        public string RelativePath
        {
            get
            {
                if (parent == null)
                    parent = Vision.MovieDirector.Editor.cache.Root;
                return System.IO.Path.Combine(parent.RelativePath, Name + Extension);
            }
        }

        /// <summary>
        /// The setter splits at the last dot: "intro.v2.json" gives Name "intro.v2" and Extension
        /// ".json". A value without a dot keeps the current Extension, and a value such as ".json"
        /// leaves the name empty, so Path then throws.
        /// </summary>
        [XmlIgnore]
        [IgnoreAttribute]
        public string Name
        {
            get
            {
                return pureName;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                if (value.Contains(".")) {
                    pureName = value.Substring(0, value.LastIndexOf("."));
                    Extension = value.Substring(value.LastIndexOf("."));
                    return;
                }
                pureName = value;
            }
        }

        /// <summary>
        /// Includes the leading dot; ".tmp" stays until a name containing a dot is assigned.
        /// </summary>
        [XmlIgnore]
        [IgnoreAttribute]
        public string Extension  { get; set; } = ".tmp";

        /// <summary>
        /// SaveRecursizeAsync queues only files for which this is true.
        /// </summary>
        [XmlIgnore]
        [IgnoreAttribute]
        public abstract bool MarkAsDirty { get; }

        /// <summary>
        /// Opens the file read-only and disposes the stream once ReadFrom returns.
        /// </summary>
        public virtual void ReadFile(string filename)
        {
            using (var fs = File.OpenRead(filename))
            {
                ReadFrom(fs);
            }
        }

        public abstract void CopyThisTo(Stream s);
        public abstract List<string> ListDependence();
        public abstract void ReadFrom(Stream s);
        /// <summary>
        /// The base version only logs a warning; SaveRecursize and Update call Flush on files
        /// whatever their type.
        /// </summary>
        public virtual void Flush(WorkCache.SaveWorkCacheAsync saveWorkCacheAsync = null) {
            TalbevikDebug.LogWarning(Name + " 没有实现写入方法");
        }
    }

    /// <summary>
    /// In-memory directory node that owns lists of child folders and files and serves as the
    /// manager for both kinds of content.
    /// </summary>
    public class VisionFolder : FIO_Directory, fioContent, FIOM_Content<VisionFolder>, fioManager<VisionFolder>, fioManagerAsync<VisionFolder>, FIOM_Content<VisionFile>, fioManager<VisionFile>, fioManagerAsync<VisionFile>
    {
        /// <summary>
        /// The root has no parent, so its Name, which CreateRoot sets to the full root path, stands
        /// in as the parent path.
        /// </summary>
        public string ParentPath
        {
            get
            {

                if (parent == null)
                {
                    return Name;
                }
                return parent.Path;

            }
        }

        /// <summary>
        /// Empty for the root, so each child's relative path is just its chain of names below the
        /// root.
        /// </summary>
        public string RelativePath
        {
            get
            {
                if (parent == null)
                {
                    return "";
                }
                return System.IO.Path.Combine(parent.RelativePath, Name);
            }
        }

        /// <summary>
        /// For a root made with "/data/work", Path.Combine("/data/work", "/data/work") returns the
        /// second argument because it is rooted; a child "clips" then gets "/data/work/clips".
        /// </summary>
        public string Path
        {
            get
            {
                return System.IO.Path.Combine(ParentPath, Name);
            }
        }

    

		/// <summary>
		/// Set only through the object initializers in CreateOrFind and CreateRoot.
		/// </summary>
		public string Name { get;private set; }

		/// <summary>
		/// With topOnly false, all direct children come first, then each child's descendants in
		/// pre-order; e.g. root with A (holding A1) and B returns [A, B, A1].
		/// </summary>
		public FIO_Directory[] GetDirectories(bool topOnly)
        {
            if (topOnly)
            {
                return m_Folders.ToArray();
                //此处避免 topOnly增加if判断 影响速度，采用2次写入的方式
            }
            else {
                if (m_Folders == null)
                    return new FIO_Directory[0];
                List<VisionFolder> folder = new List<VisionFolder>();
                
                folder.AddRange(m_Folders);
                Action<VisionFolder> collectFolders = null;
                collectFolders = new Action<VisionFolder>((f)=> {
                    if (f.m_Folders != null) {
                        for (int i = 0; i < f.m_Folders.Count; i++)
                        {
                            var subFolder = f.m_Folders[i];
                            folder.Add(subFolder);
                            collectFolders.Invoke(subFolder);
                        }                    
                    }
                });
                foreach (var _folder in m_Folders) {
                    collectFolders.Invoke(_folder);
                }

                return folder.ToArray();
            }
        }



        /// <summary>
        /// Writes nothing itself: walks subfolders depth-first before this folder's own files and
        /// enqueues only files with MarkAsDirty set, reusing the one queue passed down; a null
        /// queue starts a new one.
        /// </summary>
        public Queue<VisionFile> SaveRecursizeAsync(Queue<VisionFile> queue) {
            if (queue == null)
                queue = new Queue<VisionFile>();
            if (m_Folders != null) {
                foreach (var folder in m_Folders) {
                    folder.SaveRecursizeAsync(queue);
                }
            }
            if (m_Files != null) {
                foreach (var file in m_Files) {
                    if (file.MarkAsDirty) {
                        queue.Enqueue(file);
                    }
                }
            }
            return queue;
        }

        /// <summary>
        /// Clears the in-memory lists only; nothing is deleted from disk.
        /// </summary>
        public void ClearFolder() {
            m_Folders.Clear();
            m_Files.Clear();
        }

        /// <summary>
        /// Saves every subfolder before this folder's files and flushes each file whether dirty or
        /// not. For JSON files the directory must already exist (see createFolderIfNotExist), since
        /// File.WriteAllText does not create it; such failures are caught per item and logged, so
        /// the rest still save.
        /// </summary>
        public void SaveRecursize()
        {
            if (m_Folders != null)
            {
                foreach (var folder in m_Folders)
                {
                    try
                    {
                        folder.SaveRecursize();
                        debug_save_log(folder.Name + "-dir");
                    }
                    catch (Exception e)
                    {
                        debug_save_log_error(folder?.Name, e?.Message);
                    }
                }
            }
            if (m_Files != null)
            {
                foreach (var file in m_Files)
                {
                    try
                    {
                        file.Flush();
                        debug_save_log(file?.Name);
                    }
                    catch (Exception e)
                    {
                        debug_save_log_error(file?.Name, e?.Message);
                    }
                }
            }
        }


        private void debug_save_log_error(string itemName, string error)
        {
            TalbevikDebug.LogError("Save Error :" + itemName + " , err=" + error);
        }

        private void debug_save_log(string objName)
        {
        }

        /// <summary>
        /// With topOnly false, this folder's files come first, then each subfolder in pre-order
        /// contributes its own files before those of its subfolders.
        /// </summary>
        public FIO_File[] GetFiles(bool topOnly)
        {
            if (topOnly)
            {
                return m_Files.ToArray();
                //此处避免 topOnly增加if判断 影响速度，采用2次写入的方式
            }
            else {
                List<VisionFile> files = new List<VisionFile>();
                files.AddRange(m_Files);

                if (m_Folders != null && m_Folders.Count > 0)
                {
                    Action<VisionFolder> collectFolders =null;
                    collectFolders = new Action<VisionFolder>((folder) =>
                    {

                        files.AddRange(folder.m_Files);
                        if (folder.m_Folders != null)
                        {
                            for (int i = 0; i < folder.m_Folders.Count; i++)
                            {
                                collectFolders.Invoke(folder.m_Folders[i]);
                            }
                        }
                    });
                    for (int i = 0; i < m_Folders.Count; i++)
                    {
                        collectFolders.Invoke(m_Folders[i]);
                    }
                }
                return files.ToArray();
            }
                
            
        }

        VisionFolder parent;
        /// <summary>
        /// Child lists are created by the only constructor, so they start empty rather than null.
        /// </summary>
        List<VisionFolder> m_Folders;
        List<VisionFile> m_Files;
        private VisionFolder(VisionFolder parent=null) {
            m_Files = new List<VisionFile>();
            m_Folders = new List<VisionFolder>();
        }

        /// <summary>
        /// Matches an existing direct child by exact Name and returns it; otherwise creates one and
        /// attaches it through Add. Nothing on disk is touched, and an empty name or null parent
        /// logs an error and returns null.
        /// </summary>
        internal static VisionFolder CreateOrFind(VisionFolder parent, string folderName)
        {
            if (string.IsNullOrEmpty(folderName))
            {
                TalbevikDebug.LogError("Cannot create an folder with empty name");
                return null;
            }
            if (parent == null)
            {
                TalbevikDebug.LogError("Cannot create an folder with null parent");
                return null;
            }

            var folder = parent.m_Folders.Find((f) =>
             {
                 return string.Equals(f.Name, folderName);
             });

            if (folder == null)
            {
                folder = new VisionFolder()
                {
                    Name = folderName,
                    parent = parent,
                };
                parent.Add(folder);
            }
            return folder;
        }

        /// <summary>
        /// The root's Name holds the full root path and it has no parent; see ParentPath.
        /// </summary>
        internal static VisionFolder CreateRoot(string path) {
            return new VisionFolder() { Name =path };

        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing intermediate directories, so a whole
        /// chain appears at once.
        /// </summary>
        internal void createFolderIfNotExist()
        {
            var folderPath = Path;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }

        /// <summary>
        /// Sets the parent even when the file is already listed; the Contains check keeps
        /// duplicates out, and a previous folder's list is not changed.
        /// </summary>
        public void Add(VisionFile obj)
        {
            obj.parent = this;
            if (!m_Files.Contains(obj))
                m_Files.Add(obj);
        }

        public void Add(VisionFolder obj)
        {
            obj.parent = this;
            if (!m_Folders.Contains(obj))
                m_Folders.Add(obj);
        }

        public bool Contains(VisionFile file) {
            return m_Files.Contains(file);
        }

        public bool Contains(VisionFolder folder) {
            return m_Folders.Contains(folder);
            
        }

        public VisionFile Find(Predicate<VisionFile> match)
        {
            return m_Files.Find(match);
        }

        public VisionFolder Find(Predicate<VisionFolder> match)
        {
            return m_Folders.Find(match);
        }

        public VisionFile[] FindAll(Predicate<VisionFile> match)
        {
            return m_Files.FindAll(match).ToArray();
        }

        public VisionFolder[] FindAll(Predicate<VisionFolder> match)
        {
            return m_Folders.FindAll(match).ToArray();
        }

        /// <summary>
        /// Removes the file from the list and deletes it from disk at its current Path; a file not
        /// in this folder only logs a warning.
        /// </summary>
        public void Remove(VisionFile obj)
        {
            if (m_Files.Contains(obj)) {
                TalbevikDebug.LogEditor("Remove File " + obj?.Name);
                m_Files.Remove(obj);
                File.Delete(obj.Path);
            }
            else
                TalbevikDebug.LogWarning("Contains NO '"+ obj?.Name + "' ,Can not delete it");
        }

        /// <summary>
        /// Removes the folder from the list only; its directory on disk stays, unlike with
        /// AsyncRemove.
        /// </summary>
        public void Remove(VisionFolder obj)
        {
            TalbevikDebug.LogEditor("Remove Folder " + obj?.Name);

            m_Folders.Remove(obj);
        }

        /// <summary>
        /// Saves synchronously on the calling thread.
        /// </summary>
        public void Update(VisionFile obj)
        {
            obj.Flush();
        }

        public void Update(VisionFolder obj)
        {
            obj.SaveRecursize();
        }

        //会耗时
        public fioAsyncResult FindAll(Predicate<VisionFile> match, out VisionFile[] result)
        {
            List<VisionFile> files = new List<VisionFile>();
            var allfiles = GetFiles(false);
            for (int i = 0; i < allfiles.Length; i++) {
                files.Add(allfiles[i] as VisionFile);
            }
            result = files.FindAll(match).ToArray();
            return new asyncFIORes();
        }

        public fioAsyncResult FindAll(Predicate<VisionFolder> match, out VisionFolder[] result)
        {
            TalbevikDebug.NotImplementedException();
            result = null;
            return null;
        }



        /// <summary>
        /// Adds synchronously; the returned result is already finished.
        /// </summary>
        public fioAsyncResult<VisionFile> AsyncAdd(VisionFile obj)
        {
            Add(obj);
            return new asyncFIOResFile();
        }

        public fioAsyncResult<VisionFolder> AsyncAdd(VisionFolder obj)
        {
            Add(obj);
            return new asyncFIOResFolder();
        }

        public fioAsyncResult<VisionFile> AsyncFind(Predicate<VisionFile> match)
        {
            return new asyncFIOResFile(() =>
            {
            return Find(match);
            });
        }

        public fioAsyncResult<VisionFolder> AsyncFind(Predicate<VisionFolder> match)
        {
            return new asyncFIOResFolder(() =>
            {
             return Find(match);
            });
        }

        /// <summary>
        /// Unlike Remove, this has no Contains check: the file is deleted from disk even when this
        /// folder did not list it.
        /// </summary>
        public fioAsyncResult<VisionFile> AsyncRemove(VisionFile obj)
        {
            asyncFIOResFile asyncFIO = new asyncFIOResFile();

            m_Files.Remove(obj);
            asyncFIO.Delete(obj);
            
            return asyncFIO;
        }

        /// <summary>
        /// Deletes the folder's whole directory tree from disk; Directory.Delete throws when the
        /// directory does not exist.
        /// </summary>
        public fioAsyncResult<VisionFolder> AsyncRemove(VisionFolder obj)
        {
            asyncFIOResFolder asyncFIO = new asyncFIOResFolder();

            m_Folders.Remove(obj);
            asyncFIO.Delete(obj);

            return asyncFIO;
        }

        /// <summary>
        /// Saves synchronously before returning the finished result.
        /// </summary>
        public fioAsyncResult<VisionFile> AsyncUpdate(VisionFile obj)
        {
            asyncFIOResFile asyncFIO = new asyncFIOResFile();
            asyncFIO.Save(obj);
            return asyncFIO;
        }

        public fioAsyncResult<VisionFolder> AsyncUpdate(VisionFolder obj)
        {
            asyncFIOResFolder asyncFIO = new asyncFIOResFolder();
            asyncFIO.Save(obj);
            return asyncFIO;
        }

        

        /// <summary>
        /// Result created already complete: Progress 1, finished, message "done" and no error,
        /// which every derived result inherits through this constructor.
        /// </summary>
        private class asyncFIORes : fioAsyncResult
        {
            public float Progress { get; set; }
            public string message { get; set; }
            public int message_type { get; set; }
            public bool finished { get; set; }
            public bool hasError { get; set; }

            public asyncFIORes()
            {
                Progress = 1;
                message = "done";
                message_type = 0;
                finished = true;
                hasError = false;
            }
        }

        private class asyncFIOResFolder : asyncFIORes, fioAsyncResult<VisionFolder>
        {
            System.Func<VisionFolder> p;

            public VisionFolder obj { get; set; }

            public asyncFIOResFolder(System.Func<VisionFolder> p)
            {
                this.p = p;
            }

            public asyncFIOResFolder()
            {
            }

            internal void Save(VisionFolder obj)
            {
                obj.SaveRecursize();
            }

            /// <summary>
            /// Passing true removes every file and subdirectory under the path.
            /// </summary>
            internal void Delete(VisionFolder obj)
            {
                Directory.Delete(obj.Path,true);
            }
        }

        private class asyncFIOResFile : asyncFIORes, fioAsyncResult<VisionFile>
        {
           

            public VisionFile obj { get; set; }

            public asyncFIOResFile(Func<VisionFile> p)
            {
               
            }

            public asyncFIOResFile()
            {
            }

            internal void Save(VisionFile obj)
            {
               obj.Flush();
            }

            internal void Delete(VisionFile obj)
            {
                System.IO.File.Delete(obj.Path);
            }
        }

     
    }

}
