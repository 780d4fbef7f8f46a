/*
 * Builds a rack group whose image-filled body is drawn at half the background bitmap's pixel size.
 * One InOut port per slot is spread along the body, and an invisible vertical line carries the
 * rack name label. Slot ports are anchored to the body rectangle, so the body must stay in axis
 * with the group for the port offsets to line up. Bounds are recomputed after all children are
 * added.
 */
using System;
using System.Drawing;
using System.Globalization;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Workaround;
using DevicesShapeMakers.Wrappers;
using LantaLor.ShapeMakers.Helper;
using Nevron;
using Nevron.GraphicsCore;
using Nevron.Diagram;
using static  System.Drawing.Color;

// ReSharper disable SuggestVarOrType_DeclaredTypes
namespace LantaLor.ShapeMakers.ShapeMakers.DevicesBase
{

	public class HadronRackShapeMaker : RackShapeMaker
	{
		public HadronRackShapeMaker(IRackBaseWrapper rackBaseWrapper) : base(rackBaseWrapper)
		{
		}

		# region Create shape

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
		public override NShape CreateNewShape()
       {
           NGroup shape = new NGroup();

           shape.Protection = new NAbilities((AbilitiesMask)13312);
           shape.Name = Name;
           shape.RouteObstacleType = RouteObstacleType.AlwaysObstacle;

           IDeviceBaseWrapper deviceBaseWrapper = DeviceBaseWrapper;
           Bitmap bitmap = deviceBaseWrapper.GetBackgroundImage();

           // It is important here to create rectangle corresponding to graphical element which is aligns ports
           // It is not necessary that it is really a rectangle but it has to be in axis with shape
           NRectangleShape rackShape = new NRectangleShape(0, 0, bitmap.Width / 2f, bitmap.Height / 2f);
           rackShape.Protection = new NAbilities((AbilitiesMask)1033);
           rackShape.Style.FillStyle = new NImageFillStyle(bitmap);
           rackShape.Style.StrokeStyle = new NStrokeStyle(Transparent);
           shape.Shapes.AddChild(rackShape);
           shape.CreateShapeElements(ShapeElementsMask.Ports);
           // The usable width leaves out 80 pixels, is halved to match the body scale and is split
           // per slot, so a 1200-pixel bitmap with 10 slots gives 56 units per slot.
           float slotOffset = (bitmap.Width - 80) / 2f / Slots;
           float x = slotOffset;
           // Ports get a -29 shift; at the ninth slot it drops to -30 and stays there for all
           // later slots. With 56 units per slot, slot 1 lands at 27 and slot 9 at 474.
           float slotCorrector = -29f;
           for (int i = 0; i < Slots; i++)
           {
				
	           x = slotOffset * (i + 1);
	           if (i == 8) slotCorrector--;
			   // Each port takes its slot index as its point index, unlike the index 0 used by
			   // module ports.
			   NPointPort port = new WorkaroundPointPort(PointIndexMode.Number, i);
				// The vertical position is a third of the slot height, about 149.3, for every
				// slot.
				port.Offset = new NSizeF(x + slotCorrector, ShapeHelper.HadronSlotSize.Height/3);
               port.Type = PortType.InOut;
				// Names are two-digit and culture independent: Slot_01, Slot_02 and so on.
				port.Name = string.Format(CultureInfo.InvariantCulture, "Slot_{0:00}", i + 1);
				port.AnchorUniqueId = rackShape.UniqueId;
				
				shape.Ports.AddChild(port);  
			}

			NPolylineShape polylineShape = new NPolylineShape(new[] { new NPointF(0f, ShapeHelper.HadronSlotSize.Height), new NPointF(0f, 0f) });
           polylineShape.Protection = new NAbilities((AbilitiesMask)1033);
           // Default labels are cleared so the rack name label is the polyline's only label.
           polylineShape.Labels.RemoveAllChildren();

           NLogicalLineLabel label = new NLogicalLineLabel(Name, polylineShape.UniqueId, 0f, true, true);
           label.Name = "RackNo_label";
			NTextStyle textStyle = new NTextStyle(new Font(new FontFamily("Arial"), 14f,
               FontStyle.Bold | FontStyle.Italic), Black) { StringFormatStyle = { HorzAlign = HorzAlign.Center }, Offset = new NPointL(-10,-10)};

			NStyle.SetTextStyle(label, textStyle);
           polylineShape.Labels.AddChild(label);
			// A transparent stroke hides the line itself and leaves only its label visible.
			polylineShape.Style.StrokeStyle = new NStrokeStyle(Transparent);
           shape.Shapes.AddChild(polylineShape);

			shape.UpdateModelBounds();
            return shape;
        }

	

		#endregion  Create shape
    }
}
