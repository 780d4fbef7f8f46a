/*
 * Provides the main-program body for HX targets. Match decides whether this provider applies to a
 * given target identification, and GetImplementation chooses between two fixed bodies from
 * ProductInformationInfo.
 */
using CodeBase.Enuns;
using System.Composition;
using PELTELOR.ElreVia.Core.Device;
using Evsatro.DiagramEditor.Wizard;
using Evsatro.Utilities;
using Veltebex.Hadron.PluginDevices;
using NextoSet;
using Hadron.VickieDevices;

namespace Hadron.Wizard
{
    internal class MainPrgImplementationProvider : IMainPrgImplementationProvider
    {
        /// <summary>
        /// Matching is done only against the HX target looks; any other device returns false.
        /// </summary>
        public bool Match(IDeviceIdentification targetIdentification) => AP.NextoHX.Looks.Target.IsDevice(targetIdentification);

        /// <summary>
        /// Only Primary gets the redundancy body; every other redundancy value uses the
        /// plain one.
        /// </summary>
        public string GetImplementation(RedundancyInfoEnum redundancyInfo) =>
            redundancyInfo == RedundancyInfoEnum.Primary ? ProductInformationInfo.XtormMainPrgImplementationCpuRedundancy : ProductInformationInfo.XtormMainPrgImplementation;
    }
}
