/*
 * Re-lays out input elements whose text was visited. For each text it records the text's current
 * rectangle and skips texts whose owner is not an input element. For input elements it clears the
 * element's cell size and lays the element out again. The adapter then relocates the element using
 * the rectangle taken before the layout.
 */
using System;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
    class RepositionTextCellsVisitor : AbstractCFCItemVisitor
    {
        GfxEdAdapter _adapter;
        public RepositionTextCellsVisitor(GfxEdAdapter adapter)
        {
            if (adapter == null)
                throw new ArgumentNullException("adapter");

            _adapter = adapter;
        }

        protected override void DoAction(ICFCText item)
        {
            // Taken before the relayout so that the relocation step receives the bounds from
            // before the layout.
            System.Drawing.Rectangle rectangle = _adapter.GetElementRectangle(item);
            ICFCElement element = item.OwningList.Owner as ICFCElement;

            if (element != null)
            {
                if (TypeGuidAttribute.FromObject(element).Guid != APEnvironment.CFCInputElementTypeGuid)
                {
                    // Bei anderen Elementen gab es keine Verschiebung in x-Richtung
                    return;
                }

                // The cell size is set to empty before LayoutSimpleElement runs, so the layout
                // sizes the cell anew.
                _adapter.GetCellForItem(element.Id).Size = System.Drawing.Size.Empty;

                Common.LayoutSimpleElement(element, _adapter, _adapter.Control.CreateGraphics(), null);
                _adapter.TextCellTextChangedHandleInputMaybeRelocate(element, rectangle);
            }
        }
    }
}
