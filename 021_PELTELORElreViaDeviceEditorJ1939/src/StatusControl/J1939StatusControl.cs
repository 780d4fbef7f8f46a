/*
 * Shows four J1939 lamp states (MIL, RSL, amber warning, protect) as LED bulbs while the PLC is
 * online. When the window handle is created, it finds the device's lamp parameter, creates an
 * online watch on each of its first four sub-elements and starts a 500 ms timer. Each tick decodes
 * every watched byte into a bulb state, or hides the lamp panel and shows the login label when the
 * PLC is not connected. Destroying the handle releases the watches and stops the timer, so the
 * watches live only as long as the handle.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.StatusControl
{
  public partial class J1939StatusControl : UserControl
  {
    readonly IConnectorEditorFrame _frame;

    /// <summary>
    /// Parameter id looked up in the host parameter set of the device's first connector; its
    /// sub-elements hold the lamp bytes.
    /// </summary>
    readonly long LAMPPARAMID = 7;
    /// <summary>
    /// Blink intervals passed to LedBulb.Blink for high-nibble commands 0 and 1 in SetLamp.
    /// </summary>
    readonly int SLOWFLASH = 1000;
    readonly int FASTFLASH = 250;

    private IDeviceObject _device = null;
    private IOnlineDevice _plcOnlineDevice = null;
    private IOnlineVarRef _MILVarRef = null;    //MIL
    private IOnlineVarRef _AWLVarRef = null;    //Amber warning
    private IOnlineVarRef _RSLVarRef = null;    //RSL
    private IOnlineVarRef _ProtectVarRef = null;    //Protect

    public J1939StatusControl(IConnectorEditorFrame frame)
    {
      InitializeComponent();
      _frame = frame;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      // Device lookups run here, not in the constructor; a missing device or PLC leaves the fields
      // null.
      _device = _frame.GetAssociatedDeviceObject(false);
      IDeviceObject plcDevice = _device != null ? J1939Helper.GetPLCDevice(_device) : null;
      _plcOnlineDevice = plcDevice != null ? APEnvironment.OnlineMgr.GetOnlineDevice(plcDevice.MetaObject.ObjectGuid) : null;

      if (_device != null)
      {
        IParameter mccLamps = _device.Connectors[0].HostParameterSet.GetParameter(LAMPPARAMID);
        if (mccLamps != null)
        {
          // Sub-element order is MIL, RSL, AWL, Protect, which differs from the order the fields
          // are declared in.
          _MILVarRef = (mccLamps.SubElements[0] as IDataElement2)?.CreateWatch();
          _RSLVarRef = (mccLamps.SubElements[1] as IDataElement2)?.CreateWatch();
          _AWLVarRef = (mccLamps.SubElements[2] as IDataElement2)?.CreateWatch();
          _ProtectVarRef = (mccLamps.SubElements[3] as IDataElement2)?.CreateWatch();
          ResumeMonitoring();
          // Direct call paints the lamps once before the first 500 ms interval elapses.
          timer1_Tick(null, null);
          timer1.Tick += timer1_Tick;
          timer1.Interval = 500;
          timer1.Start();
        }
        else
        {
          _lbLogin.Text = Strings.LampsNotSupported;
        }
      }
      base.OnHandleCreated(e);
    }

    private void ResumeMonitoring()
    {
      _MILVarRef?.ResumeMonitoring();
      _AWLVarRef?.ResumeMonitoring();
      _RSLVarRef?.ResumeMonitoring();
      _ProtectVarRef?.ResumeMonitoring();
    }

    private void ReleaseMonitoring()
    {
      _MILVarRef?.Release();
      _MILVarRef = null;
      _AWLVarRef?.Release();
      _AWLVarRef = null;
      _RSLVarRef?.Release();
      _RSLVarRef = null;
      _ProtectVarRef?.Release();
      _ProtectVarRef = null;
    }

    private void timer1_Tick(object sender, EventArgs e)
    {
      try
      {
        // Any exception in the tick, including one from a null online device or watch, is
        // swallowed, so the rest of the display stays as last set.
        if (_plcOnlineDevice.IsConnected)
        {
          byte result = 0;
          // A watch not in Normal state is skipped, so its bulb keeps its previous state.
          if(_MILVarRef.State == VarRefState.Normal)
          {
            result = Convert.ToByte(_MILVarRef.Value);
            SetLamp(result, _MIL);
          }

          if (_AWLVarRef.State == VarRefState.Normal)
          {
              result = Convert.ToByte(_AWLVarRef.Value);
              SetLamp(result, _AWL);
          }

          if (_RSLVarRef.State == VarRefState.Normal)
          {
              result = Convert.ToByte(_RSLVarRef.Value);
              SetLamp(result, _RSL);
          }

          if (_ProtectVarRef.State == VarRefState.Normal)
          {
              result = Convert.ToByte(_ProtectVarRef.Value);
              SetLamp(result, _Protect);
          }

          _lbLogin.Visible = false;
          _pnlLamps.Visible = true;
          
        }
        else
        {
          _MIL.Blink(0);
          _AWL.Blink(0);
          _RSL.Blink(0);
          _Protect.Blink(0);
          _pnlLamps.Visible = false;
          _lbLogin.Visible = true;
        }
      }
      catch
      { }
    }

    private void SetLamp(byte LampValue, LedBulb bulb)
    {
      // A nonzero low nibble enables the lamp and the high nibble selects the mode. Examples: 0x21
      // gives cmd 2, so bulb.On is set; 0x05 gives cmd 0, a slow blink; 0x10 has a low nibble of
      // 0, so cmd becomes 3 and Blink(0) is called.
      bool frequency = (LampValue & 0x0F) != 0;
      byte cmd = (byte)(LampValue >> 4);
      if (frequency == false)//0:SLOWFLASH 1:FASTFLASH 2:ON 3:OFF
        cmd = (byte)3;
      switch (cmd)
      {
        case (byte)0:
          bulb.Blink(SLOWFLASH);
          break;
        case (byte)1:
          bulb.Blink(FASTFLASH);
          break;
        default:
          if (frequency == true)
            bulb.On = true;
          else
            bulb.Blink(0);
          break;
      }
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      ReleaseMonitoring();
      // Tick is unsubscribed only while the timer is running; the timer is disabled in either
      // case.
      if (timer1.Enabled == true)
      {
        timer1.Tick -= new EventHandler(timer1_Tick);
      }
      timer1.Enabled = false;
      base.OnHandleDestroyed(e);
    }
  }
}
