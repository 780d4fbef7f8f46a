/*
 * Tests whether a signature's original name begins with any of a set of prefixes and, if so, maps
 * that signature to one grouping node. CheckRelevantSignature does the matching through
 * IsRelevantSignature and also adds the grouping node to the caller's node list the first time any
 * signature matches, so the node appears there once however many signatures belong to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.MessageStorage;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Message;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.NavigatorControl;
namespace PELTELOR.ElreVia.CodeSpy
{
	/// <summary>
	/// Assigns signatures whose names start with one of the given prefixes to a grouping node.
	/// </summary>
	internal sealed class PredefinedLanguageModelProvider {
	    private Nodes.GroupingNode _groupingNode;
	    /// <summary>
	    /// Set on the first match so the grouping node is added to a node list only once for the
	    /// lifetime of this instance, even when different lists are passed.
	    /// </summary>
	    private bool _bNodeAddedToList;
	    private List<string> _lstMatchingSignaturesPrefixes;
	    
	    internal PredefinedLanguageModelProvider(
	        Nodes.GroupingNode groupingNode,
	        params string[] stSignaturePrefixes)
	    {
	        _groupingNode = groupingNode;
	        _lstMatchingSignaturesPrefixes = new List<string>();
	        _lstMatchingSignaturesPrefixes.AddRange(stSignaturePrefixes);
	    }
	    
	    /// <summary>
	    /// Checks prefixes in order and stops at the first match; with no prefixes it returns
	    /// false. Example: with prefixes Ab and Cd, the name Cdx fails at index 0, matches at index
	    /// 1 and returns true.
	    /// </summary>
	    internal bool IsRelevantSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature sign)
	    {
	    	//NOTE: LINQ was avoided because it requires .Net Framework v3.5
	    	int iIndex = 0;
	    	bool bMatch = false;
	    	while (!bMatch && iIndex < _lstMatchingSignaturesPrefixes.Count)
	    	{
	    		bMatch = sign.OrgName.StartsWith(_lstMatchingSignaturesPrefixes[iIndex]);
	    		if (!bMatch)
	    			iIndex++;
	    	}
	    	return bMatch;
	    }
	    
	    internal void CheckRelevantSignature(
	        PELTELOR.ElreVia.Core.LanguageModel.ISignature sign,
	        PELTELOR.ElreVia.Utilities.LDictionary<ISignature, Nodes.GroupingNode> htsignature2GroupingNode,
	        List<Nodes.ILanguageModelNode> lstgnNode)
	    {
	        if (this.IsRelevantSignature(sign)) {
	            htsignature2GroupingNode[sign] = _groupingNode;
	            if (!_bNodeAddedToList) {
	                _bNodeAddedToList = true;
	                lstgnNode.Add(_groupingNode);
	            }
	        }
	    }
	}
}
