/*
 * Registers a project constraints verifier under this package's system interface name, inheriting
 * all its behaviour from BaseProjectConstraintsVerifier.
 */
using PELTELOR.ElreVia.Core.Components;
using CodeBase;
using DeviceBinding;

namespace InternalPoints
{
	[SystemInterface("InternalPoints.ProjectConstraintsVerifier"),
    TypeGuid("{7dd7d54e-a94a-4ca8-bc1f-eed7f22da9ad}")]
	public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
	{
	}
}
