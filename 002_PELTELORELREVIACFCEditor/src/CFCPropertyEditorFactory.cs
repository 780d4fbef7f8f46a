/*
 * Registers the CFC property page with the host: it accepts any object that embeds a CFC
 * implementation type and creates a new, uninitialized CFCExecutioOrderPropertyControl for it.
 */
using System;
using System.Linq;

namespace PELTELOR.ElreVia.CFCEditor
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{431F6CDE-7A58-468C-B139-6E57BD7217FF}")]
    public class CFCPropertyEditorFactory : PELTELOR.ElreVia.Core.Views.IPropertiesEditorViewFactory
    {
        #region IEditorViewFactory

        public string Description
        {
            get { return Strings.CFCPropertyEditorFactoryDescription; }
        }

        public System.Drawing.Icon LargeIcon
        {
            // No icons are provided; both icon properties return null.
            get { return null; }
        }

        public string Name
        {
            get { return Strings.CFCPropertyEditorFactoryName; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        #endregion IEditorViewFactory

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // objectType is ignored; only the embedded types decide, and an empty array yields
            // false.
            return embeddedObjectTypes.Any(p => typeof(PELTELOR.ElreVia.CFCObject.ICFCImplementationObject).IsAssignableFrom(p));
        }

        public PELTELOR.ElreVia.Core.Views.IPropertiesEditorView Create(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos)
        {
            // The stub is not used; each call returns a fresh control that still needs Initialize
            // before use.
            return new CFCExecutioOrderPropertyControl();
        }
    }
}
