/*
 * Registers the CFC option page under the Visualization options root and supplies its name,
 * description and icons. CreateControl builds an OptionControl, and Save hands the same control
 * back to write its values to the options.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{81F76C90-BDAD-4f44-A345-2C4EB9A3AA68}")]
	public class OptionEditor : IOptionEditor
	{

		#region IOptionEditor Members

		public OptionRoot OptionRoot
		{
			get { return OptionRoot.Visualization; }
		}

		public string Name
		{
			get { return Strings.OptionEditor_Name ; }
		}

		public string Description
		{
			get { return Strings.OptionEditor_Description ; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.CFCEditor.Resources.CFCSmall.ico"); }
		}

		public Icon LargeIcon
		{
			// The small icon is reused, so both sizes show the same image.
			get { return SmallIcon; }
		}

		public Control CreateControl()
		{
			return new OptionControl();
		}

		/// <summary>
		/// The cast throws if the control is not an OptionControl. The method always reports
		/// success and leaves stMessage and failedControl unchanged.
		/// </summary>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			OptionControl ctrl = (OptionControl)control;
			ctrl.Save();
			return true;
		}

		#endregion
	}
}
