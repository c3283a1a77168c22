// Stand-in for the runtime-editor asset (Battlehub.RTCommon): one undo record, with the callbacks that undo, redo,
// purge it or erase a reference from it.
using System;

namespace Battlehub.RTCommon
{
    public delegate bool UndoRedoCallback(Record record);

    public delegate void PurgeCallback(Record record);

    public delegate bool EraseReferenceCallback(Record record, object oldRef, object newRef);

    public class Record
    {
        private readonly UndoRedoCallback m_redoCallback;
        private readonly UndoRedoCallback m_undoCallback;
        private readonly PurgeCallback m_purgeCallback;
        private readonly EraseReferenceCallback m_eraseCallback;

        public object Target { get; set; }

        public object OldState { get; set; }

        public object NewState { get; set; }

        public Record(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback, EraseReferenceCallback eraseCallback)
        {
            m_redoCallback = redoCallback ?? throw new ArgumentNullException(nameof(redoCallback));
            m_undoCallback = undoCallback ?? throw new ArgumentNullException(nameof(undoCallback));
            m_purgeCallback = purgeCallback;
            m_eraseCallback = eraseCallback;
            Target = target;
            NewState = newState;
            OldState = oldState;
        }

        public bool Undo()
        {
            return m_undoCallback(this);
        }

        public bool Redo()
        {
            return m_redoCallback(this);
        }

        public void Purge()
        {
            m_purgeCallback?.Invoke(this);
        }

        public bool Erase(object oldRef, object newRef)
        {
            return m_eraseCallback != null && m_eraseCallback(this, oldRef, newRef);
        }
    }
}
