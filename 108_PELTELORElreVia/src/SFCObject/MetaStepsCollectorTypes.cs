/*
 * Data holders filled by MetaStepsCollector. SFCElementMetaData keeps one element with its direct
 * predecessors and successors, and SFCStepMetaDataResult carries the finished dictionary, a
 * validity flag and the collected warning text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SFCObject.MetaSteps;

// ReSharper disable once CheckNamespace

namespace PELTELOR.ElreVia.SFCObject
{

    /// <summary>
    /// Both lists start empty, so a new instance returns null for them only if a setter assigns
    /// null.
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase",
        Justification =
            "Using the 'SFC' prefix is common sense for all items that belong to this kind of Object")]

    public class SFCElementMetaData : ISFCElementMetaData
    {
        public ISFCElement OwnElement { get; internal set; }
        public List<ISFCElement> PreviousElements{
            get
            {
                return _previousElements;
            }
            internal set
            {
                _previousElements = value;
            }
        }
        public List<ISFCElement> FollowingElements
        {
            get
            {
                return _followingElements;
            }
            internal set
            {
                _followingElements = value;
            }
        }

        /// <summary>
        /// Produces debug text of three lines. Each listed item is followed by ", ", so a non-empty
        /// list ends with a trailing separator.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            string stCurrentName = GetDetailedName(OwnElement, PreviousElements);
            sb.AppendLine("Name: " + stCurrentName);
            StringBuilder sbPrevItems = new StringBuilder();
            foreach (ISFCElement prevItem in PreviousElements)
            {
                stCurrentName = GetDetailedName(prevItem);
                sbPrevItems.Append(stCurrentName + ", ");
            }
            sb.AppendLine("Previous Items: " + sbPrevItems);

            StringBuilder sbFollowItems = new StringBuilder();
            foreach (ISFCElement followItem in FollowingElements)
            {
                stCurrentName = GetDetailedName(followItem);
                sbFollowItems.Append(stCurrentName + ", ");
            }
            sb.AppendLine("Following Items: " + sbFollowItems);

            return sb.ToString();
        }

        private string GetDetailedName(ISFCElement element)
        {
            return GetDetailedName(element, null);
        }

        /// <summary>
        /// A jump's name is built from prevItems in the same way as the generator's jump names. For
        /// the own element with predecessor T1 and target S1 it gives "T1_Jump_to_S1"; list entries
        /// pass null and show "Jump_to_S1". A null element that is not a jump yields null.
        /// </summary>
        private string GetDetailedName(ISFCElement element, List<ISFCElement> prevItems)
        {
            var isFCJump = element as ISFCJump;
            if (isFCJump != null)
            {
                StringBuilder sbJump = new StringBuilder();
                if (prevItems != null)
                {
                    foreach (ISFCElement prevItem in prevItems)
                    {
                        sbJump.Append(prevItem.Name.Value.Value + "_");
                    }
                }
                sbJump.Append("Jump_to_" + element.Name.Value.Value);
                return sbJump.ToString();
            }
            return element?.Name.Value.Value;
        }
        private List<ISFCElement> _previousElements = new List<ISFCElement>();
        private List<ISFCElement> _followingElements = new List<ISFCElement>();
    }


    [SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase",
        Justification =
            "Using the 'SFC' prefix is common sense for all items that belong to this kind of Object")]
    [TypeGuid("{0168A871-8F89-46E2-88E0-A7E9168D0909}")]
    [StorageVersion("4.3.0.0")]
    public class SFCStepMetaDataResult : ISFCStepMetaDataResult
    {
        /// <summary>
        /// Created together with the instance; the private setter keeps outside code from replacing
        /// it.
        /// </summary>
        public StringBuilder ErrorsAndWarnings { get; private set; } = new StringBuilder();

        /// <summary>
        /// Leaves DictResultData null and IsValid false, whereas the other constructor sets IsValid
        /// to true.
        /// </summary>
        public SFCStepMetaDataResult()
        {
        }

        public SFCStepMetaDataResult(Dictionary<ISFCElement, ISFCElementMetaData> dictResultData)
        {
            DictResultData = dictResultData;
            IsValid = true;
        }

        /// <summary>
        /// Refers to the dictionary that was passed in, so later changes to that dictionary show up
        /// here.
        /// </summary>
        public Dictionary<ISFCElement, ISFCElementMetaData> DictResultData { get; internal set; }
        public ISFCElement InitElement { get; internal set; }
        public bool IsValid { get; internal set; }
    }
}
