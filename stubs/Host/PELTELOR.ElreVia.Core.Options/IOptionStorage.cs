// Stands in for the host framework's IOptionStorage.
using System.IO;

namespace PELTELOR.ElreVia.Core.Options
{
	public interface IOptionStorage
	{
		IOptionKey GetRootKey(OptionRoot root);

		void Save(OptionRoot root, Stream stream);

		event OptionEventHandler OptionCreated;

		event OptionEventHandler OptionChanged;

		event OptionEventHandler OptionDeleted;
	}
}
