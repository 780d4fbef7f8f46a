// Stands in for the host framework's IImplementationObjectFactory.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ImplementationObject
{
	/// <summary>
	/// Create returns an IImplementationObject, and the other members describe the factory.
	/// </summary>
	public interface IImplementationObjectFactory
	{
		string Name { get; }

		string Description { get; }

		System.Drawing.Icon SmallIcon { get; }

		System.Drawing.Icon LargeIcon { get; }

		IImplementationObject Create();
	}
}
