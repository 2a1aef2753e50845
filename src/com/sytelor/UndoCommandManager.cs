using System;
using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// The pave view's undo steps, newest first; onUndoStateChanged tells whenever undo becomes possible
    /// or impossible.
    /// </summary>
    public class UndoCommandManager : Singleton<UndoCommandManager>
    {
        public event Action<bool> onUndoStateChanged;

        readonly Stack<Action> _steps = new Stack<Action>();

        /// <summary>
        /// Adds a step; undo runs the given action.
        /// </summary>
        public void Push(Action undo)
        {
            _steps.Push(undo);
            if (_steps.Count == 1)
                _Changed();
        }

        public void Undo()
        {
            if (_steps.Count == 0)
                return;
            _steps.Pop()();
            if (_steps.Count == 0)
                _Changed();
        }

        public void Clear()
        {
            if (_steps.Count == 0)
                return;
            _steps.Clear();
            _Changed();
        }

        void _Changed()
        {
            if (onUndoStateChanged != null)
                onUndoStateChanged(_steps.Count > 0);
        }
    }
}
