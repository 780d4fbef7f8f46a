// Stands in for the host framework's undo manager: it keeps the names of the compound actions of a project; the stand-in object manager records no object states, so Undo only drops the last action.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostUndoManager : IUndoManager
	{
		private readonly List<string> _actions = new List<string>();

		private int _nOpenActions;

		public IList<string> Actions
		{
			get { return _actions.AsReadOnly(); }
		}

		public void BeginCompoundAction(string stName)
		{
			if (_nOpenActions++ == 0)
				_actions.Add(stName);
		}

		public void EndCompoundAction()
		{
			if (_nOpenActions > 0)
				_nOpenActions--;
		}

		public void Undo()
		{
			if (_actions.Count > 0)
				_actions.RemoveAt(_actions.Count - 1);
		}
	}
}
