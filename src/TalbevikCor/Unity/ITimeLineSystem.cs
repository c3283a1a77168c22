using UnityEngine;

namespace TalbevikCor.Unity
{
    /// <summary>
    /// 编辑器的撤销/重做历史. BeginRecord 与 EndRecord 之间建立的记录成为一组, 一次撤销整组.
    /// </summary>
    public interface ITimeLineSystem
    {
        bool CanUndo { get; }

        bool CanRedo { get; }

        void BeginRecord();

        void EndRecord();

        Record CreateRecord(UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null);

        Record CreateRecord(object target, object newState, object oldState, UndoRedoCallback redoCallback, UndoRedoCallback undoCallback, PurgeCallback purgeCallback = null, EraseReferenceCallback eraseCallback = null);

        void Undo();

        void Redo();

        /// <summary>
        /// 隐藏这些物体 (删除), 并记入历史: 撤销时重新显示.
        /// </summary>
        void Destroys(params Component[] objects);

        /// <summary>
        /// 把新建的物体记入历史: 撤销时隐藏, 重做时重新显示.
        /// </summary>
        void RegisterCreatedObjects(params Component[] objects);
    }
}
