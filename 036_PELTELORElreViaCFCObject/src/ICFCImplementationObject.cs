/*
 * Defines the CFC implementation: a list of items found by id, an execution-order query, visitor
 * traversal, and events for items being added, removed or changed. It also provides text lookup by
 * position. ICFCImplementationObject2 adds automatic or fixed canvas sizing.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>
    /// Definiert die Schnittstelle zur CFC-Implementierung.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCImplementationObject : IImplementationObject, IEmbeddedObject, ILanguageModelSnippetProvider
    {
        // Zugriff auf die Elemente der CFC
        ICFCItemList Items { get; }
        ICFCItem Find(long nId);
        int GetExecutionOrder (ICFCItem item);
        void Accept(ICFCItemVisitor visitor);

        event CFCItemEventHandler ItemAdded;
        event CFCItemEventHandler ItemRemoved;
		event CFCItemChangedEventHandler ItemChanged;

		string GetPositionText(long nPosition);
		/// <summary>
		/// nPosition and nLength are ref parameters, so the call may update both for the caller.
		/// </summary>
		string GetContentString(ref long nPosition, ref int nLength, bool bWord);
		object Clone();
	}

    /// <summary>
    /// Definiert die Schnittstelle zur CFC-Implementierung.
    /// </summary>
    [ReleasedInterface]
    public interface ICFCImplementationObject2 : ICFCImplementationObject
    {
        /// <summary>
        /// Together with CanvasSize this lets the canvas be sized automatically or set to a fixed
        /// Size.
        /// </summary>
        Boolean AutoSizeCanvas { get; set; }
        Size CanvasSize { get; set; }

    }

}
