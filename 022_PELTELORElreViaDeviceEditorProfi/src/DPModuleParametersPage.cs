/*
 * A module page that shows the module's configuration data as read-only hex and the total byte
 * lengths of its inputs and outputs, with an embedded user-parameter control below them. All
 * values come from the helper taken from the factory at construction. Reload recomputes the three
 * fields and reloads the user-parameter control. UpdateParameter refreshes only the field that
 * matches a changed top-level parameter, or the user-parameter control when that component of the
 * extended parameter data changes. Going online disables the user-parameter control, and Save
 * forwards the commit choice to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Target;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// The parameter page of a module
	/// </summary>
	[AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/_pbdp_edt_module_general.htm")]
	[AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/ProfibusDP_module_parameter.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceProfibusDP.Editor.chm::/DP_Parameters_of_a_DP_module.htm")]
	public class DPModuleParametersPage : UserControl, IDPEditorPage
	{
		#region Fields

		private GroupBox _infoGroup;
		private Label _configLabel;
		private TextBox _config;
		private TextBox _inputLength;
		private Label _inputLengthLabel;
		private TextBox _outputLength;
		private Label _outputLengthLabel;
		private UserParameterControl _userParameter;
		private System.ComponentModel.Container components = null;

		private DPEditorPageHelper _helper;
		/// <summary>
		/// Only stored here; the setter also toggles the user-parameter control.
		/// </summary>
		private bool _IsOnline;

		#endregion

		#region Constructor

		internal DPModuleParametersPage(IConnectorEditor editor, IUsrPrmFactory factory)
		{
			// Designer setup must run first so that the user-parameter control exists when its
			// factory is assigned.
			InitializeComponent();
			_helper = factory.Helper;
			_userParameter.Factory = factory;
		}

		#endregion

		#region IEditorPage Member

		public string PageName
		{
			get { return Strings.DPParametersPage_Name; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public string PageIdentifier
		{
			get { return "DPModuleParametersPage"; }
		}

		#endregion

		#region IEditorPageAppearance2 Member

		public bool HasOnlineMode
		{
			get { return false;  }
		}

		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				// A new list on each call, containing only the user-parameter control.
				return new List<Control>(new Control[] { _userParameter });
			}
		}

		#endregion

		#region IDPEditorPage

		public bool IsOnline
		{
			get { return _IsOnline; }
			set
			{
				_IsOnline = value;
				// The control is enabled exactly when the page is offline.
				_userParameter.EnableControl(!_IsOnline);
			}
		}

		public void Reload()
		{
			InitControls();
			_userParameter.Reload();
		}

		public void Save(bool bCommit)
		{
			_userParameter.EndEdit(!bCommit);
		}

		public void UpdateParameter(IParameter parameter, IDataElement dataelement, string[] path)
		{
			// With no path, the parameter id picks which field to refresh. Ids other than these
			// three change nothing.
			if (path == null || path.Length == 0)
			{
				if (parameter.Id == ModuleParams.ConfigData.Id)
				{
					// Reads the new value from the passed parameter rather than from the helper.
					byte[] arrayConfig = ParameterUtil.GetByteArray(parameter.Value);
					_config.Text = ParameterUtil.ByteArrayToHexString(arrayConfig);
					return;
				}
				if (parameter.Id == ModuleParams.NumberOfInputs.Id)
				{
					int inLength = 0;
					IParameter input = null;
					int numberInputs = 0;

					// The count selects that many consecutive ids starting at Input.Id. For
					// example, a count of 3 sums the byte sizes of Input.Id, Input.Id + 1 and
					// Input.Id + 2.
					numberInputs = (int)ParameterUtil.GetNumeric(parameter.Value);
					for (int i = 0; i < numberInputs; i++)
					{
						input = _helper.GetParameter(ModuleParams.Input.Id + i, false);
						// An id with no parameter is skipped, and the loop continues with the next
						// id.
						if (input != null)
							inLength += ParameterUtil.ByteSizeFromBitSize(input.GetBitSize());
					}
					_inputLength.Text = String.Format(Strings.DPModule_Length_Format, inLength.ToString("d"));
					return;
				}
				if (parameter.Id == ModuleParams.NumberOfOutputs.Id)
				{
					int outLength = 0;
					IParameter output = null;
					int numberOutputs = 0;

					numberOutputs = (int)ParameterUtil.GetNumeric(parameter.Value);
					for (int i = 0; i < numberOutputs; i++)
					{
						output = _helper.GetParameter(ModuleParams.Output.Id + i, false);
						if (output != null)
							outLength += ParameterUtil.ByteSizeFromBitSize(output.GetBitSize());
					}
					_outputLength.Text = String.Format(Strings.DPModule_Length_Format, outLength.ToString("d"));
					return;
				}
			}
			else if (path != null && path.Length == 1)
			{
				// Only a change to the user-parameter component of the extended parameter data
				// refreshes the control. Other single-element paths and longer paths are ignored.
				if (parameter.Id == ModuleParams.ExtPrmData.Id && 
					parameter.HasSubElements && path[0] == UsrPrmDataComponents.userParameter.Name)
				{
					_userParameter.Update();
				}
			}
		}

		#endregion

		#region Messages

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		private void InitControls()
		{
			// Missing configuration data leaves the field empty. A missing count parameter leaves
			// its length at 0.
			IParameter config = _helper.GetParameter(ModuleParams.ConfigData.Id, false);
			if (config != null)
			{
				byte[] arrayConfig = ParameterUtil.GetByteArray(config.Value);
				_config.Text = ParameterUtil.ByteArrayToHexString(arrayConfig);
			}
			else
				_config.Text = String.Empty;

			// Same summation as in UpdateParameter, but the counts are read from the helper.
			int inLength = 0;
			IParameter input = null;
			int numberInputs = 0;
			config = _helper.GetParameter(ModuleParams.NumberOfInputs.Id, false);

			if (config != null)
			{
				numberInputs = (int)ParameterUtil.GetNumeric(config.Value);
				for (int i = 0; i < numberInputs; i++)
				{
					input = _helper.GetParameter(ModuleParams.Input.Id + i, false);
					if (input != null)
						inLength += ParameterUtil.ByteSizeFromBitSize(input.GetBitSize());
				}
			}
			// Shown through the localized format string with the byte total as a plain decimal.
			_inputLength.Text = String.Format(Strings.DPModule_Length_Format, inLength.ToString("d"));

			int outLength = 0;
			IParameter output = null;
			int numberOutputs = 0;
			config = _helper.GetParameter(ModuleParams.NumberOfOutputs.Id, false);

			if (config != null)
			{
				// Each output id adds its bit size converted to bytes; missing ids add nothing.
				numberOutputs = (int)ParameterUtil.GetNumeric(config.Value);
				for (int i = 0; i < numberOutputs; i++)
				{
					output = _helper.GetParameter(ModuleParams.Output.Id + i, false);
					if (output != null)
						outLength += ParameterUtil.ByteSizeFromBitSize(output.GetBitSize());
				}
			}
			_outputLength.Text = String.Format(Strings.DPModule_Length_Format, outLength.ToString("d"));
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DPModuleParametersPage));
			this._infoGroup = new System.Windows.Forms.GroupBox();
			this._config = new System.Windows.Forms.TextBox();
			this._configLabel = new System.Windows.Forms.Label();
			this._inputLength = new System.Windows.Forms.TextBox();
			this._inputLengthLabel = new System.Windows.Forms.Label();
			this._outputLength = new System.Windows.Forms.TextBox();
			this._outputLengthLabel = new System.Windows.Forms.Label();
			this._userParameter = new UserParameterControl();
			this._infoGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// _infoGroup
			// 
			resources.ApplyResources(this._infoGroup, "_infoGroup");
			this._infoGroup.Controls.Add(this._config);
			this._infoGroup.Controls.Add(this._configLabel);
			this._infoGroup.Controls.Add(this._inputLength);
			this._infoGroup.Controls.Add(this._inputLengthLabel);
			this._infoGroup.Controls.Add(this._outputLength);
			this._infoGroup.Controls.Add(this._outputLengthLabel);
			this._infoGroup.Name = "_infoGroup";
			this._infoGroup.TabStop = false;
			// 
			// _config
			// 
			resources.ApplyResources(this._config, "_config");
			this._config.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._config.Name = "_config";
			this._config.ReadOnly = true;
			// 
			// _configLabel
			// 
			resources.ApplyResources(this._configLabel, "_configLabel");
			this._configLabel.Name = "_configLabel";
			// 
			// _inputLength
			// 
			resources.ApplyResources(this._inputLength, "_inputLength");
			this._inputLength.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._inputLength.Name = "_inputLength";
			this._inputLength.ReadOnly = true;
			// 
			// _inputLengthLabel
			// 
			resources.ApplyResources(this._inputLengthLabel, "_inputLengthLabel");
			this._inputLengthLabel.Name = "_inputLengthLabel";
			// 
			// _outputLength
			// 
			resources.ApplyResources(this._outputLength, "_outputLength");
			this._outputLength.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._outputLength.Name = "_outputLength";
			this._outputLength.ReadOnly = true;
			// 
			// _outputLengthLabel
			// 
			resources.ApplyResources(this._outputLengthLabel, "_outputLengthLabel");
			this._outputLengthLabel.Name = "_outputLengthLabel";
			// 
			// _userParameter
			// 
			resources.ApplyResources(this._userParameter, "_userParameter");
			this._userParameter.Name = "_userParameter";
			// 
			// DPModuleParametersPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._userParameter);
			this.Controls.Add(this._infoGroup);
			this.Name = "DPModuleParametersPage";
			this._infoGroup.ResumeLayout(false);
			this._infoGroup.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}

}
