// Stands in for the host framework's IObjectManager7.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager7 : IObjectManager
	{
		event EventHandler<LossOfDataWarningEventArgs> LossOfDataWarning;

		event EventHandler<UnserializableDataErrorEventArgs> UnserializableDataError;

		event ProjectCreatedEventHandler ProjectCreated;

		event ProjectLoadedEventHandler ProjectLoaded;

		bool GetProfile(int nProjectHandle, out Profile profile, out string stProfileName);

		IProjectConverterFactoryManager ProjectConverterFactoryManager { get; }

		void FinishLoadProject(int nProjectHandle);

		void SetProjectCompressionLevel(int nProjectHandle, ProjectCompressionLevel level);

		IEnumerable<Guid> GetUnserializableTypes(int nProjectHandle, Profile profile);
	}
}
