/*
 * Keeps a bounded history of snapshots of type T, and the top undo entry is the current state.
 * SetUndoPoint pushes a snapshot, drops the oldest one once the cap is reached, and empties redo.
 * Undo moves the top snapshot to redo and returns the one beneath it, and Redo moves it back and
 * returns it.
 */
using System.Collections.Generic;

namespace DALSARIO.Utilities.Helper
{
    public sealed class UndoRedo<T>
    {
        /// <summary>
        /// The greatest number of snapshots kept on the undo stack.
        /// </summary>
        int size;

        Stack<UndoRedoObj> undo;

        Stack<UndoRedoObj> redo;

        /// <summary>
        /// 创建指定容量的撤销记录
        /// </summary>
        public UndoRedo(int size)
        {
            this.size = size;
            undo = new Stack<UndoRedoObj>(size);
            redo = new Stack<UndoRedoObj>(size);
        }

        /// <summary>
        /// 记录一个撤销点
        /// </summary>
        public void SetUndoPoint(T item)
        {
            SetUndoPoint(item, string.Empty);
        }

        /// <summary>
        /// 记录一个撤销点
        /// </summary>
        public void SetUndoPoint(T item, string desc)
        {
            // When the stack is full, the size - 1 newest entries are moved aside and Clear drops
            // the oldest. The moved entries are then pushed back in their original order, so with
            // size 3 holding A, B, C, adding D leaves B, C, D.
            if (undo.Count == size)
            {
                Stack<UndoRedoObj> clear = new Stack<UndoRedoObj>();

                for (int i = 0; i < size - 1; i++)
                {
                    clear.Push(undo.Pop());
                }

                undo.Clear();

                while (clear.Count > 0)
                {
                    undo.Push(clear.Pop());
                }
            }
            undo.Push(new UndoRedoObj(item, desc));
            redo.Clear();
        }

        /// <summary>
        /// 检测撤销操作是否可撤销一次
        /// </summary>
        public bool CanUndo
        {
            get
            {
                // At least two entries are needed because Undo returns the snapshot below the top,
                // so the first point is a base state that cannot itself be undone.
                return undo.Count > 1;
            }
        }

        /// <summary>
        /// 检测反撤销操作是否可反撤销一次
        /// </summary>
        public bool CanRedo
        {
            get
            {
                return redo.Count > 0;
            }
        }

        /// <summary>
        /// 撤销前一次操作
        /// </summary>
        public T Undo()
        {
            string desc = string.Empty;
            return Undo(out desc);
        }

        /// <summary>
        /// 撤销前一次操作
        /// </summary>
        public T Undo(out string desc)
        {
            if (CanUndo)
            {
                // With points A, B, C, Undo moves C to redo and returns B, and Redo then moves C
                // back and returns it. When nothing can be undone or redone, default(T) and an
                // empty description come back.
                redo.Push(undo.Pop());
                desc = undo.Peek().Desc;
                return undo.Peek().Obj;
            }
            else
            {
                desc = string.Empty;
                return default(T);
            }
        }

        /// <summary>
        /// 反撤销前一次操作
        /// </summary>
        public T Redo()
        {
            string desc;
            return Redo(out desc);
        }

        /// <summary>
        /// 反撤销前一次操作
        /// </summary>
        public T Redo(out string desc)
        {
            if (CanRedo)
            {
                undo.Push(redo.Pop());
                desc = undo.Peek().Desc;
                return undo.Peek().Obj;
            }
            else
            {
                desc = string.Empty;
                return default(T);
            }
        }

        private class UndoRedoObj
        {
            public UndoRedoObj(T obj, string desc)
            {
                Obj = obj;
                Desc = desc;
            }

            public T Obj { get; set; }

            public string Desc { get; set; }
        }
    }
}
