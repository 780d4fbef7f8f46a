// Stands in for the Nevron diagram library's option enums (Nevron.Diagram).
using System;

namespace Nevron.Diagram
{
	/// <summary>
	/// What a shape's protection forbids; 0x409 is Select, Print and InplaceEdit together.
	/// </summary>
	[Flags]
	public enum AbilitiesMask
	{
		Select = 0x1,
		Delete = 0x4,
		Print = 0x8,
		InplaceEdit = 0x400,
		ChangeAspectRatio = 0x1000,
		Ungroup = 0x2000
	}

	[Flags]
	public enum PortType
	{
		Inward = 1,
		Outward = 2,
		InwardAndOutward = Inward | Outward,
		Out = Outward,
		InOut = InwardAndOutward
	}

	public enum PointIndexMode
	{
		None,
		Index,
		Number,
		HardFixed
	}

	[Flags]
	public enum ShapeElementsMask
	{
		Ports = 1
	}

	public enum RouteObstacleType
	{
		Shape,
		AlwaysObstacle
	}

	public enum RerouteAutomatically
	{
		RerouteOnlyObstacleOverlapped
	}

	public enum RoutableConnectorType
	{
		DynamicPolyline
	}

	public struct NAbilities
	{
		public NAbilities(AbilitiesMask mask)
		{
			Mask = mask;
		}

		public AbilitiesMask Mask { get; }
	}
}
