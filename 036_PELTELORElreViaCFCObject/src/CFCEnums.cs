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
		LibraryTree,
		Call,
		MethodCall,
		LocalMethodCall,
		GlobalMethodInstanceCall,
		MethodGetter,
		MethodSetter,
		ActionCall,
		ActionHotCall,
		TransitionCall,
		LibFunctionCall,
		LocalPouColdCall,
		PouReferenceCall,
		Operator,
		IEC3_PLCopenAdd,
		kocAlgo,
		INPUT,
		OUTPUT,
		INOUT,
		INOUT_INTERNAL,
		INOUT_READ,
		RETURN,
		OUTPUT_INVERTED,
		Function = Afp,
		FunctionBlock = Fb,
		FUNCTION_BLOCK = Fb,
		Program = Prg
	}

	/// <summary>
	/// Direction of a pin on its element.
	/// </summary>
	public enum PinDirection
	{
		Input,
		Output,
		InOut,
		IN_OPTIONAL,
		InternalInput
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
		Write,
		NoAccess
	}

	/// <summary>
	/// Where a parameter of an element comes from.
	/// </summary>
	public enum ParameterOrigin
	{
		Declaration,
		Library,
		DataFlowIn,
		PreparedParameter,
		ReadWrite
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
		OutOuterMargin,
		FreeDrawing,
		Hidden,
		LeftBorder,
		LeftMargin,
		MarginLeft,
		MarginRight,
		Normal,
		RightBorder,
		RightMargin,
		VariableInOut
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
		DoesBelongToAnUnroutableConnection = 0x4000,
		IsJoint = 0x8000,
		PF_DirX1 = 0x10000,
		PF_DirX2 = 0x20000,
		PF_DirY1 = 0x40000,
		PF_DirY2 = 0x80000,
		PF_JointCandidate = 0x100000,
		PF_Routing_Checkpoint = 0x200000,
		PF_Routing_Joint = 0x400000,
		PF_TempObstacle = 0x800000,
		PF_True_Obstacle = 0x1000000
	}
}
