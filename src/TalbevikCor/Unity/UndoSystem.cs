using System.Collections.Generic;
using UnityEngine;

namespace TalbevikCor.Unity
{
    /// <summary>
    /// 撤销/重做历史. 新的一组记录进入历史时, 可重做的记录被丢弃 (调用它们的 PurgeCallback).
    /// 撤销或重做进行中建立的记录不进入历史.
    /// </summary>
    public class UndoSystem : ITimeLineSystem
    {
        readonly List<List<Record>> m_UndoStack = new List<List<Record>>();
        readonly List<List<Record>> m_RedoStack = new List<List<Record>>();
        List<Record> m_Group;
        int m_Depth;
        bool m_Applying;

        public bool CanUndo
        {
            get { return m_Depth == 0 && m_UndoStack.Count > 0; }
        }

        public bool CanRedo
        {
            get { return m_Depth == 0 && m_RedoStack.Count > 0; }
        }

        public void BeginRecord()
        {
            if (m_Depth++ == 0)
            {
                m_Group = new List<Record>();
            }
        }

        public void EndRecord()
        {
            if (m_Depth == 0)
            {
                return;
            }
            if (--m_Depth == 0)
            {
                List<Record> group = m_Group;
                m_Group = null;
                push(group);
            }
        }

        public Record CreateRecord(UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null)
        {
            return CreateRecord(null, null, null, redoCallback, undoCallback, purgeCallback, eraseCallback);
        }

        /// <summary>
        /// 不在 BeginRecord/EndRecord 之间时, 这条记录自成一组. newState, oldState 不被保存 (回调自带状态), eraseCallback 不被使用 (不支持替换引用).
        /// </summary>
        public Record CreateRecord(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null)
        {
            Record record = new Record(target, redoCallback, undoCallback, purgeCallback);
            if (m_Applying)
            {
                return record;
            }
            if (m_Depth > 0)
            {
                m_Group.Add(record);
            }
            else
            {
                push(new List<Record> { record });
            }
            return record;
        }

        /// <summary>
        /// 撤销最近一组, 组内按建立的相反顺序.
        /// </summary>
        public void Undo()
        {
            if (!CanUndo)
            {
                return;
            }
            List<Record> group = m_UndoStack[m_UndoStack.Count - 1];
            m_UndoStack.RemoveAt(m_UndoStack.Count - 1);
            m_Applying = true;
            try
            {
                for (int i = group.Count - 1; i >= 0; i--)
                {
                    group[i].Undo();
                }
            }
            finally
            {
                m_Applying = false;
            }
            m_RedoStack.Add(group);
        }

        /// <summary>
        /// 重做最近撤销的一组, 组内按建立的顺序.
        /// </summary>
        public void Redo()
        {
            if (!CanRedo)
            {
                return;
            }
            List<Record> group = m_RedoStack[m_RedoStack.Count - 1];
            m_RedoStack.RemoveAt(m_RedoStack.Count - 1);
            m_Applying = true;
            try
            {
                foreach (Record record in group)
                {
                    record.Redo();
                }
            }
            finally
            {
                m_Applying = false;
            }
            m_UndoStack.Add(group);
        }

        /// <summary>
        /// 清空历史, 每条记录都被丢弃.
        /// </summary>
        public void Purge()
        {
            purge(m_UndoStack);
            purge(m_RedoStack);
            m_Group = null;
            m_Depth = 0;
        }

        public void Destroys(params Component[] objects)
        {
            // 可重做的记录在物体被隐藏之前丢弃: 它们的 PurgeCallback 会销毁这次要删除的 (那时已隐藏的) 物体
            if (!m_Applying && objects.Length > 0)
            {
                purge(m_RedoStack);
            }
            BeginRecord();
            foreach (Component obj in objects)
            {
                Record record = CreateRecord(obj, false, true, setActive(false), setActive(true), destroyHidden);
                record.Redo();
            }
            EndRecord();
        }

        public void RegisterCreatedObjects(params Component[] objects)
        {
            BeginRecord();
            foreach (Component obj in objects)
            {
                CreateRecord(obj, true, false, setActive(true), setActive(false), destroyHidden);
            }
            EndRecord();
        }

        static UndoRedoCallback setActive(bool active)
        {
            return record =>
            {
                Component component = record.Target as Component;
                if (component == null)
                {
                    return false;
                }
                component.gameObject.SetActive(active);
                return true;
            };
        }

        /// <summary>
        /// 丢弃记录时, 仍然隐藏着的 (已删除的) 物体被真正销毁.
        /// </summary>
        static void destroyHidden(Record record)
        {
            Component component = record.Target as Component;
            if (component != null && !component.gameObject.activeSelf)
            {
                Object.Destroy(component.gameObject);
            }
        }

        void push(List<Record> group)
        {
            if (group == null || group.Count == 0)
            {
                return;
            }
            purge(m_RedoStack);
            m_UndoStack.Add(group);
        }

        static void purge(List<List<Record>> stack)
        {
            foreach (List<Record> group in stack)
            {
                foreach (Record record in group)
                {
                    record.Purge();
                }
            }
            stack.Clear();
        }
    }
}
