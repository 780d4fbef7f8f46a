/*
 * Declares only the two generation events, the same pair that ICANConfigurationManager has.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public interface ICANNotification
    {
        event EventHandler<AutoPDOMappingGenerationEventArgs> AutoPDOMappingGeneration;
        event EventHandler<ImplicitSDOGenerationEventArgs> ImplicitSDOGeneration;
    }
}
