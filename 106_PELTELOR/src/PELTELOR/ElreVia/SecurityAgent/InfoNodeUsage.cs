/*
 * Defines eight internal labels, numbered zero to seven in declared order.
 */
namespace PELTELOR.ElreVia.SecurityAgent
{
    internal enum InfoNodeUsage
    {
        Dummy,
        Device,
        UseCase,
        Error,
        CertStore,
        CertNotAvailable,
        CertCalculating,
        Nothing
    }
}
