// Stands in for the Nevron diagram library's element tree (Nevron.Diagram): elements know their parent, their document and their children; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Nevron.Dom;

namespace Nevron.Diagram
{
	public abstract class NDiagramElement : INUniquelyIdentifiable
	{
		private string name;
		private NStyle style;

		public Guid UniqueId { get; set; } = Guid.NewGuid();

		/// <summary>
		/// Unnamed elements are called after their type without the N prefix, e.g. "PolylineShape".
		/// </summary>
		public string Name
		{
			get => name ?? DefaultName(GetType());
			set => name = value;
		}

		public object Tag { get; set; }

		public NDiagramElement ParentNode { get; internal set; }

		public NStyle Style
		{
			get => style ?? (style = new NStyle());
			set => style = value;
		}

		public NDocument Document
		{
			get
			{
				for (var node = this; node != null; node = node.ParentNode)
				{
					if (node is NDocument document)
						return document;
				}

				return null;
			}
		}

		/// <summary>
		/// Outside a document there is no history, as with the library.
		/// </summary>
		public virtual NHistoryService HistoryService => Document?.HistoryService;

		internal virtual IEnumerable<NDiagramElement> ChildElements => Enumerable.Empty<NDiagramElement>();

		/// <summary>
		/// Searches the subtree; a negative depth searches all of it.
		/// </summary>
		public NDiagramElement GetDescendantFromUniqueId(Guid uniqueId, int depth)
		{
			if (depth == 0)
				return null;

			foreach (var child in ChildElements)
			{
				if (child.UniqueId == uniqueId)
					return child;

				var found = child.GetDescendantFromUniqueId(uniqueId, depth - 1);
				if (found != null)
					return found;
			}

			return null;
		}

		/// <summary>
		/// Called before a property changes; returning false keeps the old value.
		/// </summary>
		protected virtual bool OnPropertyChanging(string propertyName, object newValue) => true;

		protected virtual void OnPropertyChanged(string propertyName)
		{
		}

		protected void SetProperty<T>(string propertyName, ref T field, T value)
		{
			if (EqualityComparer<T>.Default.Equals(field, value) || !OnPropertyChanging(propertyName, value))
				return;

			field = value;
			OnPropertyChanged(propertyName);
		}

		private static string DefaultName(Type type)
		{
			var typeName = type.Name;
			return typeName.Length > 1 && typeName[0] == 'N' && char.IsUpper(typeName[1]) ? typeName.Substring(1) : typeName;
		}
	}

	public abstract class NDiagramNode : NDiagramElement
	{
	}

	/// <summary>
	/// Undo history of a document: edits made while it is paused are not recorded.
	/// </summary>
	public class NHistoryService
	{
		private int pauseCount;

		public bool IsPaused => pauseCount > 0;

		public void Pause() => pauseCount++;

		public void Resume()
		{
			if (pauseCount > 0)
				pauseCount--;
		}
	}

	/// <summary>
	/// Holds the top-level shapes of a drawing.
	/// </summary>
	public class NDocument : NDiagramElementCollection
	{
		private readonly NHistoryService historyService = new NHistoryService();

		public override NHistoryService HistoryService => historyService;
	}

	public class NStyle
	{
		public Nevron.GraphicsCore.NFillStyle FillStyle { get; set; }
		public Nevron.GraphicsCore.NStrokeStyle StrokeStyle { get; set; }
		public Nevron.GraphicsCore.NTextStyle TextStyle { get; set; }
		public Nevron.GraphicsCore.NArrowheadStyle StartArrowheadStyle { get; set; }
		public Nevron.GraphicsCore.NArrowheadStyle EndArrowheadStyle { get; set; }

		public static void SetTextStyle(NDiagramElement element, Nevron.GraphicsCore.NTextStyle textStyle)
		{
			element.Style.TextStyle = textStyle;
		}
	}

	public class NMaster
	{
		public static readonly Nevron.GraphicsCore.NSizeI DefaultIconImageSize = new Nevron.GraphicsCore.NSizeI(32, 32);
	}
}
