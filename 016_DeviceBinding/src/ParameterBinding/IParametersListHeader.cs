/*
 * Header of a connector's parameter list: a settable count, a maximum count, first and default
 * parameter ids, saved through a device editor.
 */
namespace DeviceBinding.ParameterBinding {

    public interface IParametersListHeader {
        int Count { get; set; }
        int MaxCount { get; }
        long DefaultParameterId { get; }
        long FirstParameterId { get; }
        int ConnectorId { get; }

        void Save(IDeviceEditorWrapper deviceEditor);
    }
}
