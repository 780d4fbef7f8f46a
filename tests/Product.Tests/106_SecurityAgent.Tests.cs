/*
 * Tests the security agent's parts as obtained from the component manager. These are the tab
 * provider's single certificates tab and two batch commands that reject bad argument lists.
 * Expected texts are read from the agent's resource set rather than written into the tests.
 * FindView walks the control tree to reach a TreeTableView by its model's type name.
 */
using System;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Security;
using Xunit;

namespace Product.Tests
{
	public class SecurityAgentTests
	{
		/// <summary>
		/// Resource lookups use the security agent's resource set in the assembly that also holds
		/// ComponentManager.
		/// </summary>
		private static readonly ResourceManager Resources = new ResourceManager("PELTELOR.ElreVia.SecurityAgent.Resources", typeof(ComponentManager).Assembly);

		/// <summary>
		/// Depth-first search: each child is checked before its descendants, the first
		/// TreeTableView whose model type name matches is returned, and null means none was found.
		/// </summary>
		private static TreeTableView FindView(Control parent, string stModelType)
		{
			foreach (Control child in parent.Controls)
			{
				TreeTableView view = child as TreeTableView;
				if (view != null && view.Model.GetType().Name == stModelType)
					return view;
				view = FindView(child, stModelType);
				if (view != null)
					return view;
			}
			return null;
		}

		[Fact]
		public void SecurityScreenTabProvider_ServesTheCertificatesTabThatAsksForARefreshWhenActivated()
		{
			ISecurityScreenTabProvider provider = ComponentManager.Singleton.CreateInstance<ISecurityScreenTabProvider>(new Guid("{DD7B63B8-3D42-40A0-9106-7520E8FA0CF5}"));
			ISecurityScreenTab tab = provider.ServeTabs().Single();
			using (Control control = tab.TabControl)
			{
				Assert.Equal(Resources.GetString("TabDeviceCertificates_Name"), tab.TabName);
				// After activation, the device view holds a single row whose first cell is the
				// refresh hint.
				tab.Notify(SecurityScreenNotification.Activate);
				TreeTableView devices = FindView(control, "DeviceModel");
				Assert.Equal(Resources.GetString("Hint_ClickRefresh"), devices.Nodes.Single().CellValues[0].ToString());
			}
		}

		[Fact]
		public void DeviceSecuritySettingsCommand_TakesExactlyOneDeviceGuid()
		{
			IStandardCommand command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{7DE26209-6771-4ABC-9AC9-F21121E79F07}"));
			Assert.Equal(new[] { "security_agent", "configure_runtime_security_settings" }, command.BatchCommand);
			Assert.False(command.IsVisible(true));
			// null, two arguments, and one argument that is not a Guid all throw
			// ArgumentException.
			Assert.Throws<ArgumentException>(() => command.ExecuteBatch(null));
			Assert.Throws<ArgumentException>(() => command.ExecuteBatch(new[] { Guid.NewGuid().ToString(), "x" }));
			Assert.Throws<ArgumentException>(() => command.ExecuteBatch(new[] { "no guid" }));
		}

		[Fact]
		public void EncryptionWizardCommand_ChecksProjectHandleAndObjectBeforeOpening()
		{
			IStandardCommand command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{CFFF31B1-17DA-4BBC-8B48-490A41862347}"));
			Assert.Equal(new[] { "security_agent", "show_encryption_wizard" }, command.BatchCommand);
			Assert.False(command.IsVisible(false));
			// Exactly two arguments are required, so one or three throw the count exceptions. A
			// non-numeric handle is rejected next, and a numeric handle with an unknown object
			// Guid fails with the existence message.
			Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new[] { "1" }));
			Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "1", "2", "3" }));
			Assert.Throws<ArgumentException>(() => command.ExecuteBatch(new[] { "handle", Guid.NewGuid().ToString() }));
			ArgumentException e = Assert.Throws<ArgumentException>(() => command.ExecuteBatch(new[] { "1", Guid.NewGuid().ToString() }));
			Assert.Equal("The given object does not exist!", e.Message);
		}
	}
}
