// Stands in for the host framework's IMenuConfiguration.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IMenuConfiguration : IArchivable
	{
		ICommandMenuItem FindCommandMenuItem(Guid commandGuid);

		IPopupMenuItem FindPopupMenuItem(CultureInfo culture, string[] path);
	}
}
