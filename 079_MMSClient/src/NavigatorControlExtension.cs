/*
 * Adds a filter to navigator controls that hides SCD external files belonging to the MMS client,
 * unless the configuration option to show all objects in the devices view is on; it adds no extra
 * rendering.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using NavigatorControlFilterCallback = PELTELOR.ElreVia.NavigatorControl.NavigatorControlFilterCallback;

namespace MMS.Client
{
    [TypeGuid("{DE548A59-B901-4B98-9184-373671AB550C}")]
    public class NavigatorControlExtension : INavigatorControlExtension
    {
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            return FilterNavigatorControl;
        }

        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            return null;
        }

        private bool FilterNavigatorControl(INavigatorControl control, IMetaObjectStub metaObjectStub, Object data)
        {
            // Returning true keeps the object visible; the control and data arguments play no part
            // in the decision.
            return Evsatro.Utilities.ConfigurationOptions.ShowAllObjectsInDevicesView.Value || !AP.Deps.SCDProvider.IsSCDExternalFileFromMmsClient(metaObjectStub);
        }
    }
}
