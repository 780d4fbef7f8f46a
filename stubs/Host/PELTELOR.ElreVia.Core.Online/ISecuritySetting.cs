// Stands in for the host framework's ISecuritySetting: one security setting of a controller.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ISecuritySetting
	{
		string Component { get; }

		string Name { get; }

		string Description { get; }

		string Key { get; }

		IList<ISecurityItem> SelectableItems { get; }

		string SelectableItemValue { get; set; }

		ISecurityItemEditable EditableItem { get; }

		bool IsChangedInIDE { get; set; }

		uint Flags { get; }
	}
}
