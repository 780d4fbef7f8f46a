using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_object_directory.htm")]
    public partial class FormConflictedObject : Form
    {
        /// <summary>
        /// Answer from the dialog where apply to all was checked; returned while ApplyToAll stays
        /// set.
        /// </summary>
        DialogResult _ApplyToAllResult;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FormConflictedObject()
        {
            InitializeComponent();
            _icon.Image  = SystemIcons.Warning.ToBitmap();
        }

        /// <summary>
        /// shows conflicted object dialog for single or multi objects
        /// <param name="eConflict">reason for conflict</param>
        /// <param name="ConflictedObject">object that causes the conflict</param>
        /// <param name="uiConflicts">total number of conflicts</param>
        /// <param name="owner">owner window of the dialog</param>
        /// <param name="stParams">parameters for object</param>
        /// <returns>user response</returns>
        /// </summary>
        public DialogResult ShowConflictedObjectDialog(ObjectDictionary.Conflicts eConflict,
                                                       IODObject ConflictedObject, 
                                                       uint uiConflicts,
                                                       IWin32Window owner,
                                                       params string [] stParams)
        {
            // Counts the conflicts left after this one, which the checkbox offers to cover. For
            // example, 5 conflicts give 4, and a single conflict gives 0, which disables the
            // checkbox.
            uint uiNumConflicts = uiConflicts == 1? 0 : uiConflicts -1;

            //check checkbox availability
            _chkApplyToAll.Enabled = uiNumConflicts != 0;
            _chkApplyToAll.Text = String.Format(Strings.ApplyToAll, uiNumConflicts);
            
            // A sub-object shows as its index, "sub" and two hex digits, so index 0x1018 with
            // sub-index 1 reads "1018sub01". A negative SubIndex shows only the index. A conflict
            // value not listed here keeps the previous message text.
            switch (eConflict)
            {
                    //User wants to add object that already have same Index (and SubIndex)
                case Conflicts.DUPLICATE_OBJECT:
                    if (ConflictedObject.SubIndex >= 0)
                        _lbMessageLabel.Text = string.Format(Strings.ObjectReplacingQuestion, ConflictedObject.Index.ToString("X4") + "sub" + ConflictedObject.SubIndex.ToString("X2"));
                    else
                        _lbMessageLabel.Text = string.Format(Strings.ObjectReplacingQuestion, ConflictedObject.Index.ToString("X4"));
                    break;

                //user want to delete Object but there are subobjects attached to it
                case ObjectDictionary.Conflicts.SUBOBJECTS_DELETE_REQUEST:
                    _lbMessageLabel.Text = string.Format(Strings.AllSubObjectsDeleteQuestion, ConflictedObject.Index.ToString("X4"));
                    break;

                    //conflicts when adding SDO that out of range of other SDOs
                case ObjectDictionary.Conflicts.SDORANGE_OBJECT:
                    if (ConflictedObject.SubIndex >= 0)
                        _lbMessageLabel.Text = string.Format(Strings.SDORangeWarning, ConflictedObject.Index.ToString("X4") + "sub" + ConflictedObject.SubIndex.ToString("X2"));
                    else
                        _lbMessageLabel.Text = string.Format(Strings.SDORangeWarning, ConflictedObject.Index.ToString("X4"));
                    break;

                   //user tries to delete device object that is used by PDO Mapping
                case ObjectDictionary.Conflicts.IORANGE_OBJECT:
                    if (ConflictedObject.SubIndex >= 0)
                        _lbMessageLabel.Text = string.Format(Strings.IoRangeWarning, ConflictedObject.Index.ToString("X4") + "sub" + ConflictedObject.SubIndex.ToString("X2"));
                    else
                        _lbMessageLabel.Text = string.Format(Strings.IoRangeWarning, ConflictedObject.Index.ToString("X4"));
                    break;

                    //user wants to delete mandatory object
                case ObjectDictionary.Conflicts.MANDATORY_OBJECT:
                    if (ConflictedObject.SubIndex >= 0)
                        _lbMessageLabel.Text = string.Format(Strings.MandatoryObjectWarning, ConflictedObject.Index.ToString("X4") + "sub" + ConflictedObject.SubIndex.ToString("X2"));
                    else
                        _lbMessageLabel.Text = string.Format(Strings.MandatoryObjectWarning, ConflictedObject.Index.ToString("X4"));
                    break;

                // Needs at least one entry in stParams, which fills the first placeholder of the
                // message.
                case ObjectDictionary.Conflicts.MISSING_MAPPED_OBJECTS:
                    if (ConflictedObject.SubIndex >= 0)
                        _lbMessageLabel.Text = string.Format(Strings.MissingMappedObjects, stParams[0], ConflictedObject.Index.ToString("X4") + "sub" + ConflictedObject.SubIndex.ToString("X2"));
                    else
                        _lbMessageLabel.Text = string.Format(Strings.MissingMappedObjects, stParams[0], ConflictedObject.Index.ToString("X4"));
                    break;
            }

            // Once apply to all is set, later calls return the remembered answer without showing
            // the dialog, until ResetApplyToAll is called. The message text above is still
            // updated.
            if(ApplyToAll)
                return _ApplyToAllResult;

            // Yes and No come from the buttons; closing the window any other way yields Cancel.
            DialogResult result = ShowDialog(owner);

            // The answer is stored only when the box is checked, so later calls can replay it.
            if (_chkApplyToAll.Checked)
            {
                ApplyToAll = true;
                _ApplyToAllResult = result;
            }

            return result;
        }

        /// <summary>
        /// Gets or sets value indicating whether apply same solution to all the objects.
        /// </summary>
        /// <remarks>After <see cref="ShowConflictedObjectDialog"/> is called this property will indicated whether user has selected <b>apply to all</b>.</remarks>
        public bool ApplyToAll
        {
            get;
            private set;
        }


        /// <summary>
        /// Resets the <see cref="ApplyToAll"/> flag.
        /// </summary>
        public void ResetApplyToAll()
        {
            this.ApplyToAll = false;
        }
    }
}
