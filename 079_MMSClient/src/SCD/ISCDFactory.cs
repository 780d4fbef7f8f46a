/*
 * Contract creating an SCD at a new file path; it returns nothing.
 */
namespace MMS.Client.SCD
{
    public interface ISCDFactory
    {
        void Create(string newScdFilePath);
    }
}
