using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Definiert die Schnittstelle eines Elements im CFC-Editor.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCElement : ICFCItem
	{
		/// <summary>
		/// Bounds for adding or removing pins; the lists Inputs and Outputs are expected to stay
		/// within them.
		/// </summary>
		int MinInputPinCount { get; }
		int MaxInputPinCount { get; }
		int MinOutputPinCount { get; }
		int MaxOutputPinCount { get; }

		/// <summary>
		/// HasEnEno tells whether the element supports the enable pair at all; EnEno only switches
		/// it on or off.
		/// </summary>
		bool HasEnEno { get; }
		bool EnEno { get; set; }
		KindOfCall KindOfCall { get; set; }

		ICFCItemList Inputs { get; }
		ICFCItemList Outputs { get; }
		ICFCItemList Texts { get; }
		ICFCItemList Parameters { get; }
		ICFCItemList Items { get; }
    }

	/// <summary>
	/// Enhanced ICFCElement
	/// </summary>
	[ReleasedInterface]
	public interface ICFCElement2 : ICFCElement
	{
		/// <summary>
		/// OwningPageId is read-only, so the page is changed through OwningPage, which also carries
		/// the area the element sits in.
		/// </summary>
		ICFCPage OwningPage { get; set; }
		long OwningPageId { get; }
		PageArea PageArea { get; set; }
	}

	/// <summary>
	/// Enhanced ICFCElement
	/// </summary>
	[ReleasedInterface]
	public interface ICFCElement3 : ICFCElement2
	{
		/// <summary>
		/// Returns the connections attached to this element's pins.
		/// </summary>
		IEnumerable<ICFCConnection> GetConnections();
	}

    /// <summary>
    /// Enhanced ICFCElement
    /// </summary>
    [ReleasedInterface]
    public interface ICFCElement4 : ICFCElement3
    {
        /// <summary>
        /// PreparedParameters is settable separately from Parameters, so both lists can differ
        /// while initialization is in use.
        /// </summary>
        Boolean UsesParameterInitialization { get; }
        ICFCItemList PreparedParameters { get; set; }
    }

	/// <summary>
	/// Provides information if there are variadic parameters.
	/// </summary>
	[ReleasedInterface]
	public interface ICFCElement5 : ICFCElement4
	{
		///<summary>Gets/sets if the element contains extensible inputs.</summary>
		bool ContainsExtensibleInputs { get; set; }
	}
	
    /// <summary>
	/// FORCE functionality. Some functions can be forced by an added definedInputValuePin
	/// </summary>
	[ReleasedInterface]
	public interface ICFCElement6 : ICFCElement5
	{
		///<summary>
		///Specifies if this function can be forced.
		///</summary>
		bool CanForceValue { get; }

		///<summary>
		/// Gets or sets whether this function is forced.
		///</summary>
		bool Forced { get; set; }
	}

	/// <summary>
    /// Defines the element's interface for exported interfaces. 
    /// </summary>
    [ReleasedInterface]
	public interface ICFCElement7 : ICFCElement6
	{
		///<summary>
		///Specifies if this element can be a feedback start.
		///</summary>
		bool CanSetFeedbackStart { get; }

		/// <summary>
		/// Gets or sets whether this element is a feedback start element.
		/// </summary>
		bool IsFeedbackStart { get; set; }
	}
    
    /// <summary>
	/// CFC connection routing between 2 editors
	/// </summary>
	[ReleasedInterface]
	public interface ICFCElement8 : ICFCElement7
	{
		/// <summary>
		///Indicates if the functionBlock can be routed over 2 editors. True only on global connectors.
		/// </summary>
		bool CanRouteOver2Editors { get; }
		/// <summary>
		///Indicates if the connector is routed over the 2 Editors
		/// </summary>
		bool IsRoutedOver2Editors { get; set; }

		/// <summary>
		///Save the sourceHostGuid of the connected pin 
		/// </summary>
		Guid ConnectedSourceHostGuid { get; set; }
		/// <summary>
		///Save the sinkHostGuid of the connected pin 
		/// </summary>
		Guid ConnectedSinkHostGuid { get; set; }

		/// <summary>
		///Saves the persistent id of the sourceconnection (global variable) 
		/// </summary>
		long ConnectedSrcConnMarkId { get; set; }

		/// <summary>
		///Saves the name of the connected MarkVariable if the connected part isn't part of the CFC-Programm so this name
		//will be used for the global Variable. Without this the name would be gathered from the sink, but the editor 
		//don't find the Sink in a local viewmodel.
		/// </summary>
		String RoutedConnMarkGlobalVariableName { get; set; }

		/// <summary>
		///Saves the Datatype of the connected MarkVariable if the connected part isn't part of the CFC-Programm so this 
		//localVarDeclType will be used for the global Variable. Without this the name would be gathered from the sink, 
		//but the editor don't find the Sink in a local viewmodel.
		/// </summary>
		String RoutedConnMarkGlobalVariableType { get; set; }
	}
}
