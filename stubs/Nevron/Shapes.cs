// Stands in for the Nevron diagram library's shapes (Nevron.Diagram): each holds its bounds, style, transform and child elements; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Nevron.GraphicsCore;

namespace Nevron.Diagram
{
	public abstract class NAggregateModel : NDiagramNode
	{
		public NDiagramElement GetChildByName(string name) => ChildElements.FirstOrDefault(child => child.Name == name);
	}

	/// <summary>
	/// The untransformed size of a shape.
	/// </summary>
	public class NModel
	{
		private readonly NShape shape;

		internal NModel(NShape shape)
		{
			this.shape = shape;
		}

		public float Width => shape.Width;

		public float Height => shape.Height;
	}

	public abstract class NShape : NAggregateModel
	{
		protected NShape(float x, float y, float width, float height)
		{
			SetBounds(x, y, width, height);
		}

		public float Width { get; private set; }

		public float Height { get; private set; }

		public NPointF Location { get; set; }

		public NPointF Center
		{
			get => new NPointF(Location.X + Width / 2, Location.Y + Height / 2);
			set => Location = new NPointF(value.X - Width / 2, value.Y - Height / 2);
		}

		public NModel Model => new NModel(this);

		public NAbilities Protection { get; set; }

		public NMatrix2DF Transform { get; set; } = new NMatrix2DF(0f, 0f);

		public int ZOrder { get; set; }

		/// <summary>
		/// Only stored in this stub, which has no router, so the setting never changes a
		/// connector's path; the library's routing uses it to decide which shapes a connector goes
		/// around.
		/// </summary>
		public RouteObstacleType RouteObstacleType { get; set; }

		/// <summary>
		/// Null until CreateShapeElements asks for ports.
		/// </summary>
		public NPortCollection Ports { get; private set; }

		public NLabelCollection Labels { get; protected set; }

		public NPlugCollection Plugs { get; protected set; }

		public virtual NStartPlug StartPlug => null;

		public virtual NEndPlug EndPlug => null;

		internal override IEnumerable<NDiagramElement> ChildElements =>
			new NDiagramElement[] { Ports, Labels, Plugs }.Where(collection => collection != null);

		public void CreateShapeElements(ShapeElementsMask mask)
		{
			if ((mask & ShapeElementsMask.Ports) != 0 && Ports == null)
				Ports = Attach(new NPortCollection());
		}

		protected T Attach<T>(T collection) where T : NDiagramElementCollection
		{
			collection.ParentNode = this;
			return collection;
		}

		protected void SetBounds(float x, float y, float width, float height)
		{
			Location = new NPointF(x, y);
			Width = width;
			Height = height;
		}

		protected void SetBounds(IEnumerable<NPointF> points)
		{
			var list = points.ToList();
			if (list.Count == 0)
				return;

			var left = list.Min(point => point.X);
			var top = list.Min(point => point.Y);
			SetBounds(left, top, list.Max(point => point.X) - left, list.Max(point => point.Y) - top);
		}
	}

	public class NGroup : NShape
	{
		public NGroup() : base(0f, 0f, 0f, 0f)
		{
			Shapes = Attach(new NShapeCollection());
		}

		public NShapeCollection Shapes { get; }

		internal override IEnumerable<NDiagramElement> ChildElements => new NDiagramElement[] { Shapes }.Concat(base.ChildElements);

		/// <summary>
		/// Makes the group's bounds the union of its children's bounds (transforms are not applied).
		/// </summary>
		public void UpdateModelBounds()
		{
			var shapes = Shapes.OfType<NShape>().ToList();
			if (shapes.Count == 0)
				return;

			SetBounds(shapes.SelectMany(shape => new[]
			{
				shape.Location,
				new NPointF(shape.Location.X + shape.Width, shape.Location.Y + shape.Height)
			}));
		}
	}

	public class NRectangleShape : NShape
	{
		public NRectangleShape(float x, float y, float width, float height) : base(x, y, width, height)
		{
		}
	}

	public class NTextShape : NShape
	{
		public NTextShape(string text, float x, float y, float width, float height) : base(x, y, width, height)
		{
			Text = text;
		}

		public NTextShape(string text, NPointF location, NSizeF size) : this(text, location.X, location.Y, size.Width, size.Height)
		{
		}

		public string Text { get; set; }
	}

	public class NPolylineShape : NShape
	{
		public NPolylineShape(NPointF[] points) : base(0f, 0f, 0f, 0f)
		{
			Points = points;
			SetBounds(points);
			Labels = Attach(new NLabelCollection());
		}

		public NPointF[] Points { get; }
	}

	public class NLineShape : NShape
	{
		public NLineShape(NPointF start, NPointF end) : base(0f, 0f, 0f, 0f)
		{
			StartPoint = start;
			EndPoint = end;
			SetBounds(new[] { start, end });
			Labels = Attach(new NLabelCollection());
		}

		public NPointF StartPoint { get; }

		public NPointF EndPoint { get; }
	}

	/// <summary>
	/// A line with a start and an end plug that can be connected to ports.
	/// </summary>
	public class NRoutableConnector : NShape
	{
		private readonly NStartPlug startPlug = new NStartPlug();
		private readonly NEndPlug endPlug = new NEndPlug();

		public NRoutableConnector(RoutableConnectorType type, NPointF[] points) : base(0f, 0f, 0f, 0f)
		{
			ConnectorType = type;
			Points = points;
			SetBounds(points);
			Labels = Attach(new NLabelCollection());
			Plugs = Attach(new NPlugCollection());
			Plugs.AddChild(startPlug);
			Plugs.AddChild(endPlug);
		}

		public RoutableConnectorType ConnectorType { get; }

		public NPointF[] Points { get; }

		/// <summary>
		/// Only stored in this stub: the connector is never rerouted, so Points stay as given to
		/// the constructor, while the library reroutes the connector according to this setting.
		/// </summary>
		public RerouteAutomatically RerouteAutomatically { get; set; }

		public override NStartPlug StartPlug => startPlug;

		public override NEndPlug EndPlug => endPlug;
	}
}
