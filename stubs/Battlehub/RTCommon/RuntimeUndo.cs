// Stand-in for the runtime-editor asset (Battlehub.RTCommon): the undo history. The records made between
// BeginRecord and EndRecord form one group; CanUndo tells whether any group or single record was made.
using System.Collections.Generic;

namespace Battlehub.RTCommon
{
    public interface IRuntimeUndo
    {
        bool CanUndo { get; }

        void BeginRecord();

        void EndRecord();

        Record CreateRecord(UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null);

        Record CreateRecord(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null);
    }

    public class RuntimeUndo : IRuntimeUndo
    {
        private readonly List<Record[]> m_groups = new List<Record[]>();
        private List<Record> m_group;
        private int m_depth;

        /// <summary>
        /// CanUndo never turns false again, since this stub has no Undo, Redo or other member that
        /// takes a group off, unlike the editor's own history.
        /// </summary>
        public bool CanUndo => m_groups.Count > 0;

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
                m_groups.Add(group.ToArray());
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
                m_groups.Add(new[] { record });
            }
            return record;
        }
    }
}
