/*
 * Device editor that hides the generic editor and offers one memory consumption page. That page is
 * created on the first Reload; Pages is null until then.
 */
namespace MemoryConsumption.Page.Controls
{
    using PELTELOR.ElreVia.DeviceEditor;

    internal class MemoryConsumptionEditor : IDeviceEditor
    {
        private IEditorPage[] _internalPages;

        public IDeviceEditorFrame DeviceEditorFrame { get; set; }

        public bool HideGenericEditor => true;

        public IEditorPage[] Pages => this._internalPages;

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public void Reload()
        {
            // The guard keeps the same page across repeated Reload calls instead of building a new
            // control each time.
            if (this._internalPages == null)
            {
                var memoryConsumptionEditorPage = new MemoryConsumptionEditorPage();
                this._internalPages = new IEditorPage[] { memoryConsumptionEditorPage };
            }
        }

        public void Save(bool bCommit)
        { }

        public void Dispose()
        { }
    }
}
