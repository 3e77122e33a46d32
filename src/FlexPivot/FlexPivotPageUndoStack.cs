/*
 * Keeps a linear undo and redo history of a page's view, stored as view strings. Each public
 * constructor turns its page into get and set delegates and subscribes to the page's change event.
 * The private constructor wires the two commands and seeds the history through Clear. On a change,
 * the previously recorded view is pushed onto the undo stack and the redo stack is emptied. Undo
 * and redo swap views between the stacks and write the chosen one back to the page, and the
 * commands' Enabled state always follows the stack counts.
 */
using System;
using System.Collections.Generic;
using C1.Win.C1Command;

namespace C1.Win.FlexPivot
{
    /// <summary>
    /// Undo and redo of a page's view: each ViewDefinitionChanged pushes the view that was current
    /// before it, and the undo and redo commands restore views through ViewDefinition. Serves both
    /// pages; PivotPageUndoStack is its name in FlexPivotPage.
    /// </summary>
    internal class FlexPivotPageUndoStack
    {
        private readonly Func<string> _getView;
        private readonly Action<string> _setView;
        private readonly C1.Win.C1Command.C1Command _cmdUndo;
        private readonly C1.Win.C1Command.C1Command _cmdRedo;
        private readonly Stack<string> _undo = new Stack<string>();
        private readonly Stack<string> _redo = new Stack<string>();
        /// <summary>
        /// The view last recorded or restored; it is what gets pushed when the view moves on, so it
        /// has to match the page between events.
        /// </summary>
        private string _current;
        /// <summary>
        /// Set while a restored view is written back, so the change event that this raises is not
        /// recorded as a new step.
        /// </summary>
        private bool _restoring;

        public FlexPivotPageUndoStack(C1FlexPivotPage page, C1.Win.C1Command.C1Command undo, C1.Win.C1Command.C1Command redo)
            : this(() => page.ViewDefinition, v => page.ViewDefinition = v, undo, redo)
        {
            page.ViewDefinitionChanged += Page_ViewDefinitionChanged;
        }

        public FlexPivotPageUndoStack(FlexPivotPage page, C1.Win.C1Command.C1Command undo, C1.Win.C1Command.C1Command redo)
            : this(() => page.ViewDefinition, v => page.ViewDefinition = v, undo, redo)
        {
            page.ViewDefinitionChanged += Page_ViewDefinitionChanged;
        }

        private FlexPivotPageUndoStack(Func<string> getView, Action<string> setView, C1.Win.C1Command.C1Command undo, C1.Win.C1Command.C1Command redo)
        {
            _getView = getView;
            _setView = setView;
            _cmdUndo = undo;
            _cmdRedo = redo;
            _cmdUndo.Click += (s, e) => Restore(_undo, _redo);
            _cmdRedo.Click += (s, e) => Restore(_redo, _undo);
            // Runs last because it needs _getView and both commands: it takes the page's current
            // view as the starting point and disables both commands.
            Clear();
        }

        /// <summary>
        /// Forgets every step; the current view becomes the starting point.
        /// </summary>
        public void Clear()
        {
            _undo.Clear();
            _redo.Clear();
            _current = _getView();
            UpdateCommands();
        }

        private void Page_ViewDefinitionChanged(object sender, EventArgs e)
        {
            if (_restoring)
                return;
            string view = _getView();
            // An event that leaves the view string unchanged adds no step.
            if (view == _current)
                return;
            _undo.Push(_current);
            // A new step drops the redo branch: after undoing from B back to A and then changing
            // to C, B can no longer be redone.
            _redo.Clear();
            _current = view;
            UpdateCommands();
        }

        /// <summary>
        /// Undo calls this with (_undo, _redo) and redo with the reverse. Example: undo holds X
        /// then Y and current is Z; undo pushes Z onto redo and makes Y current, and redo then
        /// pushes Y back and restores Z.
        /// </summary>
        private void Restore(Stack<string> from, Stack<string> to)
        {
            if (from.Count == 0)
                return;
            to.Push(_current);
            _current = from.Pop();
            _restoring = true;
            try
            {
                _setView(_current);
            }
            finally
            {
                // Cleared in finally, so later user changes are still recorded if setting the view
                // throws.
                _restoring = false;
            }
            UpdateCommands();
        }

        private void UpdateCommands()
        {
            _cmdUndo.Enabled = _undo.Count > 0;
            _cmdRedo.Enabled = _redo.Count > 0;
        }
    }

    /// <summary>
    /// The undo stack under the name FlexPivotPage uses.
    /// </summary>
    internal class PivotPageUndoStack : FlexPivotPageUndoStack
    {
        public PivotPageUndoStack(FlexPivotPage page, C1.Win.C1Command.C1Command undo, C1.Win.C1Command.C1Command redo)
            : base(page, undo, redo)
        {
        }
    }
}
