/*
 * Tells the Profinet interval verification whether the OEM rules apply, which is only when the
 * finder's PLC identification matches this family's target look. The parameterless constructor
 * uses AP's set. The other constructor takes a set directly and rejects null.
 */
namespace NextoXF.Verifications.Profinet
{
	using CommunityToolkit.Diagnostics;
	using PELTELOR.ElreVia.Core.Components;
	using CdsObjectsHelper.Objects;
	using Evsatro.DiagramEditor.Verifications;
	using NextoSet;

	[TypeGuid("{5FD7A71C-BB0F-4E69-85D4-431B6A98A0C4}")]
	internal sealed class ShouldVerifyProfinetIntervalXF : ISupportsOemProfinetIntervalRules
	{
		private readonly INextoSet nextoSet;

		public ShouldVerifyProfinetIntervalXF() : this(NextoXF.AP.NextoXF) { }

		public ShouldVerifyProfinetIntervalXF(INextoSet nextoSet)
		{
			Guard.IsNotNull(nextoSet, nameof(nextoSet));

			this.nextoSet = nextoSet;
		}

		public bool Execute(IFinder finder) => nextoSet.Looks.Target.IsDevice(finder.PlcDeviceIdentification);
	}
}
