/*
 * Editing operations on a chart, addressed by item, pin, box or parameter ids and by canvas
 * points. Connect links a source pin to a destination pin. The ChangeText overloads set the text
 * of an item, of a box chosen by an instance flag, or of a box pin chosen by index and side, each
 * with a modifiable flag. Other members do the following: create, insert, remove, move, reorder
 * and group items; set execution order; add or remove pins of complex elements; and edit
 * connection lines and control points at canvas points. Create returns a nullable id along with a
 * primary text, and GetCellForItem maps an item id to its cell.
 */
using System;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCViewModel
    {
        void Connect(long sourcePinId, long destinationPinId);
        void ChangeText(long itemId, string newText, bool newModifiable);
        void ChangeText(long boxId, bool instance, string newText, bool newModifiable);
        void ChangeText(long boxId, int index, bool input, string newText, bool newModifiable);
        void Remove(long[] itemIds, bool autoRemoveConnectedItems);
        void RemovePinFromComplexElement(long elementId, int index, bool input);
        long? Create(ItemType type, Point pointCanvas, out ICFCText primaryText);
        void Insert(ICFCItem item, int index, bool alwaysAssignNewIds);
        void TopologicalInsert(ICFCItem item, bool alwaysAssignNewIds);
        void AddPinToComplexElement(long elementId, int index, PinDirection direction);
        void Move(long[] itemIds, Point offset);
        void Negate(long[] itemIds);
        void EnEno(long[] itemIds);
        void SetResetRef(long itemId, SetResetRef setResetRef);
        void ChangeParameter(long parameterId, string newValue);
        void UnlockConnections(long[] connectionIds);
        void MoveUp(long[] itemIds);
        void MoveDown(long[] itemIds);
        void SendToFront(long[] itemIds);
        void SendToBack(long[] itemIds);
        void SetExecutionOrder(long itemId, int newOrder);
        void Group(long[] itemIds);
        void Ungroup(Guid groupId);
        void CreateControlPoint(Point pointCanvas);
        void RemoveControlPoint(Point pointCanvas);
        void MoveConnectionLine(Point pointCanvasFrom, Point pointCanvasTo);
        IGfxCell GetCellForItem(long itemId);
        System.Collections.Generic.IEnumerable<IInputAssistantCategory> InputAssistantCategories { get; }
    }
}
