namespace Evsatro.DiagramEditor.ModulePages.CPU
{
	using CodeBaseUI.DeviceEditor;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// The editor of this family's CPUs: it adds no pages of its own, so their parameters are shown
	/// in the host's generic parameter editor.
	/// </summary>
	[TypeGuid("{58E3EB57-5785-4845-A8D7-4229A1EBEB8C}")]
	public class CpuParametersPage : AbstractDeviceEditor
	{
		public override bool HideGenericEditor => false;

		protected override void CreatePages()
		{
		}
	}
}
