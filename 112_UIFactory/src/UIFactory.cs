/*
 * Creates the plug-in's progress form, Modbus pages and Modbus editor forms behind the IUIFactory
 * interface. Each method returns a new instance of a concrete type. The two editor-form methods
 * pass the given parameter straight to the form's constructor. The factory keeps no state, so
 * every call yields a separate object owned by the caller.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using UIFactory.Modbus;

namespace UIFactory
{
    #region Declarations

    /// <summary>
    /// UI factory object for creating UI components of the plug-in.
    /// </summary>
    [TypeGuid("{c3a0efa9-58a2-48f8-862b-f1ca671c99c8}")]
    public sealed class UIFactory : IUIFactory
    {
        public IWaitProgressForm CreateWaitProgressForm()
        {
            return new WaitProgressForm();
        }

        public IModbusChannelPage CreateModbusChannelPage()
        {
            return new ModbusChannelPage();
        }

        public IModbusChannelEditorForm CreateModbusChannelEditorForm(IParameter parameter)
        {
            return new ModbusChannelEditorForm(parameter);
        }

        public IModbusInitPage CreateModbusInitPage()
        {
            return new ModbusInitPage();
        }

        public IModbusInitEditorForm CreateModbusInitEditorForm(IParameter parameter)
        {
            return new ModbusInitEditorForm(parameter);
        }
    }

    #endregion
}
