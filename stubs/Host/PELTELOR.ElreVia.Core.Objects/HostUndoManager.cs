// Stands in for the host framework's undo manager: it keeps the names of the compound actions of a project; the stand-in object manager records no object states, so Undo only drops the last action.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostUndoManager : IUndoManager, IUndoManager3
	{
		private readonly List<string> _actions = new List<string>();

		private int _nOpenActions;

		public IList<string> Actions
		{
			get { return _actions.AsReadOnly(); }
		}

		public event UndoEventHandler ActionPerformed;

		public event UndoEventHandler ActionUndone;

		public event UndoEventHandler ActionRedone;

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
				_actions.Add(stName);
		}

		/// <summary>
		/// Closing the outermost compound action counts as one performed action.
		/// </summary>
		public void EndCompoundAction()
		{
			if (_nOpenActions > 0 && --_nOpenActions == 0)
				ActionPerformed?.Invoke(this, new UndoEventArgs(new PerformedAction(this, _actions[_actions.Count - 1])));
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
				_actions.RemoveAt(_actions.Count - 1);
		}

		public void Undo()
		{
			if (_actions.Count > 0)
			{
				string stName = _actions[_actions.Count - 1];
				_actions.RemoveAt(_actions.Count - 1);
				ActionUndone?.Invoke(this, new UndoEventArgs(stName));
			}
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
