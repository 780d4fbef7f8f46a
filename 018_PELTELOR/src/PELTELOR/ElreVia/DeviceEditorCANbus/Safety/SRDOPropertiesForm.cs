/*
 * Lets the user edit one SRDO's COB-ID, refresh time, SCT and SRVT in a dialog. The constructor
 * loads the SRDO's values into the spin controls, and every value change reruns CheckInput, which
 * validates a temporary SRDO built from the control values against the assigned COB-IDs and the
 * bus cycle time, then marks each failing control on the error provider. The second COB-ID is
 * derived from the first and shown read-only. OK writes the control values back into the SRDO,
 * then closes only if the first COB-ID shows no error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
   [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_srdos.htm")]
   public partial class SRDOPropertiesForm : Form
   {
      /// <summary>
      /// COB-IDs already in use, handed to CheckSRDO so it can validate the first COB-ID against
      /// them.
      /// </summary>
      private readonly SortedList<uint, List<SRDO>> _lAssignedCOBIDs;
      /// <summary>
      /// Bus cycle time in microseconds, while the spin controls hold milliseconds.
      /// </summary>
      private readonly long _lBusCycleInUs;
      private readonly SRDO _srdo;

      public SRDOPropertiesForm(SortedList<uint, List<SRDO>> lAssignedCOBIDs, SRDO srdo, long lBusCycleInUs)
      {
         InitializeComponent();
         _lBusCycleInUs = lBusCycleInUs;
         _srdo = srdo;
         _lAssignedCOBIDs = lAssignedCOBIDs;

         // If the control rejects the stored COB-ID, the exception is swallowed and the control
         // keeps its designer default of 257.
         try
         {
            _numCOBID1.Value = _srdo.COBID1;
         }
         catch
         {
         }

         UpdateCOBID2();

         _numRefreshTime.Value = _srdo.RefreshTime;
         _numSCT.Value = _srdo.SCT;
         _numSRVT.Value = _srdo.SRVT;

         _numCOBID1.Enabled = !srdo.IsCOBID1ReadOnly;
         _numRefreshTime.Enabled = !srdo.IsRefreshTimeReadonly;
         _numSCT.Enabled = !srdo.IsSCTReadonly;
         _numSRVT.Enabled = !srdo.IsSRVTReadOnly;

         // Hooks the inner edit control's text so COB-ID 2 follows what is typed before the value
         // is committed.
         _numCOBID1.Controls[1].TextChanged += SRDOPropertiesForm_TextChanged;

         // Shows any validation errors as soon as the dialog opens.
         CheckInput();

         //Tooltips
         _toolTip.SetToolTip(_numCOBID1, Strings.COBID1Tooltip);
         _toolTip.SetToolTip(_numCOBID2, Strings.COBID2Tooltip);

         string refreshTimeTooltip = Strings.RefreshTimeTooltip;
         if (_srdo.Direction == InformationDirection.RX)
         {
            refreshTimeTooltip += "\r\n" + Strings.RefreshTimeRxInputHint;
            // The bus cycle is converted to whole milliseconds by integer division, e.g. 2500 µs
            // gives 2.
            refreshTimeTooltip = String.Format(refreshTimeTooltip, lBusCycleInUs /1000);
            _toolTip.SetToolTip(_numRefreshTime, refreshTimeTooltip);
         }
         else _toolTip.SetToolTip(_numRefreshTime, refreshTimeTooltip);

         string sctTooltip = Strings.SCTTooltip;
         if (_srdo.Direction == InformationDirection.TX)
         {
            sctTooltip += "\r\n" + Strings.SCTTxInputHint;
            sctTooltip = String.Format(sctTooltip, lBusCycleInUs/1000);
         }
         
         _toolTip.SetToolTip(_numSCT, sctTooltip);
         _toolTip.SetToolTip(_numSRVT, Strings.SRVTTooltip);
      }

      #region EventHandlers

      private void _btOK_Click(object sender, EventArgs e)
      {
         if (_srdo.COBID1 != (uint) _numCOBID1.Value)
            _srdo.COBID1 = (uint) _numCOBID1.Value;
         _srdo.RefreshTime = (ushort) _numRefreshTime.Value;
         _srdo.SCT = (ushort) _numSCT.Value;
         _srdo.SRVT = (byte) _numSRVT.Value;

         // Only the first COB-ID's error decides whether the dialog closes; errors on the other
         // fields do not block OK.
         var errorText = _errorProvider.GetError(_numCOBID1);

         if (errorText == "")
         {
            Close();
            DialogResult = DialogResult.OK;
         }
         else
         {
            _errorProvider.SetError(_numCOBID1, null);
            _errorProvider.SetError(_numCOBID1, errorText);
         }
      }

      private void _numCobId1_ValueChanged(object sender, EventArgs e)
      {
         // The arrows step by 2 from an odd value and by 1 from an even one, e.g. 257 goes to 259,
         // while 258 goes to 259.
         if (_numCOBID1.Value%2 != 0)
            _numCOBID1.Increment = 2;
         else 
            _numCOBID1.Increment = 1;
         UpdateCOBID2();
         CheckInput();
      }
      
      private void _numRefreshTime_ValueChanged(object sender, EventArgs e)
      {
         CheckInput();
      }
      
      private void _numSCT_ValueChanged(object sender, EventArgs e)
      {
         CheckInput();
      }
      
      private void _numSRVT_ValueChanged(object sender, EventArgs e)
      {
         CheckInput();
      }
      
      private void CheckInput()
      {
         if (_srdo != null)
         {
            UpdateIncrements();

            // A fresh SRDO is checked, so validation never changes _srdo before OK. Identity
            // fields come from _srdo and the edited values come from the controls.
            CheckSRDO check = new CheckSRDO(new SRDO(Guid.Empty)
            {
               Type = _srdo.Type,
               Enabled = _srdo.Enabled,
               DeviceGuid = _srdo.DeviceGuid,
               CommObjectIndex = _srdo.CommObjectIndex,
               COBID1 = (uint) _numCOBID1.Value,
               RefreshTime = (ushort) _numRefreshTime.Value,
               SCT = (ushort) _numSCT.Value,
               SRVT = (byte) _numSRVT.Value
            });
            check.BusCycleTime = _lBusCycleInUs;
            check.COBIDs = _lAssignedCOBIDs;

            CanErrors ex = check.CheckCOBID();
            if (ex != null)
            {
               // Each check sets or clears the error on its own control, and an empty string
               // removes the icon.
               _errorProvider.SetError(_numCOBID1, ex.ErrorProviderText);
            }
            else
            {
               _errorProvider.SetError(_numCOBID1, "");
            }
            ex = check.CheckRefreshTime();
            if (ex != null)
            {
               _errorProvider.SetError(_numRefreshTime, ex.ErrorProviderText);
            }
            else
            {
               _errorProvider.SetError(_numRefreshTime, "");
            }
            ex = check.CheckSCT();
            if (ex != null)
            {
               _errorProvider.SetError(_numSCT, ex.ErrorProviderText);
            }
            else
            {
               _errorProvider.SetError(_numSCT, "");
            }
            ex = check.CheckSRVT();
            if (ex != null)
            {
               _errorProvider.SetError(_numSRVT, ex.ErrorProviderText);
            }
            else
            {
               _errorProvider.SetError(_numSRVT, "");
            }
         }
      }
      private void SRDOPropertiesForm_TextChanged(object sender, EventArgs e)
      {
         UpdateCOBID2();
      }

#endregion

      #region helperFunctions

      private void UpdateCOBID2()
      {
         // Parses the edit text through the IEC converter, so typed literals are read before the
         // control commits them.
         var iecCon = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
         try
         {
            object value;
            TypeClass typeClass;
            iecCon.GetInteger(_numCOBID1.Controls[1].Text, out value, out typeClass);
            _numCOBID2.Value = Convert.ToDecimal(value);
            // COB-ID 2 is COB-ID 1 plus one unless COB-ID 1 is zero, e.g. 0x101 gives 0x102. Parse
            // failures are swallowed, and so is any value above the control's maximum; either
            // leaves the previous value in place.
            if (_numCOBID2.Value != 0)
               _numCOBID2.Value += 1;
         }
         catch
         {
         }
      }

      private void UpdateIncrements()
      {
         long cycleTime = 10000;
         // A bus cycle of zero falls back to 10000 µs.
         if (_lBusCycleInUs != 0)
            cycleTime = _lBusCycleInUs;
         // The step reaches the next multiple of the bus cycle. With a 10000 µs cycle, 12 ms gives
         // (10000 − 2000) / 1000 = 8, so the next value is 20. An exact multiple such as 20 steps
         // a full 10.
         _numRefreshTime.Increment = (cycleTime - ((_numRefreshTime.Value * 1000) % cycleTime)) / 1000;
         _numSCT.Increment = (cycleTime - ((_numSCT.Value * 1000) % cycleTime)) / 1000;
         _numSRVT.Increment = 1;
      }

      #endregion
   }
}
