namespace Hadron.ModulePages
{
    /// <summary>
    /// The calls a CPU page forwards to its control.
    /// </summary>
    public interface ICpuPageControl
    {
        void Reload();

        void Save();

        bool CanSelectPosition(long position, int length);

        void SelectPosition(long position, int length);
    }
}
