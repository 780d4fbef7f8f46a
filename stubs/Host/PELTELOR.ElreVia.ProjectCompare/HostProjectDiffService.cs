// Stands in for the host framework's project compare: the system instance of IProjectDiffService; it pairs the objects of two projects by guid (else by their path of names) and compares each pair: the embedded objects of a POU through the comparer that a part registers for their type, a textual declaration or implementation by its text, other values by their serialised form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[SystemInterface("PELTELOR.ElreVia.ProjectCompare.IProjectDiffService")]
	public class HostProjectDiffService : IProjectDiffService
	{
		public IProjectDiffOptions CreateDiffOptions() => new Options();

		/// <summary>
		/// The root stands for the projects; below it each object of either project, as a tree of the left project's places (an added object at the right one's).
		/// </summary>
		public IProjectDiffTreeElement CreateDiffTree(int nLeftProjectHandle, int nRightProjectHandle, IProjectDiffOptions options)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Dictionary<Guid, Guid> rightOfLeft = new Dictionary<Guid, Guid>();
			HashSet<Guid> rightGuids = new HashSet<Guid>(objectMgr.GetAllObjects(nRightProjectHandle));
			Dictionary<string, Guid> rightByName = rightGuids.GroupBy(g => objectMgr.GetDottedFullName(nRightProjectHandle, g)).ToDictionary(g => g.Key, g => g.First());
			foreach (Guid left in objectMgr.GetAllObjects(nLeftProjectHandle))
			{
				Guid right;
				if (rightGuids.Contains(left))
					rightOfLeft[left] = left;
				else if (rightByName.TryGetValue(objectMgr.GetDottedFullName(nLeftProjectHandle, left), out right))
					rightOfLeft[left] = right;
			}
			Element root = new Element(Guid.Empty, Guid.Empty, DiffState.Equal);
			Dictionary<Guid, Element> leftElements = new Dictionary<Guid, Element>(), rightElements = new Dictionary<Guid, Element>();
			foreach (Guid left in Ordered(objectMgr, nLeftProjectHandle))
			{
				Guid right;
				DiffState state = rightOfLeft.TryGetValue(left, out right) ? Compare(objectMgr.GetObjectToRead(nLeftProjectHandle, left), objectMgr.GetObjectToRead(nRightProjectHandle, right), options) : DiffState.Deleted;
				Element element = new Element(left, state == DiffState.Deleted ? Guid.Empty : right, state);
				Element parent;
				(leftElements.TryGetValue(objectMgr.GetMetaObjectStub(nLeftProjectHandle, left).ParentObjectGuid, out parent) ? parent : root).Children.Add(element);
				leftElements[left] = element;
				if (state != DiffState.Deleted)
					rightElements[right] = element;
			}
			foreach (Guid right in Ordered(objectMgr, nRightProjectHandle).Where(g => !rightElements.ContainsKey(g)))
			{
				Element element = new Element(Guid.Empty, right, DiffState.Added);
				Element parent;
				(rightElements.TryGetValue(objectMgr.GetMetaObjectStub(nRightProjectHandle, right).ParentObjectGuid, out parent) ? parent : root).Children.Add(element);
				rightElements[right] = element;
			}
			if (root.Children.Any(c => c.DiffState != DiffState.Equal))
				root.DiffState = DiffState.Changed;
			return root;
		}

		/// <summary>
		/// Opening a compared pair: the viewer that a part's factory creates for the object's type and the types of its embedded objects shows the two versions side by side; null when no part registers one.
		/// </summary>
		public IEmbeddedDiffViewer CreateEmbeddedDiffViewer(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, IProjectDiffOptions options)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IMetaObject left = objectMgr.GetObjectToRead(nLeftProjectHandle, leftObjectGuid);
			IEmbeddedDiffViewerFactory factory = ComponentManager.Singleton.ComponentTypes
				.Where(t => typeof(IEmbeddedDiffViewerFactory).IsAssignableFrom(t))
				.Select(t => (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.Instantiate(t))
				.FirstOrDefault(f => f.AcceptsObjectType(left.ObjectType, left.EmbeddedObjectTypes));
			if (factory == null)
				return null;
			return factory.Create(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, options.IgnoreWhitespace, options.IgnoreComments, options.IgnoreProperties,
				objectMgr.GetDottedFullName(nLeftProjectHandle, leftObjectGuid), objectMgr.GetDottedFullName(nRightProjectHandle, rightObjectGuid));
		}

		/// <summary>
		/// Parents before their children.
		/// </summary>
		private static IEnumerable<Guid> Ordered(IObjectManager objectMgr, int nProjectHandle)
		{
			Guid[] all = objectMgr.GetAllObjects(nProjectHandle);
			Queue<Guid> queue = new Queue<Guid>(all.Where(g => !all.Contains(objectMgr.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid)));
			while (queue.Count > 0)
			{
				Guid guid = queue.Dequeue();
				yield return guid;
				foreach (Guid child in objectMgr.GetMetaObjectStub(nProjectHandle, guid).SubObjectGuids)
					queue.Enqueue(child);
			}
		}

		private static DiffState Compare(IMetaObject left, IMetaObject right, IProjectDiffOptions options)
		{
			if (left.Object == null || right.Object == null || left.Object.GetType() != right.Object.GetType())
				return DiffState.Changed;
			PELTELOR.ElreVia.POUObject.IPOUObject leftPou = left.Object as PELTELOR.ElreVia.POUObject.IPOUObject;
			PELTELOR.ElreVia.POUObject.IPOUObject rightPou = (PELTELOR.ElreVia.POUObject.IPOUObject)right.Object;
			bool bEqual = leftPou != null
				? Equal(leftPou.Interface, rightPou.Interface, options) && Equal(leftPou.Implementation, rightPou.Implementation, options)
				: Equal(left.Object, right.Object, options);
			if (!bEqual)
				return DiffState.Changed;
			return left.Name == right.Name ? DiffState.Equal : DiffState.Changed;
		}

		/// <summary>
		/// An embedded object is compared by the comparer registered for its type, a textual declaration or ST implementation by the text written in it
		/// (its serialised form names the object's guid); otherwise two values are equal when they serialise alike.
		/// </summary>
		private static bool Equal(object left, object right, IProjectDiffOptions options)
		{
			if (left == null || right == null)
				return left == right;
			IEmbeddedObjectComparer comparer = left is IEmbeddedObject ? ComponentManager.Singleton.ComponentTypes
				.Where(t => typeof(IEmbeddedObjectComparer).IsAssignableFrom(t))
				.Select(t => (IEmbeddedObjectComparer)ComponentManager.Singleton.Instantiate(t))
				.FirstOrDefault(c => c.AcceptsObjectType(left.GetType())) : null;
			if (comparer != null)
				return comparer.CheckEquality((IEmbeddedObject)left, (IEmbeddedObject)right, options.IgnoreWhitespace, options.IgnoreComments, options.IgnoreProperties);
			PELTELOR.ElreVia.TextDocument.ITextDocument leftText = TextOf(left), rightText = TextOf(right);
			if (leftText != null && rightText != null)
				return leftText.Text == rightText.Text;
			return Serialize(left) == Serialize(right);
		}

		private static PELTELOR.ElreVia.TextDocument.ITextDocument TextOf(object value)
		{
			return (value as PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)?.TextDocument ?? (value as PELTELOR.ElreVia.STObject.ISTImplementationObject)?.TextDocument;
		}

		private static string Serialize(object value)
		{
			string stTemp = Path.GetTempFileName();
			try
			{
				HostXmlArchiveWriter writer = new HostXmlArchiveWriter();
				writer.Initialize(stTemp, System.Text.Encoding.UTF8);
				writer.Save(new Value { Content = value });
				return File.ReadAllText(stTemp);
			}
			finally
			{
				File.Delete(stTemp);
			}
		}

		private class Value : GenericObject2
		{
			[DefaultSerialization("Content")]
			public object Content { get; set; }
		}

		private class Element : IProjectDiffTreeElement
		{
			public Element(Guid leftObjectGuid, Guid rightObjectGuid, DiffState diffState)
			{
				LeftObjectGuid = leftObjectGuid;
				RightObjectGuid = rightObjectGuid;
				DiffState = diffState;
			}

			public List<Element> Children { get; } = new List<Element>();

			public IEnumerable<IProjectDiffTreeElement> ChildNodes => Children;

			public DiffState DiffState { get; set; }

			public Guid LeftObjectGuid { get; }

			public Guid RightObjectGuid { get; }
		}

		private class Options : IProjectDiffOptions
		{
			public bool IgnoreWhitespace { get; set; }

			public bool IgnoreComments { get; set; }

			public bool IgnoreProperties { get; set; }

			public bool CollapseRenames { get; set; }

			public bool CompareHidden { get; set; }

			public bool CompareTransient { get; set; }

			public bool ShowProjectsAreEqualMessage { get; set; }
		}
	}
}
