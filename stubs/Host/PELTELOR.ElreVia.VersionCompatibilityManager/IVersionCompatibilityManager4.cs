// Stands in for the host framework's IVersionCompatibilityManager4.
using System;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public interface IVersionCompatibilityManager4 : IVersionCompatibilityManager2
	{
		event EventHandler<UpdateEnvironmentEventArgs> BeginUpdateEnvironmentStage;

		event EventHandler<UpdateEnvironmentEventArgs> EndUpdateEnvironmentStage;
	}
}
