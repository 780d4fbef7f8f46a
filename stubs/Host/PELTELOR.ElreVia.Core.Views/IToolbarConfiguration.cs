// Stands in for the host framework's IToolbarConfiguration.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IToolbarConfiguration : IArchivable
	{
		IToolbar FindToolbar(CultureInfo culture, string stName);

		ICommandToolbarItem FindCommandToolbarItem(Guid commandGuid);
	}
}
