/*
 * Builds a CPU module shape the same way as the generic module maker. The shared helper draws the
 * body from the name, slots, border colour and background image, CreateConnectors adds connector
 * elements, and bounds are recomputed last.
 */
using System.Drawing;
using LantaLor.ShapeMakers.Helper;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.Modules.CPUs;
using DevicesShapeMakers.Wrappers;
using Nevron.Diagram;
using Nevron.GraphicsCore;

namespace LantaLor.ShapeMakers.ShapeMakers.Modules.CPUs
{
	public class HadronCpuModuleShapeMaker : CpuModuleShapeMaker
	{
		public HadronCpuModuleShapeMaker(IModuleBaseWrapper baseWrapper) : base(baseWrapper)
		{
		}

		#region Create shape

		public override NShape CreateNewShape()
		{
			Color borderColor = GetBorderColor();
			Bitmap backImage = GetBackgroundImage();
			NGroup shape = ShapeHelper.CreateModuleShape(Name, Slots, borderColor, backImage);
			shape = CreateConnectors(shape);
			shape.UpdateModelBounds();
			return shape;
		}

		#endregion
	}
}
