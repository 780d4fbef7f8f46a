/*
 * Declares a contract for showing or hiding editor pages: an event whose arguments carry the
 * editor, the page and a visibility flag, and a callback taking its show flag by reference.
 */
using PELTELOR.ElreVia.DeviceEditor;
using System;


namespace OEMCustomizations
{

    public class PageAppearanceArgs : EventArgs
    {
        public PageAppearanceArgs(IBaseDeviceEditor editor, IEditorPage page, bool visible)
        {
            Editor = editor;
            Page = page;
            Visible = visible;
        }

        public IBaseDeviceEditor Editor { get; }

        public IEditorPage Page { get; }

        /// <summary>
        /// Settable, unlike Editor and Page, so an event handler can change it.
        /// </summary>
        public bool Visible { get; set; }
    }

    public interface IOEMCustomizationService
    {
        event EventHandler<PageAppearanceArgs> PageAppearenceEvent;

        void AppearanceCallback(int nProjectHandle, Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool bShowEditor);
    }
}
