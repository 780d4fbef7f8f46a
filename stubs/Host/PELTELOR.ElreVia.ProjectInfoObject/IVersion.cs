// Stands in for the host framework's IVersion.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
	public interface IVersion
	{
		void FromString(string stVersion);

		Version ToVersion();
	}
}
