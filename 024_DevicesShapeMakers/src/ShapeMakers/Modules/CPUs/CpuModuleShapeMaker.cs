/*
 * Module maker for CPU modules that keeps the base module group and only moves its name text; it
 * relies on the base shape having children named "Rect" and "ObjectName".
 */
using System.Diagnostics.CodeAnalysis;
using DevicesShapeMakers;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using Nevron.Diagram;
using Nevron.GraphicsCore;

namespace DevicesShapeMakers.ShapeMakers.Modules.CPUs
{
	public class CpuModuleShapeMaker : ModuleShapeMaker
	{
		public CpuModuleShapeMaker(IModuleBaseWrapper baseWrapper)
			: base(baseWrapper)
		{

		}

		public override NShape CreateNewShape()
		{
			NGroup ramModuleShape = base.CreateNewShape() as NGroup;
			NRectangleShape innerRectangle = ramModuleShape
				.Shapes.GetChildByName("Rect") as NRectangleShape;

			NShape moduleNameTxt = ramModuleShape.Shapes.GetChildByName("ObjectName") as NTextShape;
			// The matrix turns the text a quarter turn so it runs vertically, and offsets it by
			// the rectangle's width less 24 and its height less 16.5.
			moduleNameTxt.Transform = new NMatrix2DF(0, -1, 1, 0, innerRectangle.Width - 24f, innerRectangle.Height - 16.5f);

			return ramModuleShape;
		}
	}
}
