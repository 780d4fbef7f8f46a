/*
 * Walks an SFC element tree and gathers data from it. AbstractSFCItemProcessor is a visitor: each
 * Visit method first calls the Process hook for its own element, then visits that element's
 * children. The children are a segment's elements, a step's action associations, a branch's
 * segments and a macro's single segment. The Process hooks do nothing by default, so a subclass
 * overrides only the element kinds it needs. SFCSnippetsCollector is one such subclass: it
 * collects the non-blank texts of steps, transitions and action associations, each paired with its
 * attribute id. SamePositionNodeComparer treats two cross-reference nodes as equal when six of
 * their properties match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectHandling;
using PELTELOR.ElreVia.Core.Messages;

using OBJECTS=PELTELOR.ElreVia.Core.Objects;
using CORE=PELTELOR.ElreVia.Core;
using UTIL=PELTELOR.ElreVia.Utilities;
using COMP=PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Traversal is pre-order: every element is processed before any of its children, so collected
    /// output follows the tree from the top down.
    /// </summary>
    internal abstract class AbstractSFCItemProcessor : ISFCElementVisitor
    {
        #region ISFCElementVisitor Members
        public void VisitSegment(ISFCSegment sfcsegment)
        {
            // Calling Process before the loop puts a segment ahead of its elements in any output.
            Process(sfcsegment);
            for (int i = 0; i < sfcsegment.ElementCount; i++)
                sfcsegment.GetElement(i).Accept(this);
        }

        public void VisitTransition(ISFCTransition sfctrans)
        {
            Process(sfctrans);
        }

        public void VisitStep(ISFCStep sfcstep)
        {
            Process(sfcstep);
            // A step's action associations are visited after the step itself and are its only
            // children.
            for (int i = 0; i < sfcstep.ActionCount; i++)
                sfcstep.GetActionAssociation(i).Accept(this);
        }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            Process(sfcbranch);
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
                sfcbranch.GetSegment(i).Accept(this);
        }

        public void VisitJump(ISFCJump sfcjump)
        {
            Process(sfcjump);
        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            Process(sfcmacro);
            // A macro has exactly one child segment, reached through GetSegment rather than by
            // index.
            sfcmacro.GetSegment().Accept(this);
        }

        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {
            Process(sfcaa);
        }
        #endregion


        #region protected
        protected virtual void Process(ISFCSegment sfcsegment)
        {
        }
        protected virtual void Process(ISFCTransition sfctrans)
        {
        }
        protected virtual void Process(ISFCStep sfcstep)
        {
        }
        protected virtual void Process(ISFCBranch sfcbranch)
        {
        }
        protected virtual void Process(ISFCJump sfcjump)
        {
        }
        protected virtual void Process(ISFCMacro sfcmacro)
        {
        }
        protected virtual void Process(ISFCActionAssociation sfcaa)
        {
        }
        #endregion
        protected bool _bModified = false;
    }
    #region class SFCSnippetsCollector
    /// <summary>
    /// Collects all "snippets" (unverified textual elements outside the variables declaration area) from a SFC.
    /// </summary>
    internal class SFCSnippetsCollector : AbstractSFCItemProcessor
    {
        #region public
        public IList<KeyValuePair<long, string>> Snippets
        {
            get { return _textSnippets; }
        }
        #endregion
        #region private
        /// <summary>
        /// Pairs the attribute id with its text. Null, empty or whitespace-only texts are skipped,
        /// so an unused entry action adds nothing.
        /// </summary>
        private void Add(ISFCAttribute sfcAttribute)
        {
            string stText = sfcAttribute.Value.Value;
            if (!String.IsNullOrWhiteSpace(stText))
                _textSnippets.Add(new KeyValuePair<long, string>(sfcAttribute.Id, stText));
        }

        /// <summary>
        /// Each step adds up to three snippets, in the order entry, exit, main.
        /// </summary>
        protected override void Process(ISFCStep sfcstep)
        {
            Add(sfcstep.EntryAction);
            Add(sfcstep.ExitAction);
            Add(sfcstep.MainAction);
        }

        protected override void Process(ISFCTransition sfctrans)
        {
            Add(sfctrans.Name);
        }

        protected override void Process(ISFCActionAssociation sfcaa)
        {
            Add(sfcaa.Name);
        }
        #endregion
        #region private fields
        /// <summary>
        /// Keeps visiting order and does no de-duplication, so visiting the same element twice adds
        /// its texts twice.
        /// </summary>
        private IList<KeyValuePair<long, string>> _textSnippets = new UTIL.LList<KeyValuePair<long, string>>();
        #endregion
    }
    #endregion class SFCSnippetsCollector

    #region class SamePositionNodeComparer
    internal class SamePositionNodeComparer : IEqualityComparer<ICrossReferenceNode>
    {
        public bool Equals(ICrossReferenceNode x, ICrossReferenceNode y)
        {
            // The nested ifs stop at the first property that differs and fall through to false.
            if (x.Name.Equals(y.Name))
                if (x.ProjectHandle.Equals(y.ProjectHandle))
                    if (x.ObjectGuid.Equals(y.ObjectGuid))
                        if (x.Position.Equals(y.Position))
                            if (x.PositionOffset.Equals(y.PositionOffset))
                                return x.Length.Equals(y.Length);
            return false;
        }

        public int GetHashCode(ICrossReferenceNode obj)
        {
            // Combines the same six properties that Equals compares, so nodes that are equal
            // always get the same hash. XOR also means that swapped equal values cancel out.
            return  obj.Name.GetHashCode() ^ obj.ProjectHandle.GetHashCode() ^
                    obj.ObjectGuid.GetHashCode() ^ obj.Position.GetHashCode() ^
                    obj.PositionOffset.GetHashCode() ^ obj.Length.GetHashCode();
        }
    }
    #endregion
}
