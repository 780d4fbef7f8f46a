/*
 * Pairs a converter factory's Guid with its name for a combo box. ToString returns the name, so
 * the list shows and sorts by it.
 */
using PELTELOR.ElreVia.Core.Objects;

using System;

namespace PELTELOR.ElreVia.FileCommands
{
	internal class FactoryComboBoxItem
	{
		private Guid   _guid;
		private string _stName;

		public FactoryComboBoxItem( Guid guid, string stName )
		{
			_guid = guid;
			_stName = stName;
		}

		public System.Guid Guid
		{
			get { return _guid; }
		}

		public string Name
		{
			get { return _stName; }
		}

		public override string ToString()
		{
			return _stName;
		}
	}
}
