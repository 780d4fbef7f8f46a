// Stands in for the host framework's undo manager: it keeps the names of the compound actions of a project and the undoable actions added to them; the stand-in object manager records no object states, so an action with none added is only dropped by Undo.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	[TypeGuid("{5B0B7C2E-3C1E-4E51-9E0A-6A7F1D2C0B11}")]
	public class HostUndoManager : IUndoManager, IUndoManager3, IUndoManager5, IUndoManager2
	{
		private readonly List<string> _actions = new List<string>();

		private readonly List<List<IUndoableAction>> _undoable = new List<List<IUndoableAction>>();

		private readonly List<KeyValuePair<string, List<IUndoableAction>>> _redo = new List<KeyValuePair<string, List<IUndoableAction>>>();

		private int _nOpenActions;

		public IList<string> Actions
		{
			get { return _actions.AsReadOnly(); }
		}

		public event UndoEventHandler ActionPerformed;

		public event UndoEventHandler ActionUndone;

		public event UndoEventHandler ActionRedone;

		public event UndoEventHandler BeforeActionUndo;

		public event UndoEventHandler BeforeActionRedo;

		public event EventHandler AfterEndCompoundAction;

		public event EventHandler AfterEndCompoundAction2;

		public bool InCompoundAction
		{
			get { return _nOpenActions > 0; }
		}

		/// <summary>
		/// The stand-in undoes at once, so no undo or redo is ever running while others look.
		/// </summary>
		public bool InUndo
		{
			get { return false; }
		}

		public bool InRedo
		{
			get { return false; }
		}

		public void BeginCompoundAction(string stName)
		{
			if (_nOpenActions++ == 0)
			{
				_actions.Add(stName);
				_undoable.Add(new List<IUndoableAction>());
				_redo.Clear();
			}
		}

		/// <summary>
		/// Closing the outermost compound action counts as one performed action.
		/// </summary>
		public void EndCompoundAction()
		{
			if (_nOpenActions > 0 && --_nOpenActions == 0)
			{
				ActionPerformed?.Invoke(this, new UndoEventArgs(new PerformedAction(this, _actions[_actions.Count - 1])));
				AfterEndCompoundAction?.Invoke(this, EventArgs.Empty);
				AfterEndCompoundAction2?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Records an action that has been performed: inside a compound action it joins it, else it is an action of its own.
		/// </summary>
		public void AddAction(IUndoableAction action)
		{
			if (!InCompoundAction)
			{
				_actions.Add(action.Description);
				_undoable.Add(new List<IUndoableAction>());
				_redo.Clear();
			}
			_undoable[_undoable.Count - 1].Add(action);
		}

		public bool CanRedo
		{
			get { return _redo.Count > 0 && !InCompoundAction; }
		}

		/// <summary>
		/// Performs the last undone action again; returns what its last part's Redo returned.
		/// </summary>
		public object Redo()
		{
			if (_redo.Count == 0)
				return null;
			KeyValuePair<string, List<IUndoableAction>> entry = _redo[_redo.Count - 1];
			_redo.RemoveAt(_redo.Count - 1);
			IUndoableAction first = entry.Value.Count > 0 ? entry.Value[0] : null;
			if (first != null)
				BeforeActionRedo?.Invoke(this, new UndoEventArgs(first));
			object result = null;
			foreach (IUndoableAction action in entry.Value)
				result = action.Redo();
			_actions.Add(entry.Key);
			_undoable.Add(entry.Value);
			ActionRedone?.Invoke(this, first != null ? new UndoEventArgs(first) : new UndoEventArgs(entry.Key));
			return result;
		}

		public void Clear()
		{
			_actions.Clear();
			_undoable.Clear();
			_redo.Clear();
		}

		public string[] UndoActions
		{
			get { return _actions.ToArray(); }
		}

		public bool CanUndo
		{
			get { return _actions.Count > 0 && !InCompoundAction; }
		}

		/// <summary>
		/// The name of the action that Undo would undo, or null when there is none.
		/// </summary>
		public string NextUndoAction
		{
			get { return _actions.Count > 0 ? _actions[_actions.Count - 1] : null; }
		}

		/// <summary>
		/// Drops the last action from the history without undoing it.
		/// </summary>
		public void RemoveLastAction()
		{
			if (_actions.Count > 0)
			{
				_actions.RemoveAt(_actions.Count - 1);
				_undoable.RemoveAt(_undoable.Count - 1);
			}
		}

		/// <summary>
		/// Undoes the parts of the last action, last first; returns what the first part's Undo returned.
		/// </summary>
		public object Undo()
		{
			object result = null;
			if (_actions.Count > 0)
			{
				string stName = _actions[_actions.Count - 1];
				List<IUndoableAction> parts = _undoable[_undoable.Count - 1];
				if (parts.Count > 0)
					BeforeActionUndo?.Invoke(this, new UndoEventArgs(parts[0]));
				for (int i = parts.Count - 1; i >= 0; i--)
					result = parts[i].Undo();
				_actions.RemoveAt(_actions.Count - 1);
				_undoable.RemoveAt(_undoable.Count - 1);
				if (parts.Count > 0)
					_redo.Add(new KeyValuePair<string, List<IUndoableAction>>(stName, parts));
				ActionUndone?.Invoke(this, new UndoEventArgs(stName));
			}
			return result;
		}

		/// <summary>
		/// A performed action as the undo events hand it on; undoing it undoes the last action.
		/// </summary>
		private class PerformedAction : IUndoableAction
		{
			private readonly HostUndoManager _manager;

			public PerformedAction(HostUndoManager manager, string stDescription)
			{
				_manager = manager;
				Description = stDescription;
			}

			public string Description { get; }

			public object Undo()
			{
				_manager.Undo();
				return null;
			}

			public object Redo()
			{
				return null;
			}
		}
	}
}
