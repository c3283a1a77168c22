using System;

namespace TalbevikCor.Unity
{
    /// <summary>
    /// 撤销历史里的一条记录: 目标对象, 以及撤销/重做/丢弃时的回调.
    /// </summary>
    public class Record
    {
        readonly UndoRedoCallback m_Redo;
        readonly UndoRedoCallback m_Undo;
        readonly PurgeCallback m_Purge;

        public Record(object target, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback)
        {
            if (redoCallback == null)
            {
                throw new ArgumentNullException("redoCallback");
            }
            if (undoCallback == null)
            {
                throw new ArgumentNullException("undoCallback");
            }
            Target = target;
            m_Redo = redoCallback;
            m_Undo = undoCallback;
            m_Purge = purgeCallback;
        }

        public object Target { get; set; }

        public bool Undo()
        {
            return m_Undo(this);
        }

        public bool Redo()
        {
            return m_Redo(this);
        }

        public void Purge()
        {
            if (m_Purge != null)
            {
                m_Purge(this);
            }
        }
    }
}
