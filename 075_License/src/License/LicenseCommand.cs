/*
 * Adds a help-menu command that opens the license dialog, but only while no project is open.
 * ExecuteBatch first checks that it got no arguments and that the engine has a frame. If a primary
 * project is loaded, it shows an information message and returns. Otherwise it shows LicenseForm
 * modally over the frame form, seeded with the currently stored license. Whatever the dialog
 * result, the shared LicenseInfo records that configuration was attempted. The stored license is
 * replaced only when the user confirms with OK and the entered key is valid.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Engine;

namespace License {
	[TypeGuid("{c3401edb-5a7a-4917-a557-d6c9db2fee51}")]
	public class LicenseCommand : IStandardCommand {

		public string[] BatchCommand => DummyBatchCommandIdentifiers;

		public Guid Category => HelpMenuCategory;

		public string Description => Strings.LicenseCommand_Description;

		public string Name => Strings.LicenseCommand_Caption;

		public string ToolTipText => Strings.LicenseCommand_Description;

		public bool Enabled => true;

		public System.Drawing.Icon SmallIcon => Resources.Key;

		public System.Drawing.Icon LargeIcon => SmallIcon;

		public void AddedToUI() { }

		public void RemovedFromUI() { }

		/// <summary>
		/// The command appears in normal menus and never in context menus.
		/// </summary>
		public bool IsVisible(bool isContextMenu) => !isContextMenu;

		/// <summary>Execute this command batch</summary>
		/// <param name="arguments">Array of arguments.</param>
		/// <exception cref="ArgumentNullException">Is thrown when <code>arguments</code> is <code>null</code>.</exception>
		/// <exception cref="BatchTooManyArgumentsException">Is thrown if too many arguments are provided.</exception>
		/// <exception cref="BatchInteractiveException">Is thrown if this command can not be run interactively.</exception>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand,Flags=System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		public void ExecuteBatch(string[] arguments) {

			if (arguments == null) {
				throw new ArgumentNullException(nameof(arguments));
			}

			if (arguments.Length != 0) {
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}

			// A null frame means there is no UI to host the modal dialog, so a non-interactive run
			// is rejected.
			if (AP.Deps.Engine.Frame == null) {
				throw new BatchInteractiveException(BatchCommand);
			}

			// Changing the license is refused while a project is open; the user is only informed,
			// with no exception.
			if (AP.Deps.Engine.Projects.PrimaryProject != null) {

				var message = string.Format(CultureInfo.InvariantCulture, Strings.LicenseForm_OpenedProject);
				AP.Deps.Engine.MessageService.Information(message);
				return;
			}

			using (var form = new LicenseForm()) {
				form.LicenseKey = new Key.LicenseKey(Key.SoftwareInformation.Instance.License);
				var result = form.ShowDialog(AP.Deps.FrameForm);
				// The cast requires the registered ILicenseInfo to be this module's LicenseInfo;
				// any other implementation makes it throw InvalidCastException.
				var license = (LicenseInfo)AP.Deps.LicenseInfo;
				// This is set after the dialog closes on every path, so a cancelled or invalid
				// entry still counts as an attempt.
				license.AlreadyTryConfigLicense = true;
				if (result == DialogResult.OK && form.LicenseKey.IsValid) {

					try {
						// If storing the new license throws InvalidOperationException, the error
						// is shown to the user instead of escaping ExecuteBatch.
						Key.SoftwareInformation.Instance.License = form.LicenseKey;
					} catch (InvalidOperationException) {
						AP.Deps.Engine.MessageService.Error(Strings.LicenseForm_LicenseUpdateError);
					}
				}
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
		public string[] CreateBatchArguments() => new string[] { };

		/// <summary>
		/// BatchCommand returns these names, and the batch exceptions receive them to identify the
		/// command.
		/// </summary>
		private static readonly string[] DummyBatchCommandIdentifiers = { "help", "license" };
		private static readonly Guid HelpMenuCategory = new Guid("{ab91ad5b-a221-457b-b0a7-04dec62342cb}");

	}
}
