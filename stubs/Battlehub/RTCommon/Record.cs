// Stand-in for the runtime-editor asset (Battlehub.RTCommon): one undo record, made with the callbacks that undo,
// redo, purge it or erase a reference from it; nothing here applies them.
using System;

namespace Battlehub.RTCommon
{
    public delegate bool UndoRedoCallback(Record record);

    public delegate void PurgeCallback(Record record);

    public delegate bool EraseReferenceCallback(Record record, object oldRef, object newRef);

    public class Record
    {
        public Record(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback, EraseReferenceCallback eraseCallback)
        {
            if (redoCallback == null)
            {
                throw new ArgumentNullException(nameof(redoCallback));
            }
            if (undoCallback == null)
            {
                throw new ArgumentNullException(nameof(undoCallback));
            }
        }
    }
}
