using System;
using CommunityToolkit.Diagnostics;
using Nevron.Diagram;


namespace DevicesShapeMakers.Connectors
{
	/// <summary>
	/// A simple object that holds data, kind of like a struct. The ctor is the only place where there's logic.
	/// </summary>

	public class Connector
	{
		/// <summary>
		/// A null name throws at construction, so Name is never null afterwards; order may be any
		/// byte value.
		/// </summary>
		public Connector(string name, byte order, ConnectorType connectorType)
		{
			Guard.IsNotNull(name, nameof(name));

			Name = name;
			Order = order;
			ConnectorType = connectorType;
		}

	
		public string Name { get; }
		public byte Order { get; }
		public ConnectorType ConnectorType { get; }


		/// <summary>
		/// Any byte outside the three defined members throws here, since the enum can hold
		/// undefined values.
		/// </summary>
		public PortType PortType =>
			ConnectorType switch
						 {
							ConnectorType.In => PortType.Inward,
							ConnectorType.Out => PortType.Outward,
							ConnectorType.InOut => PortType.InwardAndOutward,
							_ => throw new InvalidOperationException($"THe connector type {ConnectorType} is not supported.")
						};
	}
}
