/*
 * Builds a module shape with the shared helper from this module's name, slot count, border colour
 * and background image. It then passes the group through the overridable CreateConnectors and
 * recomputes bounds so that any added connector shapes are counted.
 */
using System.Drawing;
using LantaLor.ShapeMakers.Helper;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using Nevron.Diagram;

namespace LantaLor.ShapeMakers.ShapeMakers.DevicesBase
{
	public class HadronModuleShapeMaker : ModuleShapeMaker
	{
		public HadronModuleShapeMaker(IModuleBaseWrapper baseWrapper) : base(baseWrapper)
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
