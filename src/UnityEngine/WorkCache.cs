/*
 * Mirrors a work directory on disk as a tree of VisionFolder and VisionFile objects under Root.
 * Create prepares the directory, optionally wiping it, and the constructor registers one handler
 * factory for files directly in the root and one for files in subfolders. LoadFilesFromDirectory
 * clears the tree and rebuilds it through those factories, placing each file in folders that match
 * its relative path and telling the editor about it. GetFirst, GetOrCreate and RemoveFirst find
 * files by type or name, and Save or SaveAsync write the tree back; SaveAsync flushes the files on
 * a worker thread while callers poll its result.
 */
namespace UnityEngine
{
    using TalbevikCor;
    using TalbevikCor.FIO;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Vision.MovieDirector;
    public class WorkCache : Ifio
    {
        /// <summary>
        /// ProcessRootFolderFiles skips root files with these names. It lower-cases each file name
        /// before comparing, so entries must be lower case.
        /// </summary>
        public static List<string> IgnoreFileHandlerFiles = new List<string>()
        {
            "srt.setting",
        };

        /// <summary>
        /// The constructor registers the two factories under these keys, and the loaders look them
        /// up by the same keys, so both places must use the same strings.
        /// </summary>
        const string onCreate = "on_Create";
        const string onSubFolder = "on_SubFolderMet";
        /// <summary>
        /// The result of SaveAsync. A background task takes files off the queue one by one, flushes
        /// each, counts it and sets finished when done; callers poll finished and then read
        /// hasError and message.
        /// </summary>
        public class SaveWorkCacheAsync : fioAsyncResult
        {
            public float Progress
            {
                get
                {
                    // Returns 0 when there is no queue or the queue is empty; otherwise divides
                    // handled by the number of jobs still in the queue.
                    if (m_Jobs != null && m_Jobs.Count > 0)
                    {
                        return ((float)handled)/m_Jobs.Count;
                    }
                    return 0;
                }
            }
            public string message
            {
                get;set;
            }
            public int message_type
            {
                get;set;
            }
            public bool finished
            {
                get;set;
            }
            public bool hasError
            {
                get;set;
            }
            Queue<VisionFile> m_Jobs;
            int handled;

            public SaveWorkCacheAsync(Queue<VisionFile> jobs)
            {
                this.m_Jobs = jobs;
                this.handled = 0;
            }

