/*
 * Decides whether a device editor page is shown, writing the answer back through the ref flag. A
 * configuration option can force every page visible. Otherwise the handlers on PageAppearenceEvent
 * receive the object's meta stub as sender and may change Visible. With no handlers, the caller's
 * value stays as it was.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace OEMCustomizations.OEMCustomization {
    [TypeGuid("1a0b2fd6-70a9-4364-bb00-4074e2f8e751")]
    [SystemInterface("OEMCustomizations.IOEMCustomizationService")]
    public class OEMCustomizationService : IOEMCustomizationService {
        public event EventHandler<PageAppearanceArgs> PageAppearenceEvent;
        public void AppearanceCallback(int nProjectHandle, Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool bShowEditor) {
            if (Evsatro.Utilities.ConfigurationOptions.ShowAllDeviceAppearances.Value) {
                bShowEditor = true;
            } else {
                // With no subscribers, the object manager is never queried and bShowEditor is left
                // untouched.
                if (PageAppearenceEvent != null) {
                    var arg = new PageAppearanceArgs(editor, page, bShowEditor);
                    var stub = AP.Deps.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    PageAppearenceEvent(stub, arg);
                    // All handlers share one args object, so whichever handler sets Visible last
                    // decides the result.
                    bShowEditor = arg.Visible;
                }
            }
        }
    }

}
