/*
 * Numbers the four transmission modes, change of state through application triggered.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public enum TransmissionMode
    {
        ChangeOfState = 0,
        Cyclic = 1,
        OnRequest = 2,
        ApplicationTriggered = 3,
    }
}
