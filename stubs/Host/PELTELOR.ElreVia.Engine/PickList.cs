// Stands in for the host framework's PickList: the recently opened projects, newest first, kept in the environment options under the given sub key.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Engine
{
	public class PickList
	{
		private const int MAX_ENTRIES = 32;
		private const string PATHS = "PickListPaths";
		private const string PINNED = "PickListPinned";

		private readonly string _stSubKey;
		private readonly List<string> _paths = new List<string>();
		private readonly List<bool> _pinned = new List<bool>();

		/// <summary>
		/// The live sub key would share the list with other running instances; the stand-in keeps it in its own options only.
		/// </summary>
		public PickList(string stSubKey, string stLiveSubKey)
		{
			_stSubKey = stSubKey;
			IOptionKey key = Key;
			if (key.HasValue(PATHS, typeof(string[])) && key.HasValue(PINNED, typeof(bool[])))
			{
				_paths.AddRange((string[])key[PATHS]);
				_pinned.AddRange((bool[])key[PINNED]);
			}
		}

		/// <summary>
		/// Grows with every change, so a view can tell that it must show the list again.
		/// </summary>
		public int Version { get; private set; }

		public int Count
		{
			get { return _paths.Count; }
		}

		public string GetPath(int nIndex)
		{
			return _paths[nIndex];
		}

		public bool IsPinned(int nIndex)
		{
			return _pinned[nIndex];
		}

		/// <summary>
		/// Puts the path at the top, once; a path already listed keeps its pin. The oldest unpinned entries drop out past the limit.
		/// </summary>
		public void Add(string stPath, bool bReadOnly)
		{
			int nIndex = _paths.FindIndex(p => string.Equals(p, stPath, StringComparison.OrdinalIgnoreCase));
			bool bPinned = nIndex >= 0 && _pinned[nIndex];
			if (nIndex >= 0)
			{
				_paths.RemoveAt(nIndex);
				_pinned.RemoveAt(nIndex);
			}
			_paths.Insert(0, stPath);
			_pinned.Insert(0, bPinned);
			for (int i = _paths.Count - 1; i >= 0 && _paths.Count > MAX_ENTRIES; i--)
			{
				if (!_pinned[i])
				{
					_paths.RemoveAt(i);
					_pinned.RemoveAt(i);
				}
			}
			Changed();
		}

		public void Remove(int nIndex)
		{
			_paths.RemoveAt(nIndex);
			_pinned.RemoveAt(nIndex);
			Changed();
		}

		public void SetPin(int nIndex, bool bPinned)
		{
			_pinned[nIndex] = bPinned;
			Changed();
		}

		private void Changed()
		{
			Version++;
			IOptionKey key = Key;
			key[PATHS] = _paths.ToArray();
			key[PINNED] = _pinned.ToArray();
		}

		private IOptionKey Key
		{
			get { return ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.Environment).CreateSubKey(_stSubKey); }
		}
	}
}
