/*
 * Dialog that edits one SRDO mapping, the pair of a plain and an inverse data object, on a working
 * copy. SetFormData clones or creates the mapping, builds a tree model with one label row for each
 * half and shows it fully expanded; GetFormData returns that copy. After each accepted edit or
 * Delete key, the form fills in a missing partner object where it can and reruns CheckInput.
 * CheckInput disables OK on any error and otherwise shows a warning or the OK message.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	/// <summary>
	/// Eigenschaftendialog für SRDO-Mappings
	/// </summary>
	[AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_srdos.htm")]
	public partial class SRDOMappingForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// This is the working copy, either a clone of the mapping passed to SetFormData or a new
		/// mapping for the SRDO.
		/// </summary>
		SRDOMapping _mapping = null;
		SRDOMappingNodeModel _model = null;
		CANopenSafetyEditor _editor = null;
		/// <summary>
		/// These are the label rows of both halves; CheckInput reads each one's single child to get
		/// the displayed data type.
		/// </summary>
		SRDOMappingLabelNode inversenode = null;
		SRDOMappingLabelNode plainnode = null;
		public SRDOMappingForm()
		{
            InitializeComponent();
		}
		
		public SRDOMapping GetFormData()
		{
			return _mapping;
		}
		
		public void SetFormData(CANopenSafetyEditor editor, SRDO srdo, SRDOMapping mapping)
		{
            // SetFormData must run before the dialog is used, because the event handlers and
            // CheckInput rely on the fields set here.
            _model = new SRDOMappingNodeModel(this._MappingView, editor);

			if (mapping == null)
			{
				_mapping = new SRDOMapping(srdo);
			}
			else
			{
				// Because the dialog edits a clone, replacing the plain or inverse object here
				// does not replace it in the mapping that was passed in.
				_mapping = mapping.Clone() as SRDOMapping;
			}
			
            // The plain row is added first, so it is the first root row and the inverse row is the
            // second.
            plainnode = _model.AddSRDOMapping(true, _mapping);
            inversenode = _model.AddSRDOMapping(false, _mapping);

            this._MappingView.Model = _model;
            // A read-only SRDO makes the whole view read-only and replaces the hint text.
            this._MappingView.ReadOnly = srdo.IsMappingReadOnly;
            if (this._MappingView.ReadOnly)
            {
                _lbText.Text = Strings.SRDOMappingReadOnly;
            }

			_MappingView.ExpandAll();
			_MappingView.Refresh();
			_editor = editor;

            // Runs once at the start, so OK is already disabled for an empty mapping.
            CheckInput();
		}

		private void _MappingView_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
		{
			// When only one half is set, the other half is proposed from the object dictionary so
			// the user need not pick both. The view is rebuilt after each change.
			if (_mapping.PlainObject != null && _mapping.InverseObject == null)
			{
				_mapping.InverseObject = _mapping.GetSuitableInverseObject(_editor.OD);
				UpdateView();
			}
			
			if (_mapping.PlainObject == null && _mapping.InverseObject != null)
			{
				_mapping.PlainObject = _mapping.GetSuitablePlainObject(_editor.OD);
				UpdateView();
			}

            CheckInput();
		}
		
		private void UpdateView()
		{
            // The structure change is raised with no parent node, and the rows are expanded again
            // afterwards.
            _model.RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
            _MappingView.ExpandAll();
		}

		private void _MappingView_BeforeCollapse(object sender, TreeTableViewCancelEventArgs e)
		{
			// Rows can never be collapsed, so each label row always shows its object row.
			e.Cancel = true;
		}

        private void CheckInput()
        {
            // The data type comes from the first child of each label row; a missing child or a
            // non-string value gives an empty string.
            string PlainDataType = (plainnode.GetChild(0) as SRDOMappingNode)?.GetValue(SRDOMappingNodeModel.COLUMN_DATATYPE) as string ??string.Empty;
            string InverseDataType = (inversenode.GetChild(0) as SRDOMappingNode)?.GetValue(SRDOMappingNodeModel.COLUMN_DATATYPE) as string ?? string.Empty;

            // Errors take precedence: on an error OK is disabled and warnings are skipped.
            // GetWarnings also relies on both objects being set, which GetErrors has confirmed by
            // then.
            string Errors = GetErrors(PlainDataType, InverseDataType);
            if (!string.IsNullOrEmpty(Errors))
            {
                this._btOK.Enabled = false;
                _pictureBox.Image = IconHelper.sErrorBmpSmall;
                _lblError.Text = Errors;
                return;
            }
            
            string Warnings = GetWarnings(PlainDataType, InverseDataType);
            this._btOK.Enabled = true;
            if (!string.IsNullOrEmpty(Warnings))
            {
                _pictureBox.Image = IconHelper.sWarningBmpSmall;
                _lblError.Text = Warnings;
                return;
            }

            _lblError.Text = Strings.ConfigurationOK;
            _pictureBox.Image = IconHelper.sOKBmpSmall;
        }

        private string GetErrors(string stPlainDataType, string stInverseDataType)
        {
            string st;
            // Only the results of the two type checks are used here; the type name written to st
            // is ignored.
            bool PlainDataTypeIsSafe = SRDOHelper.CheckSafetyDataType(stPlainDataType, out st);
            bool InverseDataTypeIsSafe = SRDOHelper.CheckSafetyDataType(stInverseDataType, out st);

            // The checks run in a fixed order and only the first failure is reported. The order is
            // no object, no inverse object, no plain object, the same entry twice, different bit
            // lengths, then non-safety data types.
            if (this._mapping.PlainObject == null && this._mapping.InverseObject == null)
            {
                return Strings.NoMappingObjectSet;
            }
            if (this._mapping.PlainObject != null && this._mapping.InverseObject == null)
            {
                return Strings.NoInverseDataObject;
            }
            if (this._mapping.PlainObject == null && this._mapping.InverseObject != null)
            {
                return Strings.NoPlainDataObject;
            }
            if (this._mapping.PlainObject.ODMappingEntry == this._mapping.InverseObject.ODMappingEntry)
            {
                return Strings.SRDOMappingSameObjects;
            }
            if (this._mapping.PlainObject.uiLength != this._mapping.InverseObject.uiLength)
            {
                return Strings.SRDOMappingLengthMismatch;
            }
            if (!PlainDataTypeIsSafe || !InverseDataTypeIsSafe)
            {
                return Strings.NoSafetyDatatypes;
            }
            return string.Empty;
        }

        private string GetWarnings(string stPlainDataType, string stInverseDataType)
        {
            // The object's bit length plus the parent's current bit data length must stay within
            // 64. For example, a 16-bit object with 56 bits already present gives 72 and a
            // warning.
            if (this._mapping.PlainObject.uiLength + this._mapping.Parent.BitDataLength > 64)
            {
                return Strings.SRDOMappingTooLarge;
            }
            // The type names are compared ignoring case.
            if (!stPlainDataType.Equals(stInverseDataType, StringComparison.InvariantCultureIgnoreCase))
            {
                return Strings.SRDOMappingDatatypeMismatch;
            }
            // Without an object dictionary no size comparison is made; a length that differs from
            // the dictionary bit size is only a warning.
            ODObject odobject = this._model.Editor.OD?.GetObject((int)this._mapping.PlainObject.uiIndex, (byte)this._mapping.PlainObject.usSubIndex);
            if (odobject != null && odobject.uiBitSize != this._mapping.PlainObject.uiLength)
            {
                return string.Format(Strings.SizeMismatchBetweenSRDOMappingAndObject, this._mapping.PlainObject.uiLength, odobject.uiBitSize);
            } 

            return string.Empty;
        }

        private void _MappingView_KeyDown(object sender, KeyEventArgs e)
        {
           // Delete clears the plain or inverse object of each selected object row, depending on
           // its label row; selected label rows are skipped. The input is rechecked after any
           // Delete key.
           if (e.KeyCode == Keys.Delete)
           {
                foreach (TreeTableViewNode node in this._MappingView.SelectedNodes)
                {
                    ITreeTableNode modelNode = this._MappingView.GetModelNode(node);
                    
                    if (modelNode is SRDOMappingNode)
                    {
                        SRDOMappingLabelNode label = (modelNode as SRDOMappingNode).Parent as SRDOMappingLabelNode;
                        if (label != null)
                        {
                            if (label.IsPlainObject)
                            {
                                label.SRDOMapping.PlainObject = null;
                            }
                            else
                            {
                                label.SRDOMapping.InverseObject = null;
                            }
                        }

                        this._model.RaiseChanged(new TreeTableModelEventArgs(modelNode.Parent, 0, modelNode));
                    }
                }
                this.CheckInput();
           }
        }
    }
}
