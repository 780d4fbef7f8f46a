// Stands in for the Nevron diagram library's element collections (Nevron.Diagram).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Nevron.Diagram
{
	public class NNodeList : List<NDiagramElement>
	{
		public NNodeList(IEnumerable<NDiagramElement> items) : base(items)
		{
		}
	}

	public class NDiagramElementCollection : NDiagramNode, IEnumerable
	{
		private readonly List<NDiagramElement> children = new List<NDiagramElement>();

		public int ChildrenCount => children.Count;

		internal override IEnumerable<NDiagramElement> ChildElements => children;

		public void AddChild(NDiagramElement child)
		{
			child.ParentNode = this;
			children.Add(child);
		}

		public NDiagramElement GetChildAt(int index) => children[index];

		public NDiagramElement GetChildByName(string name) => children.FirstOrDefault(child => child.Name == name);

		public void RemoveAllChildren()
		{
			foreach (var child in children)
				child.ParentNode = null;
			children.Clear();
		}

		public IEnumerator GetEnumerator() => children.GetEnumerator();
	}

	public class NShapeCollection : NDiagramElementCollection
	{
		public NShapeCollection()
		{
			Name = "Shapes";
		}
	}

	public class NLabelCollection : NDiagramElementCollection
	{
		public NLabelCollection()
		{
			Name = "Labels";
		}
	}

	public class NPlugCollection : NDiagramElementCollection
	{
		public NPlugCollection()
		{
			Name = "Plugs";
		}
	}

	public class NPortCollection : NDiagramElementCollection
	{
		public NPortCollection()
		{
			Name = "Ports";
		}

		public Guid DefaultOutwardPortUniqueId { get; set; }

		/// <summary>
		/// The port named by DefaultOutwardPortUniqueId, else the first port that can be outward.
		/// </summary>
		public NPort DefaultOutwardPort
		{
			get
			{
				var ports = this.OfType<NPort>().ToList();
				return ports.FirstOrDefault(port => DefaultOutwardPortUniqueId != Guid.Empty && port.UniqueId == DefaultOutwardPortUniqueId)
					?? ports.FirstOrDefault(port => (port.Type & PortType.Outward) != 0);
			}
		}
	}
}