            /// <summary>
            /// Queues the work on a thread-pool task and returns at once. An exception from any
            /// Flush stops the loop and leaves the remaining jobs queued; it sets hasError,
            /// message_type -1 and the exception text. Success sets message "success" and
            /// message_type 0, and finished is set on both paths.
            /// </summary>
            void start()
            {
                Task.Run(
                    () =>
                    {
                        handled = 0;
                        try
                        {
                            if (m_Jobs != null)
                            {
                                while (m_Jobs.Count > 0)
                                {
                                    var val = m_Jobs.Dequeue();
                                    val.Flush(this);
                                    handled++;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            this.message_type = -1;
                            this.hasError = true;
                            this.message = e.ToString();
                            this.finished = true;
                            return;
                        }
                        this.message = "success";
                        this.message_type = 0;
                        this.hasError = false;
                        this.finished = true;
                    }
                    );
            }

            /// <summary>
            /// A static entry point that lets SaveAsync start the private start method.
            /// </summary>
            public static void Start(SaveWorkCacheAsync obj)
            {
                obj.start();
            }
        }
        public VisionFolder Root { get; private set; }

        /// <summary>
        /// Errors are shown in a top-most message box instead of being thrown, so callers get no
        /// exception.
        /// </summary>
        public void Save()
        {
            try
            {
                ClearFolders();
                Root.SaveRecursize();
            }
            catch (Exception e)
            {
                TalbevikCor.Win32.MessageBox
                    .ShowTopMost("Error Saveing Files:" + e.Message);
            }
        }

        private void ClearFolders()
        {
            var dirs = new List<string>(Directory.GetFiles(Root.Path, "*", SearchOption.AllDirectories));
            dirs.Sort();
            var ls = Root.GetFiles(false);
            List<string> paths = new List<string>();
            foreach (var item in ls)
            {
                paths.Add(item.Path);
            }
            paths.Sort();
        }

        /// <summary>
        /// Removes the file only when Root reports it as contained, so deleting an unknown file
        /// does nothing.
        /// </summary>
        internal void Delete(VisionFile file)
        {
            if (Root.Contains(file))
            {
                Root.Remove(file);
            }
        }
        
        /// <summary>
        /// Skips a file Root already contains, so adding the same file twice leaves one entry.
        /// </summary>
        internal void Add(VisionFile file)
        {
            if (Root.Contains(file) == false)
            {
                Root.Add(file);
            }
        }

        /// <summary>
        /// Root.SaveRecursizeAsync receives an empty queue, and the queue it returns becomes the
        /// job list; the result object is already running when the caller gets it.
        /// </summary>
        public fioAsyncResult SaveAsync()
        {
            SaveWorkCacheAsync obj = new SaveWorkCacheAsync(Root.SaveRecursizeAsync(new Queue<VisionFile>()));
            
            SaveWorkCacheAsync.Start(obj);

            return obj;
        }

        /// <summary>
        /// Private: instances come from Create, which prepares the directory first.
        /// </summary>
        private WorkCache(string dir)
        {
            this.Root = VisionFolder.CreateRoot(dir);
            this.FileHandlerUtil = new FileHandleFactoryUtil();
            FileHandlerUtil.RegisterFactory(onCreate, new FileHandleFactoryDefault());
            FileHandlerUtil.RegisterFactory(onSubFolder, new FileHandleFactorySubFolders());
        }

        /// <summary>
        /// Returns the first file in Root.Find order that is a T or a subclass of T, or null if
        /// there is none.
        /// </summary>
        public T GetFirst<T>() where T : VisionFile, new()
        {
            Predicate<VisionFile> p = ff => ff is T;
            var f = Root.Find(p);
            if (f != null)
            {
                return f as T;
            }
            return null;
        }

        /// <summary>
        /// Removes only the first match and returns false when no T is found.
        /// </summary>
        public bool RemoveFirst<T>() where T : VisionFile, new()
        {
            Predicate<VisionFile> p = ff => ff is T;
            var f = Root.Find(p);
            if (f!=null)
            {
                Root.Remove(f);
                return true;
            }
            return false;
        }

        /// <summary>
        /// When no T exists, a new one is attached to Root before its Path is read. A file already
        /// at that path is read in; otherwise Flush(null) runs. The new object is then added to
        /// Root.
        /// </summary>
        public T GetOrCreate<T>() where T : VisionFile, new()
        {
            Predicate<VisionFile> p = ff => ff is T;
            var f = Root.Find(p);
            if (f != null)
            {
                return f as T;
            }
            else
            {
                T tt = new T();
                tt.parent = Root;
                string fn = tt.Path;
                if (File.Exists(fn))
                {
                    tt.ReadFile(fn);
                }
                else
                {
                    tt.Flush(null);
                }
                Root.Add(tt);
                return tt;
            }
        }

        public T GetOrCreate<T>(string filename) where T : VisionFile, new()
        {
            // Matches a file of type T whose Name equals filename or filename without its
            // extension. "intro.txt" matches both "intro.txt" and "intro".
            Predicate<VisionFile> p = ff =>
            {
                if (ff is T && !string.IsNullOrEmpty(ff.Name))
                {
                    string fn = Path.GetFileNameWithoutExtension(filename);
                    return ff.Name.Equals(filename) || ff.Name.Equals(fn);
                }
                return false;
            };
            var f = Root.Find(p);
            if (f != null)
            {
                return f as T;
            }
            else
            {
                // Unlike the parameterless overload, a new file is always read through ReadFile
                // with filename exactly as given, with no existence check, and its Name is set to
                // filename.
                T tt = new T();
                tt.parent = Root;
                tt.Name = filename;
                tt.ReadFile(filename);
                Root.Add(tt);
                return tt;
            }
        }

        /// <summary>
        /// Shows a message and returns null when path is an existing file. With cleanPath true, an
        /// existing directory and all its contents are deleted and then recreated empty; with
        /// false, an existing directory keeps its contents.
        /// </summary>
        public static WorkCache Create(string path, bool cleanPath = true)
        {
            if (File.Exists(path))
            {
                TalbevikCor.Win32.MessageBox.ShowTopMost("该路劲是个文件, 不能创建工作区");
                return null;
            }
            if (cleanPath && Directory.Exists(path))
            {
                Directory.Delete(path, true);
                Thread.Sleep(20);
            }
            Directory.CreateDirectory(path);
            return new WorkCache(path);
        }

        public FileHandleFactoryUtil FileHandlerUtil
        {
            get;
        }

        /// <summary>
        /// Calls Root.ClearFolder first, then loads root-level files, then files in subfolders.
        /// </summary>
        internal void LoadFilesFromDirectory()
        {
            Root.ClearFolder();
            ProcessRootFolderFiles();

            ProcessSubfolders();
        }

        private void ProcessSubfolders()
        {
            string path = Root.Path;

            IFileHandleFactory subfolderFactory = FileHandlerUtil.GetFactory(onSubFolder);

            DirectoryInfo rootInfo = new DirectoryInfo(path);
            // The +1 skips the separator after the root path, so Substring yields a path relative
            // to the root; for root C:\w and file C:\w\a\b.png the relative name is a\b.png.
            int rootPathLength = rootInfo.FullName.Length + 1;
            foreach (DirectoryInfo subFolder in rootInfo.GetDirectories())
            {
                // Collects files at every depth of this top-level subfolder, so each nested file
                // is handled once, through its top-level folder.
                FileInfo[] subfiles = subFolder.GetFiles("*", SearchOption.AllDirectories);

                string relativeSubfolder = subFolder.FullName.Substring(rootPathLength);

                foreach (FileInfo subfile in subfiles)
                {
                    string relativeFileName = subfile.Name;

                    string relativeFileName2 = subfile.FullName.Substring(rootPathLength);

                    // The handler is chosen from the top-level folder name and the bare file name,
                    // not the full relative path; for a\b\c.png it receives "a" and "c.png".
                    var handler = subfolderFactory.GetHandler(relativeSubfolder, relativeFileName);
                    if (handler != null)
                    {
                        VisionFile vf = handler.Generate(subfile.FullName);
                        if (vf != null)
                        {
                            // Set to the bare file name, without any folder part.
                            vf.Name = subfile.Name;
                        }

                        // Runs even when Generate returns null; onVisionFileWasCreated then does
                        // nothing.
                        onVisionFileWasCreated(relativeFileName2, vf);
                    }
                }
            }
        }

        /// <summary>
        /// Puts vf in the folder that matches relativeName, creating folders as needed and adding
        /// vf only once. The editor is notified even when vf was already in that folder.
        /// </summary>
        private void onVisionFileWasCreated(string relativeName, VisionFile vf)
        {
            if (vf != null)
            {
                var folder = AnalyzeFolder(relativeName);
                if (folder.Contains(vf) == false)
                {
                    folder.Add(vf);
                }

                VAEditor.Editor?.OnCreateVisionFile(vf);
            }
        }

        private VisionFolder AnalyzeFolder(string path)
        {
            // Splits on backslash only, so relativeName must use that separator. The last segment
            // is the file name and is not made a folder: for a\b\c.png the walk goes Root, then a,
            // then b.
            string[] folders = path.Split('\\');
            int length = folders.Length - 1;
            VisionFolder now = Root;
            for (int i = 0; i < length; i++)
            {
                var folderName = folders[i];
                // folderName is declared inside the loop, so each predicate captures its own
                // value.
                Predicate<VisionFolder> p = f => string.Equals(f.Name, folderName);
                var otar = now.Find(p);
                if (otar == null)
                {
                    otar = VisionFolder.CreateOrFind(now, folderName);
                }
                now = otar;
            }
            return now;
        }

        private void ProcessRootFolderFiles()
        {
            string path = Root.Path;

            IFileHandleFactory rootFactory = FileHandlerUtil.GetFactory(onCreate);

            //根目录下的.vproj等文件按照判断规则加载
            DirectoryInfo rootInfo = new DirectoryInfo(path);

            FileInfo[] rootFiles = rootInfo.GetFiles();

            int rootPathLength = rootInfo.FullName.Length + 1;
            foreach (FileInfo file in rootFiles)
            {
                // .vproj files in the root are never passed to a handler here.
                if (file.Name.EndsWith(".vproj") == false)
                {
                    // The name is lower-cased first, so srt.setting is skipped in any letter case.
                    if (IgnoreFileHandlerFiles.Contains(Path.GetFileName(file.FullName).ToLower()))
                    {
                        continue;
                    }
                    // A root file is matched on its full path alone, while subfolder files pass a
                    // folder name and a file name.
                    var handler = rootFactory.GetHandler(file.FullName);
                    if (handler != null)
                    {

                        var vf = handler.Generate(file.FullName);
                        // When a handler matches but returns no file, a warning is logged and the
                        // file is left out of the tree.
                        if (vf == null)
                        {
                            TalbevikDebug.LogEditor("Cannot load " + file.Name + " , " + handler.GetType().FullName, TalbevikDebugLogType.Warming_1);
                        }
                        else
                        {
                            // Root files are added straight to Root, and unlike subfolder files
                            // their Name is not set here.
                            if (Root.Contains(vf) == false)
                            {
                                Root.Add(vf);
                            }

                            VAEditor.Editor?.OnCreateVisionFile(vf);
                        }
                    }
                }
            }
        }
    }
}
