using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Definiert die Schnittstelle eines Elements im CFC-Editor.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCItem : IGenericObject
	{
		/// <summary>
		/// Id is settable, so uniqueness within an implementation object is kept by whoever assigns
		/// it; Find and list lookups rely on it.
		/// </summary>
		long Id { get; set; }
		/// <summary>
		/// The list currently holding the item; it is settable so lists can update it on add and
		/// remove.
		/// </summary>
		ICFCItemList OwningList { get; set; }

		Rectangle Bounds { get; set; }

		string Declarations { get; }
		string Statements { get; }

		/// <summary>
		/// nIndex selects one of the item's expressions; GetContentString takes offset and length
		/// by ref so it can return the matched range, with bWord limiting it to a word.
		/// </summary>
		string GetExpression (int nIndex);
		string GetContentString(ref short nOffset, ref int nLength, bool bWord);


		void Accept(ICFCItemVisitor visitor);

		/// <summary>
		/// Item-level change event; the same argument type is used by the implementation object's
		/// ItemChanged.
		/// </summary>
		event CFCItemChangedEventHandler ItemChanged;

		IInputAssistantCategory[] InputAssistantCategories { get; }
    }

    /// <summary>
    /// Definiert die Schnittstelle eines Elements im Extended CFC-Editor.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCItem2 : ICFCItem
    {
		/// <summary>
		/// Each numbered interface extends the previous one, so callers test for the highest
		/// version they need and fall back otherwise.
		/// </summary>
		string PragmaStatements { get; }
    }

    /// <summary>
    /// Definiert die Schnittstelle eines Elements im Extended CFC-Editor.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCItem3 : ICFCItem2
    {
		/// <summary>
		/// Gets the 'Statements' value without any errors.
		/// </summary>
		string StatementsNoErrors { get; }
    }

    /// <summary>
    /// Definiert die Schnittstelle eines Elements im Declaration CFC-Editor.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCItem4 : ICFCItem3
    {
        /// <summary>
        /// Items without an execution order, such as texts, report false here.
        /// </summary>
        bool HasExecutionOrder { get; }
    }

    /// <summary>
    /// Definiert die Schnittstelle eines Elements im Declaration CFC-Editor.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCItem5 : ICFCItem4
    {
		/// <summary>
		/// Provides a full statement for the element (including Pragmas etc.), without taking the Abbreviate-Implicit Declarations flag into account.
		/// </summary>
		string FullStatementsNotImplicit { get; }
		
        /// <summary>
        /// Provides an element group id, the element is assigned to. If "null" the element does not belong to any group.
        /// </summary>
        Guid? ElementGroupId { get; set; }
        /// <summary>
        /// Indicates if element belongs to a group.
        /// </summary>
        bool IsPartOfAGroup { get; }
	}

	/// <summary>
	/// Provides BlockInit statements
	/// </summary>
	/// <remarks>
	/// The existence of this interface implies that this object represents an element
	/// within a parameter initialization object.
	/// </remarks>
	[ReleasedInterface]
	public interface ICFCItem6 : ICFCItem5
	{
		///<summary>
		///Gets the declarations for parameter initialization
		///</summary>
		String ParameterInitializationDeclaration { get; }
	}
}
