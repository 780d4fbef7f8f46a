namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>
    /// Creates converters that add the data of other plug-ins to imported PROFINET devices.
    /// </summary>
    public interface IConverterFactory
    {
    }
}
