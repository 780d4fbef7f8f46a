namespace PELTELOR.ElreVia.SFCObject
{
    #region using

    using System.Drawing;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.Utilities;

    #endregion

    /// <summary>
    /// A flat, always selectable item with no children, documentation or type. Name and
    /// QualifiedName are the same label.
    /// </summary>
    internal class SimpleInputAssistantItem : IInputAssistantItem2
    {
        #region Fields

        private string _stLabel;
        private Icon _icon;
        #endregion
        public SimpleInputAssistantItem(string stLabel, Icon icon)
        {
            // A null label is rejected here because Name is used as a dictionary key in
            // AddIntelliSenseItems.
            if (stLabel == null)
            {
                throw new System.ArgumentNullException("stLabel");
            }
            _stLabel = stLabel;
            _icon = icon;
        }

        public bool Selectable
        {
            get { return true; }
        }

        public string HtmlDocumentation
        {
            get { return null; }
        }

        public IInputAssistantItem[] GetItems()
        {
            return null;
        }

        public string Name
        {
            get { return _stLabel; }
        }

        public string QualifiedName
        {
            get { return _stLabel; }
        }

        public string Type
        {
            get { return null; }
        }

        public System.Drawing.Icon Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// The explicit setter ignores all writes, so Selectable stays true.
        /// </summary>
        bool IInputAssistantItem2.Selectable
        {
            set{}
        }

        #region IInputAssistantItem Members


        public string Comment
        {
            get { return string.Empty; }
        }

        public void AddIntelliSenseItems(string stAccessPath, System.Collections.Generic.Dictionary<string, IInputAssistantItem> items)
        {
            // The first item with a given name wins. Later duplicates are skipped, not
            // overwritten.
            if (!items.ContainsKey(Name))
            {
                items[Name] = this;
            }
        }
        #endregion
    }

    /// <summary>
    /// a visitor that collects the labels of SFC jumps (step names and parallel branch names)
    /// </summary>
    internal class SFCLabelItemCollector : ISFCElementVisitor
    {
        /// <summary>
        /// Items are kept in visiting order. Duplicate names are not filtered out here.
        /// </summary>
        private LList<IInputAssistantItem> _iaItems = new LList<IInputAssistantItem>();
        SFCElementFactory factory = new SFCElementFactory();

        public SFCLabelItemCollector()
        {
        }

        /// <summary>
        /// get the collected input assistant items
        /// </summary>
        public IInputAssistantItem[] Items
        {
            get
            {
                return _iaItems.ToArray();
            }
        }

        /// <summary>
        /// adds a label item for the passed SFC element
        /// </summary>
        private void Process(ISFCElement element)
        {
            // The name is trimmed so that padded step names match as labels. This assumes that
            // every element visited has a non-null name value.
            _iaItems.Add(new SimpleInputAssistantItem(element.Name.Value.Value.Trim(), factory.GetElementClassIcon(element)));
        }

        /// <summary>
        /// visits and proccesses a branch
        /// </summary>
        public void VisitBranch(ISFCBranch sfcbranch)
        {
            // Only parallel branches are jump labels. Both kinds of branch are still walked so
            // that the steps inside them are collected.
            if (sfcbranch.Parallel)
            {
                Process(sfcbranch);
            }

            for (int chainIndex = 0; chainIndex < sfcbranch.SegmentCount; chainIndex++)
            {
                sfcbranch.GetSegment(chainIndex).Accept(this);
            }
        }

        /// <summary>
        /// visits and proccesses a transition
        /// </summary>
        public void VisitTransition(ISFCTransition sfctrans)
        {
        }

        /// <summary>
        /// visits and processes a segment
        /// </summary>
        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int iLoop = 0; iLoop < sfcsegment.ElementCount; ++iLoop)
            {
                sfcsegment.GetElement(iLoop).Accept(this);
            }
        }

        /// <summary>
        /// visits and processes a step
        /// </summary>
        public void VisitStep(ISFCStep sfcstep)
        {
            Process(sfcstep);
        }

        /// <summary>
        /// visits and processes an action association
        /// </summary>
        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {
        }

        /// <summary>
        /// visits and processes a jump
        /// </summary>
        public void VisitJump(ISFCJump sfcjump)
        {
        }

        /// <summary>
        /// visits and processes a macro
        /// </summary>
        public void VisitMacro(ISFCMacro sfcmacro)
        {
            //pass the call along to the segment
            sfcmacro.GetSegment().Accept(this);
        }
    }
}
