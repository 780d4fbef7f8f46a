/*
 * Defines the entries the CFC editor shows in its toolbox. An abstract base fixes what all entries
 * share: the single CFC category, an always-enabled state, and a large icon that is simply the
 * small one. Each concrete class supplies a localized name and description from Strings, a small
 * icon looked up by resource name through APEnvironment.Engine.ResourceManager on every access, a
 * draggable flag, and an internal ItemType value that identifies the tool. Every entry is
 * draggable except the plain pointer, and the box and EN/ENO box share one icon.
 */
using System.Drawing;

using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// All CFC Editor toolboxitems. Many of them are not necessary because the toolbox simulates things which are no items.
    /// To keep the code clean for maintenance we encapsulate them in this file.
    /// </summary>

    abstract class AbstractCFCToolBoxItem : IToolBoxItem
    {
        /// <summary>
        /// Returns the shared singleton rather than a new object, so every CFC entry reports the
        /// same category instance.
        /// </summary>
        public IToolBoxCategory Category
        {
            get { return CFCToolBoxCategory.Singleton; }
        }

        public abstract string Name  { get; }
        public abstract string Description { get; }

        #region Icons
        /// <summary>
        /// No separate large image is kept. The large icon is the small one, so each read of
        /// LargeIcon calls the subclass's resource lookup again.
        /// </summary>
        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public abstract Icon SmallIcon { get; }
        #endregion

        /// <summary>
        /// This property is not virtual, so no subclass can disable an entry, and every CFC tool is
        /// reported as enabled.
        /// </summary>
        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Only CFCPointerToolBoxItem answers false here.
        /// </summary>
        public abstract bool Draggable { get; }

        /// <summary>
        /// Internal and outside IToolBoxItem, so only code in this assembly that casts to
        /// AbstractCFCToolBoxItem can learn which tool an entry stands for.
        /// </summary>
        internal abstract ItemType ItemType { get; } 
    }

    /// <summary>
    /// Draggable pointer tool tagged ItemType.ControlpointPointer. It differs from the plain
    /// pointer below in both the draggable flag and the icon.
    /// </summary>
    class CFCControlpointPointerToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCControlpointPointerToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCControlpointPointerToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            // GetType() gives the concrete subclass, and the second argument is a full dotted
            // embedded-resource name. Renaming the namespace or the .ico file means changing this
            // string to match, and the same holds for every icon lookup in this file.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.PointerControlpoint.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.ControlpointPointer; }
        }
    }

    /// <summary>
    /// Plain pointer tool, the only entry in this file whose Draggable is false.
    /// </summary>
    class CFCPointerToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCPointerToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCPointerToolBoxItem_Name; }
        }
        
        public override bool Draggable
        {
            get { return false; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.PointerSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Pointer; }
        }
    }

    /// <summary>
    /// Page tool, draggable and tagged ItemType.Page, with its own PageSmall.ico resource.
    /// </summary>
    class CFCPageToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Name
        {
            get { return Strings.CFCPageToolBoxItem_Name; }
        }
        public override string Description
        {
            get { return Strings.CFCPageToolBoxItem_Description; }
        }
        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.PageSmall.ico"); }
        }
        public override bool Draggable
        {
            get { return true; }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Page; }
        }
    }

    /// <summary>
    /// The input and output tools differ only in their strings, icon file and ItemType value, and
    /// both are draggable.
    /// </summary>
    class CFCInputToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCInputToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCInputToolBoxItem_Name; }
        }
        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.InputSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Input; }
        }
    }

    /// <summary>
    /// Mirror of the input tool, using the Output strings, OutputSmall.ico and ItemType.Output.
    /// </summary>
    class CFCOutputToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCOutputToolBoxItem_Description; }
        }
        
        public override string Name
        {
            get { return Strings.CFCOutputToolBoxItem_Name; }
        }
        
        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OutputSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Output; }
        }
    }

    /// <summary>
    /// Box tool using BoxSmall.ico, the same icon resource as the EN/ENO box that follows.
    /// </summary>
    class CFCBoxToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCBoxToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCBoxToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.BoxSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Box; }
        }
    }
    
    /// <summary>
    /// The class name orders its words differently from its Strings keys
    /// (CFCBoxEnEnoToolBoxItem_*), so search by the key when tracing its text. Because it shares
    /// BoxSmall.ico, only its name, description and ItemType.EnENOBox tell it apart from the plain
    /// box.
    /// </summary>
    class CFCBoxToolBoxEnEnoItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCBoxEnEnoToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCBoxEnEnoToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.BoxSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.EnENOBox; }
        }
    }

    /// <summary>
    /// Jump tool with its own JumpSmall.ico. Like the other entries, its members are constants or
    /// lookups, so adding a tool means a new subclass with Strings entries, an embedded .ico and an
    /// ItemType value.
    /// </summary>
    class CFCJumpToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCJumpToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCJumpToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.JumpSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Jump; }
        }
    }

    /// <summary>
    /// Label tool, draggable, tagged ItemType.Label, with LabelSmall.ico.
    /// </summary>
    class CFCLabelToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCLabelToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCLabelToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.LabelSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Label; }
        }
    }

    /// <summary>
    /// Return tool, draggable, tagged ItemType.Return, with ReturnSmall.ico.
    /// </summary>
    class CFCReturnToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCReturnToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCReturnToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.ReturnSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Return; }
        }
    }

    /// <summary>
    /// Composer tool, draggable, tagged ItemType.Composer, with ComposerSmall.ico.
    /// </summary>
    class CFCComposerToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCComposerToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCComposerToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.ComposerSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Composer; }
        }
    }

    /// <summary>
    /// Selector tool, draggable, tagged ItemType.Selector, with SelectorSmall.ico.
    /// </summary>
    class CFCSelectorToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCSelectorToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCSelectorToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SelectorSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Selector; }
        }
    }

    /// <summary>
    /// Comment tool, draggable, tagged ItemType.Comment, with its own CommentSmall.ico resource.
    /// </summary>
    class CFCCommentToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCCommentToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCCommentToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.CommentSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.Comment; }
        }
    }

    /// <summary>
    /// The pin tools are separate from the Input and Output tools: they use the InputPin and
    /// OutputPin strings, their own icons, and ItemType.InputPin or ItemType.OutputPin.
    /// </summary>
    class CFCInputPinToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCInputPinToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCInputPinToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.InputPinSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.InputPin; }
        }
    }

    /// <summary>
    /// Mirror of the input pin tool, using the OutputPin strings, OutputPinSmall.ico and
    /// ItemType.OutputPin.
    /// </summary>
    class CFCOutputPinToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Description
        {
            get { return Strings.CFCOutputPinToolBoxItem_Description; }
        }

        public override string Name
        {
            get { return Strings.CFCOutputPinToolBoxItem_Name; }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OutputPinSmall.ico"); }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.OutputPin; }
        }
    }

    /// <summary>
    /// The source and sink connection marks are two distinct tools, each with its own strings, icon
    /// and ItemType value.
    /// </summary>
    class CFCSourceConnectionMarkToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Name
        {
            get { return Strings.CFCSourceConnectionMarkToolBoxItem_Name; }
        }

        public override string Description
        {
            get { return Strings.CFCSourceConnectionMarkToolBoxItem_Description; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SourceConnectionMarkSmall.ico"); }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.SourceConnectionMark; }
        }
    }

    /// <summary>
    /// Counterpart of the source mark, tagged ItemType.SinkConnectionMark.
    /// </summary>
    class CFCSinkConnectionMarkToolBoxItem : AbstractCFCToolBoxItem
    {
        public override string Name
        {
            get { return Strings.CFCSinkConnectionMarkToolBoxItem_Name; }
        }

        public override string Description
        {
            get { return Strings.CFCSinkConnectionMarkToolBoxItem_Description; }
        }

        public override Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SinkConnectionMarkSmall.ico"); }
        }

        public override bool Draggable
        {
            get { return true; }
        }

        internal override ItemType ItemType
        {
            get { return ItemType.SinkConnectionMark; }
        }
    }
}
