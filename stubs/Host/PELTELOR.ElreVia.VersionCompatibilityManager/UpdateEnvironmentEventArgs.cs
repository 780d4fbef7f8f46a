// Stands in for the host framework's UpdateEnvironmentEventArgs.
using System;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public class UpdateEnvironmentEventArgs : EventArgs
	{
		public UpdateEnvironmentEventArgs(UpdateEnvironmentStage stage, VersionUpdateFlags flags)
		{
			Stage = stage;
			Flags = flags;
		}

		public UpdateEnvironmentStage Stage { get; }

		public VersionUpdateFlags Flags { get; }
	}
}
