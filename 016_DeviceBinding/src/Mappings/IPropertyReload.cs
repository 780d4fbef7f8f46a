/*
 * Pairs calls that suspend property reloading and resume it afterwards.
 */
namespace DeviceBinding.Mappings {
    public interface IPropertyReload
    {
        void SuspendReload();
        void ResumeReload();
    }
}
