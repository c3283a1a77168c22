// Stand-in for the runtime-editor asset (Battlehub.RTCommon): the undo history. The records made between
// BeginRecord and EndRecord form one group that Undo and Redo take back or apply again as a whole; a new group
// drops the groups that were undone (purging their records).
using System.Collections.Generic;

namespace Battlehub.RTCommon
{
    public delegate void RuntimeUndoEventHandler();

    public interface IRuntimeUndo
    {
        event RuntimeUndoEventHandler BeforeUndo;
        event RuntimeUndoEventHandler UndoCompleted;
        event RuntimeUndoEventHandler BeforeRedo;
        event RuntimeUndoEventHandler RedoCompleted;
        event RuntimeUndoEventHandler StateChanged;

        bool CanUndo { get; }

        bool CanRedo { get; }

        void BeginRecord();

        void EndRecord();

        Record CreateRecord(UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null);

        Record CreateRecord(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null);

        void Undo();

        void Redo();

        void Purge();
    }

    public class RuntimeUndo : IRuntimeUndo
    {
        private readonly List<Record[]> m_groups = new List<Record[]>();
        private int m_position;
        private List<Record> m_group;
        private int m_depth;

        public event RuntimeUndoEventHandler BeforeUndo;
        public event RuntimeUndoEventHandler UndoCompleted;
        public event RuntimeUndoEventHandler BeforeRedo;
        public event RuntimeUndoEventHandler RedoCompleted;
        public event RuntimeUndoEventHandler StateChanged;

        public bool CanUndo => m_position > 0;

        public bool CanRedo => m_position < m_groups.Count;

        public void BeginRecord()
        {
            if (m_depth++ == 0)
            {
                m_group = new List<Record>();
            }
        }

        public void EndRecord()
        {
            if (m_depth == 0 || --m_depth > 0)
            {
                return;
            }
            List<Record> group = m_group;
            m_group = null;
            if (group.Count > 0)
            {
                Push(group.ToArray());
            }
        }

        public Record CreateRecord(UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null)
        {
            return CreateRecord(null, null, null, redoCallback, undoCallback, purgeCallback, eraseCallback);
        }

        public Record CreateRecord(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null)
        {
            Record record = new Record(target, newState, oldState, redoCallback, undoCallback, purgeCallback, eraseCallback);
            if (m_group != null)
            {
                m_group.Add(record);
            }
            else
            {
                Push(new[] { record });
            }
            return record;
        }

        public void Undo()
        {
            if (!CanUndo)
            {
                return;
            }
            BeforeUndo?.Invoke();
            Record[] group = m_groups[--m_position];
            for (int i = group.Length - 1; i >= 0; i--)
            {
                group[i].Undo();
            }
            UndoCompleted?.Invoke();
            StateChanged?.Invoke();
        }

        public void Redo()
        {
            if (!CanRedo)
            {
                return;
            }
            BeforeRedo?.Invoke();
            foreach (Record record in m_groups[m_position++])
            {
                record.Redo();
            }
            RedoCompleted?.Invoke();
            StateChanged?.Invoke();
        }

        /// <summary>Forgets the whole history, purging every record.</summary>
        public void Purge()
        {
            foreach (Record[] group in m_groups)
            {
                foreach (Record record in group)
                {
                    record.Purge();
                }
            }
            m_groups.Clear();
            m_position = 0;
            StateChanged?.Invoke();
        }

        private void Push(Record[] group)
        {
            for (int i = m_position; i < m_groups.Count; i++)
            {
                foreach (Record record in m_groups[i])
                {
                    record.Purge();
                }
            }
            m_groups.RemoveRange(m_position, m_groups.Count - m_position);
            m_groups.Add(group);
            m_position = m_groups.Count;
            StateChanged?.Invoke();
        }
    }
}
