/*
 * Declares separate manager classes for VisionFile and VisionFolder that implement the same sync
 * and async manager interfaces VisionFolder implements. Here each member only calls
 * TalbevikDebug.NotImplementedException; members with a return value then return null, and the
 * FindAll overload with an out parameter also sets result to null. No member keeps state or
 * touches disk, so callers must handle null results. VisionFolder implements these interfaces with
 * bodies that act on its own child lists.
 */
using TalbevikCor.FIO;
using System;
using UnityEngine;

namespace Vision.MovieDirector
{
    /// <summary>
    /// The generic arguments bind this manager to VisionFile; no member reads its obj or match
    /// argument.
    /// </summary>
    public class FileManager : FIOM_Content<VisionFile>, fioManager<VisionFile>, fioManagerAsync<VisionFile>
    {
        public void Add(VisionFile obj)
        {
            TalbevikDebug.NotImplementedException();
        }

        /// <summary>
        /// The async variants return null rather than a finished result object, so there is nothing
        /// to poll.
        /// </summary>
        public fioAsyncResult<VisionFile> AsyncAdd(VisionFile obj)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public fioAsyncResult<VisionFile> AsyncFind(Predicate<VisionFile> match)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public fioAsyncResult<VisionFile> AsyncRemove(VisionFile obj)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public fioAsyncResult<VisionFile> AsyncUpdate(VisionFile obj)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public VisionFile Find(Predicate<VisionFile> match)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public VisionFile[] FindAll(Predicate<VisionFile> match)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        /// <summary>
        /// An out parameter must be assigned before returning, hence result is set to null
        /// alongside the null return value.
        /// </summary>
        public fioAsyncResult FindAll(Predicate<VisionFile> match, out VisionFile[] result)
        {
            TalbevikDebug.NotImplementedException();
            result = null;
            return null;
        }

        public void Remove(VisionFile obj)
        {
            TalbevikDebug.NotImplementedException();
        }

        public void Update(VisionFile obj)
        {
            TalbevikDebug.NotImplementedException();
        }
    }


    /// <summary>
    /// Counterpart of FileManager with VisionFolder as the content type; each member behaves the
    /// same way.
    /// </summary>
    public class FolderManager : FIOM_Content<VisionFolder>, fioManager<VisionFolder>, fioManagerAsync<VisionFolder>
    {
        public void Add(VisionFolder obj)
        {
            TalbevikDebug.NotImplementedException();
        }

        public fioAsyncResult<VisionFolder> AsyncAdd(VisionFolder obj)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public fioAsyncResult<VisionFolder> AsyncFind(Predicate<VisionFolder> match)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public fioAsyncResult<VisionFolder> AsyncRemove(VisionFolder obj)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public fioAsyncResult<VisionFolder> AsyncUpdate(VisionFolder obj)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public VisionFolder Find(Predicate<VisionFolder> match)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public VisionFolder[] FindAll(Predicate<VisionFolder> match)
        {
            TalbevikDebug.NotImplementedException();
            return null;
        }

        public fioAsyncResult FindAll(Predicate<VisionFolder> match, out VisionFolder[] result)
        {
            TalbevikDebug.NotImplementedException();
            result = null;
            return null;
        }

        public void Remove(VisionFolder obj)
        {
            TalbevikDebug.NotImplementedException();
        }

        public void Update(VisionFolder obj)
        {
            TalbevikDebug.NotImplementedException();
        }
    }


    


}
