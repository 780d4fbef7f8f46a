using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ApplicationObject;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Der RedundancyEditorFactory stellt Methoden bereit, um einen DeviceEditor für ein Device zu erstellen, und bietet Informationen
    /// zu dem Editor(Name des Editors, Beschreibung, Icon, ...). 
    /// Jeder Editor wird in ElreVia über einen Factory hinzugefügt. Der Editor kann nur verwendet werden, wenn ein Factory für den
    /// Kopf existiert. Alle Factory Kopfe müssen die Factory Interface Klasse implementieren.Der Interface Klasse enthält die Methoden
    /// <see cref="IModelessEditorViewFactory.Create">Create</see> und <see cref="IEditorViewFactory.AcceptsObjectType">AcceptsObjectType</see>.
    /// Der Editor wird von der Methode <see cref="IModelessEditorViewFactory.Create">Create</see> erstellt.
    /// </summary> 
    [TypeGuid("{BA55C376-CB63-45ed-A3D9-BCDBDF20277F}")]
    public class RedundancyEditorFactory : IModelessEditorViewFactory
    {
        #region Methodes
        /// <summary>
        /// Legt fest, ob der Editor von dem main DeviceEditor aufgerufen werden kann, um ein Device zu bearbeiten.
        /// </summary>
        /// <param name="objectItfType">Type des Editor Objekt Interface</param>
        /// <param name="embeddedObjectItfTypes">Type des Device Objekt Interface</param>
        /// <returns>true: wenn Editor kann verwendet werden; false: wenn nich verwendet werden kann </returns>
        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // Only the redundancy object itself is accepted. Any embedded object interface type,
            // even a redundancy one, makes the factory decline, and a null array counts the same
            // as an empty one.
            return typeof(IRedundancyObject).IsAssignableFrom(objectItfType)
                && (null == embeddedObjectItfTypes || embeddedObjectItfTypes.Length == 0);
        }
        #endregion
        #region IMETHODVIEWFACTORY MEMBERS

        /// <summary>
        /// Gibt Icon des Editors in an den main Editor weiter.
        /// Use a <see cref="System.Drawing.Icon">System.Drawing.Icon</see> object of the size 16x16 pixels.
        /// </summary>
        public Icon SmallIcon
        {
            get { return Properties.Resources.RedundancyIconSmall; }
        }

        /// <summary>
        /// Gets the largs icon of the view.
        /// Returns the small icon.
        /// </summary>
        public Icon LargeIcon
        {
            // No separate large resource is used; the large icon is the same 16x16 image as
            // SmallIcon.
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets the name shown in the editors dialog.
        /// </summary>
        public string Name
        {
            get { return Properties.Resources.RedundancyEditorName; }
        }

        /// <summary>
        /// Gets the Description
        /// </summary>
        public string Description
        {
            get { return Properties.Resources.RedundancyEditorDescription; }
        }

        /// <summary>
        /// Erstellt einen RedundancyEditor.
        /// </summary>
        /// <returns>RedundancyEditor</returns>
        public IEditorView Create()
        {
            // Each call returns a new editor instance; no editor is shared between views.
            return new RedundancyEditor();
        }

        /// <summary>
        /// Gets the guid of the factory
        /// </summary>
        public static Guid TypeGuid
        {
            // Reads the TypeGuid attribute on this class, so the value always matches the GUID
            // declared on it; indexing [0] throws if that attribute is removed.
            get { return ((TypeGuidAttribute)typeof(RedundancyEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
        #endregion
    }
}
