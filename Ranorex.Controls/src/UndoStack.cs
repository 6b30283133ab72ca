using System;
using System.Collections.Generic;

namespace Ranorex.Controls
{
    /// <summary>
    /// State capture delegate type.
    /// </summary>
    /// <typeparam name="T">Type of related document (incl. state description) instance.</typeparam>
    /// <typeparam name="S">type of compressed document state information.</typeparam>
    /// <param name="doc">related document instance.</param>
    /// <returns>state information for restoration.</returns>
    public delegate S CaptureStateDelegate<T, S>(T doc);

    /// <summary>
    /// State restoration delegate type.
    /// </summary>
    /// <typeparam name="S">type of compressed document state information.</typeparam>
    /// <typeparam name="T">Type of related document (incl. state description) instance.</typeparam>
    /// <param name="state">state infromation to restore.</param>
    /// <returns>the restored document.</returns>
    public delegate T RestoreFromStateDelegate<T, in S>(S state);

    /// <summary>
    /// generic undo/redo stack class using delegates for state compression and restoration.
    /// thread safety must be handled by consumers of this class.
    /// </summary>
    public class UndoStack<T, S>
      where T : class
      where S : class
    {
        #region ctors

        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="capture">state compression delegate.</param>
        /// <param name="depth">maximum depth of undo/redo possible.</param>
        public UndoStack(CaptureStateDelegate<T, S> capture, int depth)
        {
            // Depths below 3 are rejected.
            if (depth < 3)
            {
                throw new ArgumentOutOfRangeException("depth", "must be greater than or equal to 2.");
            }

            maxDepth = depth;
            // A null capture delegate is accepted; UpdateState then records nothing and returns
            // false.
            captureDelg = capture;
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Represents the method that will handle the Undo State Changed event of a <see cref="UndoStack{T,S}"/>.
        /// </summary>
        public event EventHandler UndoStateChanged;

        /// <summary>
        /// Occurs when the Redo action of a <see cref="UndoStack{T,S}"/> is executed.
        /// </summary>
        public event EventHandler<UndoRedoEventArgs> RedoCalled;

        /// <summary>
        /// Occurs when the Undo action of a <see cref="UndoStack{T,S}"/> is executed.
        /// </summary>
        public event EventHandler<UndoRedoEventArgs> UndoCalled;

        /// <summary>
        /// Gets a value indicating whether a previous state is available.
        /// </summary>
        /// <returns>true if there is a state change that can be reversed; otherwise, false.</returns>
        public bool CanUndo
        {
            get
            {
                // The first captured state is the baseline and cannot be undone, so undo needs at
                // least two states.
                return (currentNode != null) && (currentNode.Previous != null);
            }
        }

        /// <summary>
        ///  Gets a value indicating whether a reversed state change can be reapplied.
        /// </summary>
        /// <returns>true if a next state is available; otherwise, false.</returns>
        public bool CanRedo
        {
            get
            {
                return (currentNode != null) && (currentNode.Next != null);
            }
        }

        /// <summary>
        /// Gets the count of stack entries.
        /// </summary>
        public int Depth
        {
            get
            {
                // Counts undo and redo states together, including the current one.
                return undoStates.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the state changes are recorded.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
        }

        /// <summary>
        /// Compares two byte arrays element by element.
        /// </summary>
        /// <returns>true if both arrays are equal; false otherwise.</returns>
        public static bool CompareByteArrays(byte[] a, byte[] b)
        {
            if (a == null)
            {
                throw new ArgumentNullException("a");
            }
            if (b == null)
            {
                throw new ArgumentNullException("b");
            }
            if (a.Length != b.Length)
            {
                return false;
            }

            // Walks from the last byte down; the result is the same as a forward walk.
            for (var i = a.Length - 1; i >= 0; i--)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Record the document state.
        /// </summary>
        /// <param name="obj">state information.</param>
        /// <returns>true if the state has been changed, false otherwise.</returns>
        public bool UpdateState(T obj)
        {
            return UpdateState(obj, null);
        }

        /// <summary>
        /// Record the document state.
        /// </summary>
        /// <param name="obj">state information.</param>
        /// <param name="changeInfo">User defined Information about the operation which caused the state change.
        /// These information returned by <see cref="Undo(RestoreFromStateDelegate{T,S},out object)"/> and <see cref="Redo(RestoreFromStateDelegate{T,S},out object)"/>.</param>
        /// <returns>true if the state has been changed, false otherwise.</returns>
        public bool UpdateState(T obj, object changeInfo)
        {
            // While any disable context is open, the document is not even captured.
            if (!enabled)
            {
                return false;
            }

            S oldFullState, newFullState;
            if (currentNode == null)
            {
                oldFullState = null;
            }
            else
            {
                oldFullState = currentNode.Value.FullValue;
            }

            newFullState = null;
            try
            {
                if (captureDelg != null)
                {
                    newFullState = captureDelg(obj);
                }
            }
            catch (OutOfMemoryException ex)
            {
                // All history is dropped before rethrowing, so the memory held by states can be
                // reclaimed. The stack is empty afterwards.
                currentNode = null;
                undoStates.Clear();

                GC.Collect();
                throw ex;
            }

            // Change detection relies on S.Equals; without a value-equality override, only the
            // same instance counts as unchanged. A null capture is never recorded.
            if (oldFullState != null && oldFullState.Equals(newFullState) || newFullState == null)
            {
                // no change found - no state update.
                return false;
            }

            // shorten state list - eliminate redo tips
            if (currentNode != null)
            {
                // Recording after an undo discards every redo state beyond the current one.
                var curList = currentNode.List;
                while (currentNode != curList.Last)
                {
                    curList.RemoveLast();
                }
            }

            // The current node is the last one at this point, so removing from the front never
            // drops it. The oldest state stays as the baseline and the second-oldest goes. With
            // depth 5 and 5 states: removing two leaves 3, re-adding the first gives 4, and the
            // new state makes 5.
            if (undoStates.Count >= maxDepth)
            {
                // the first element is used for eliminating unused elements, therefore add the succeeding element, too.
                var middleNode = undoStates.First;
                undoStates.RemoveFirst();
                undoStates.RemoveFirst();
                undoStates.AddFirst(middleNode);
            }

            var node = new UndoState(newFullState, changeInfo);

            undoStates.AddLast(node);
            // The new state becomes current, with nothing left to redo.
            currentNode = undoStates.Last;
            OnUndoStateChanged();

            return true;
        }

        /// <summary>
        /// Perform the undo operation.
        /// </summary>
        /// <param name="restoreDelg">state restoration delegate.</param>
        /// <returns>previous state information</returns>
        public T Undo(RestoreFromStateDelegate<T, S> restoreDelg)
        {
            object changeInfo;
            return Undo(restoreDelg, out changeInfo);
        }

        /// <summary>
        /// Perform the undo operation.
        /// </summary>
        /// <param name="restoreDelg">state restoration delegate.</param>
        /// <param name="changeInfo">User defined Information about the operation which caused the state change.</param>
        /// <returns>previous state information</returns>
        public T Undo(RestoreFromStateDelegate<T, S> restoreDelg, out object changeInfo)
        {
            if (currentNode == null || currentNode.Previous == null || restoreDelg == null)
            {
                changeInfo = null;
                return null;
            }

            // Reports the change info of the state being left, i.e. the operation being undone.
            changeInfo = currentNode.Value.ChangeInfo;
            currentNode = currentNode.Previous;
            // Both events fire before the restore delegate runs. Handlers see the new position but
            // not yet the restored document.
            OnUndoStateChanged();
            OnUndoCalled(changeInfo);
            return restoreDelg(currentNode.Value.FullValue);
        }

        /// <summary>
        /// Perform the redo operation.
        /// </summary>
        /// <param name="restoreDelg">state restoration delegate.</param>
        /// <returns>next state information</returns>
        public T Redo(RestoreFromStateDelegate<T, S> restoreDelg)
        {
            object changeInfo;
            return Redo(restoreDelg, out changeInfo);
        }

        /// <summary>
        /// Perform the redo operation.
        /// </summary>
        /// <param name="restoreDelg">state restoration delegate.</param>
        /// <param name="changeInfo">User defined Information about the operation which caused the state change.</param>
        /// <returns>next state information</returns>
        public T Redo(RestoreFromStateDelegate<T, S> restoreDelg, out object changeInfo)
        {
            if (currentNode == null || currentNode.Next == null || restoreDelg == null)
            {
                changeInfo = null;
                return null;
            }

            // Moves first and then reads the change info, so redo reports the operation that
            // produced the state it re-enters.
            currentNode = currentNode.Next;
            changeInfo = currentNode.Value.ChangeInfo;
            OnUndoStateChanged();
            OnRedoCalled(changeInfo);
            return restoreDelg(currentNode.Value.FullValue);
        }

        /// <summary>
        /// Delete all undo/redo information.
        /// </summary>
        public void Clear()
        {
            currentNode = null;
            undoStates.Clear();
            // Raised even when the stack was already empty.
            OnUndoStateChanged();
        }

        /// <summary>
        /// create an UndoStackDisableContext.
        /// </summary>
        /// <returns>UndoStack disable context instance.</returns>
        public UndoStackDisableContext<T, S> CreateDisableContext()
        {
            // Meant for a using block. Recording resumes only when every open context has been
            // disposed.
            return new UndoStackDisableContext<T, S>(this);
        }
        #endregion

        #region member fields

        /// <summary>
        /// Struct containing state information.
        /// </summary>
        private struct UndoState
        {
            #region public interface

            /// <summary>
            /// state compression instance.
            /// </summary>
            public readonly S FullValue;

            /// <summary>
            /// Information about the operation which caused a state change.
            /// </summary>
            public readonly object ChangeInfo;

            #endregion

            public UndoState(S fullValue, object changeInfo)
            {
                FullValue = fullValue;
                ChangeInfo = changeInfo;
            }

            public UndoState(S fullValue)
              : this(fullValue, null)
            { }
        }

        /// <summary>
        /// State compression delegate.
        /// </summary>
        private readonly CaptureStateDelegate<T, S> captureDelg;

        /// <summary>
        /// Maximum count of undo/redo document elements.
        /// </summary>
        private readonly int maxDepth;

        /// <summary>
        /// Undo/Redo stack.
        /// </summary>
        private readonly LinkedList<UndoState> undoStates = new LinkedList<UndoState>();

        /// <summary>
        /// En- / Disable counter.
        /// </summary>
        private int disableEnableCount;

        /// <summary>
        /// Current undo/redo stack element.
        /// </summary>
        private LinkedListNode<UndoState> currentNode;

        /// <summary>
        /// State of the undo/redo stack. If "false", no state changes are recorded.
        /// </summary>
        private bool enabled = true;

        #endregion

        #region helper classes

        /// <summary>
        /// Helper context class - while instantiated the state recording is disabled.
        /// </summary>
        public class UndoStackDisableContext<TT, SS> : IDisposable
            where TT : class
            where SS : class
        {
            #region Member fields

            /// <summary>
            /// State container type.
            /// </summary>
            private readonly UndoStack<TT, SS> stack;
            #endregion

            #region ctors

            /// <summary>
            /// Ctor.
            /// </summary>
            /// <param name="s">the undo stack to disable.</param>
            public UndoStackDisableContext(UndoStack<TT, SS> s)
            {
                stack = s;
                // Recording is disabled as soon as the context exists.
                s.Disable();
            }
            #endregion

            #region IDisposable Members

            /// <summary>
            /// Implementation of IDisposable.
            /// </summary>
            public void Dispose()
            {
                // Each context must be disposed exactly once. An extra Dispose pushes the count
                // below zero, which keeps recording off.
                stack.Enable();
            }

            #endregion
        }
        #endregion

        #region helper methods

        /// <summary>
        /// Enable state recording.
        /// </summary>
        private void Enable()
        {
            disableEnableCount--;
            // Recording is on only when the count is back to exactly zero.
            enabled = (disableEnableCount == 0);
        }

        /// <summary>
        /// Disable state recording.
        /// </summary>
        private void Disable()
        {
            disableEnableCount++;
            enabled = false;
        }

        private void OnUndoStateChanged()
        {
            // The handler is copied to a local before the null check.
            var handler = UndoStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the <see cref="UndoCalled"/> event.
        /// </summary>
        /// <param name="changeInfo">User defined Information about the operation which caused the state change.</param>
        private void OnUndoCalled(object changeInfo)
        {
            var handler = UndoCalled;
            if (handler != null)
            {
                handler(this, new UndoRedoEventArgs(changeInfo));
            }
        }

        /// <summary>
        /// Raises the <see cref="RedoCalled"/> event.
        /// </summary>
        /// <param name="changeInfo">User defined Information about the operation which caused the state change.</param>
        private void OnRedoCalled(object changeInfo)
        {
            var handler = RedoCalled;
            if (handler != null)
            {
                handler(this, new UndoRedoEventArgs(changeInfo));
            }
        }
        #endregion
    }

    /// <summary> 
    /// Provides data for the <see cref="UndoStack{T,S}.UndoCalled"/> and <see cref="UndoStack{T,S}.RedoCalled"/> events. 
    /// </summary> 
    public class UndoRedoEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedoEventArgs"/> class with the specified change information.
        /// </summary>
        /// <param name="changeInfo">User defined Information about the operation which caused the state change.</param>
        public UndoRedoEventArgs(object changeInfo)
        {
            ChangeInfo = changeInfo;
        }

        /// <summary>
        /// Gets the User defined information about the operation which caused the state change.
        /// </summary>
        public object ChangeInfo { get; private set; }
    }
}
