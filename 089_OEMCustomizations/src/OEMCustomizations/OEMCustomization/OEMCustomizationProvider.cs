/*
 * Answers setting lookups by section and key, and only one pair matters: the device editor section
 * with the appearance-callback key. GetValue returns a delegate bound to the service's
 * AppearanceCallback, reached through AP.Deps, and returns null for every other pair. HasValue
 * reports true for that same pair alone.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace OEMCustomizations.OEMCustomization {
    [TypeGuid("deda89fc-581a-46c9-a45d-da12ec622261")]
    public class OEMCustomizationProvider : IOEMCustomizationProvider {
        public const string DeviceEditorKey = "DeviceEditor";
        const string AppearanceCallbackKey = "AppearanceCallback";

        public object GetValue(string stSection, string stKey) {
            // Each matching call builds a new delegate, and the first call is what resolves the
            // service through AP.Deps.
            if (stSection  == DeviceEditorKey && stKey == AppearanceCallbackKey) 
                return new EditorPageAppearanceCallback(AP.Deps.OEMCustomizationService.AppearanceCallback);
            return null;
        }
        public bool HasValue(string stSection, string stKey) {
            // The constant pattern compares string contents, just as == does above, so the two
            // methods agree on the same pair.
            if (stSection is DeviceEditorKey && stKey == AppearanceCallbackKey) 
                return true;
            return false;
        }
        
    }

}
