using System;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// What a box element calls: a function, a function block instance, a program, a method or
	/// property, a sub element; Unknown until its text names one.
	/// </summary>
	public enum KindOfCall
	{
		Unknown,
		Afp,
		Fb,
		Prg,
		Method,
		Property,
		SubElement,
		DisabledField,
		LibraryTree
	}

	/// <summary>
	/// Direction of a pin on its element.
	/// </summary>
	public enum PinDirection
	{
		Input,
		Output,
		InOut
	}

	/// <summary>
	/// Set/reset behaviour of an output pin.
	/// </summary>
	public enum SetReset
	{
		None,
		Set,
		Reset
	}

	/// <summary>
	/// Set/reset behaviour of an output pin, or an assignment by reference.
	/// </summary>
	public enum SetResetRef
	{
		None,
		Set,
		Reset,
		Ref
	}

	/// <summary>
	/// How a defined input value reaches the process value behind it.
	/// </summary>
	public enum ProcessValueAccess
	{
		None,
		Read,
		Write
	}

	/// <summary>
	/// Where a parameter of an element comes from.
	/// </summary>
	public enum ParameterOrigin
	{
		Declaration,
		Library,
		DataFlowIn,
		PreparedParameter
	}

	/// <summary>
	/// The part of a page an element is placed in.
	/// </summary>
	public enum PageArea
	{
		Unspecified,
		InnerPage,
		Left,
		Right,
		Top,
		Bottom,
		LowerLeft,
		LowerRight,
		InputDecl,
		OutputLayout,
		InOuterMargin,
		OutOuterMargin
	}

	/// <summary>
	/// Direction of a line segment of a routed connection.
	/// </summary>
	public enum Orientation
	{
		Horizontal,
		Vertical
	}

	/// <summary>
	/// Kind and state of a routing point.
	/// </summary>
	[Flags]
	public enum PointFlags
	{
		NoFlag = 0,
		Left = 0x1,
		Right = 0x2,
		Top = 0x4,
		Bottom = 0x8,
		LeftOffset = 0x10,
		RightOffset = 0x20,
		TopOffset = 0x40,
		BottomOffset = 0x80,
		Join = 0x100,
		ControlPoint = 0x200,
		BendEnabled = 0x400,
		Blocked = 0x800,
		Obstacle = 0x1000,
		IntersectControlpointLine = 0x2000,
		DoesBelongToAnUnroutableConnection = 0x4000
	}
}
