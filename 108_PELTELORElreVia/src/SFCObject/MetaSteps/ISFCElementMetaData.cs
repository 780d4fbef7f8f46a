/*
 * Two interfaces describe the result of analysing SFC step metadata: a dictionary from each
 * element to its metadata, a validity flag and collected error and warning text, and per-element
 * metadata listing the elements before and after it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace PELTELOR.ElreVia.SFCObject.MetaSteps
{
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase", Justification = "Using the 'SFC' prefix is common sense for all items that belong to this kind of Object")]
    public interface ISFCStepMetaDataResult
    {

        Dictionary<ISFCElement, ISFCElementMetaData> DictResultData { get; }

       bool IsValid { get; }
       System.Text.StringBuilder ErrorsAndWarnings { get; }

    }
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase", Justification = "Using the 'SFC' prefix is common sense for all items that belong to this kind of Object")]
    public interface ISFCElementMetaData
    {
        ISFCElement OwnElement { get; }
        /// <summary>
        /// Elements that lead into OwnElement; FollowingElements holds those that OwnElement leads
        /// to.
        /// </summary>
        List<ISFCElement> PreviousElements { get; }
        List<ISFCElement> FollowingElements { get; }
    }
}
