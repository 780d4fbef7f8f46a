// Stands in for the Nevron diagram library's connection points (Nevron.Diagram): ports and plugs keep their links to each other; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Nevron.GraphicsCore;

namespace Nevron.Diagram
{
	public abstract class NConnectionPoint : NDiagramNode
	{
		private PortType type;
		private NPointF? location;

		public NSizeF Offset { get; set; }

		public Guid AnchorUniqueId { get; set; }

		public PortType Type
		{
			get => type;
			set => SetProperty("Type", ref type, value);
		}

		/// <summary>
		/// The anchor's location moved by the offset, unless a location was set.
		/// </summary>
		public NPointF Location
		{
			get
			{
				if (location.HasValue)
					return location.Value;

				var shape = ParentNode?.ParentNode as NShape;
				var anchor = shape?.UniqueId == AnchorUniqueId ? shape : shape?.GetDescendantFromUniqueId(AnchorUniqueId, -1) as NShape;
				var origin = anchor?.Location ?? new NPointF(0f, 0f);
				return new NPointF(origin.X + Offset.Width, origin.Y + Offset.Height);
			}
			set => location = value;
		}

		/// <summary>
		/// The inward port this point is connected to.
		/// </summary>
		public NPort InwardPort { get; private set; }

		/// <summary>
		/// Links this point to an inward port, replacing any earlier link; false when the port can't
		/// take it.
		/// </summary>
		public bool Connect(NPort port)
		{
			if (port == null || port == this || !port.IsInward)
				return false;

			Disconnect();
			InwardPort = port;
			port.Connected.Add(this);
			return true;
		}

		public bool Disconnect()
		{
			if (InwardPort == null)
				return false;

			InwardPort.Connected.Remove(this);
			InwardPort = null;
			return true;
		}
	}

	public abstract class NPort : NConnectionPoint
	{
		internal readonly List<NConnectionPoint> Connected = new List<NConnectionPoint>();

		public bool IsInward => (Type & PortType.Inward) != 0;

		/// <summary>
		/// The ports connected to this one; null when there are none.
		/// </summary>
		public NNodeList OutwardPorts => Connected.OfType<NPort>().Any() ? new NNodeList(Connected.OfType<NPort>()) : null;

		/// <summary>
		/// Every port and plug connected to this one; null when there are none.
		/// </summary>
		public NNodeList ConnectedPoints => Connected.Count > 0 ? new NNodeList(Connected) : null;
	}

	public class NPointPort : NPort
	{
		public NPointPort()
		{
		}

		public NPointPort(PointIndexMode mode, int customIndex)
		{
			Mode = mode;
			CustomIndex = customIndex;
		}

		public NPointPort(Guid anchorUniqueId, PointIndexMode mode, int customIndex) : this(mode, customIndex)
		{
			AnchorUniqueId = anchorUniqueId;
		}

		public PointIndexMode Mode { get; }

		public int CustomIndex { get; }
	}

	public abstract class NPlug : NConnectionPoint
	{
	}

	public class NStartPlug : NPlug
	{
	}

	public class NEndPlug : NPlug
	{
	}

	public class NLabel : NDiagramElement
	{
		public NLabel(string text)
		{
			Text = text;
		}

		public string Text { get; set; }
	}

	/// <summary>
	/// A label placed at a percentage along a line shape.
	/// </summary>
	public class NLogicalLineLabel : NLabel
	{
		public NLogicalLineLabel(string text, Guid lineUniqueId, float percent, bool followLine, bool keepUpright) : base(text)
		{
			LineUniqueId = lineUniqueId;
			Percent = percent;
			FollowLine = followLine;
			KeepUpright = keepUpright;
		}

		public Guid LineUniqueId { get; }
		public float Percent { get; }
		public bool FollowLine { get; }
		public bool KeepUpright { get; }
	}
}
