/*
 * Presents a Nevron NShape through IShapeWrapped, converting locations and centers between
 * System.Drawing PointF and NPointF and passing the other properties straight through. The shape
 * is reached by a stored function, so a wrapper made from a shape maker follows whatever shape the
 * maker holds, while one made from an NShape stays fixed to that shape.
 */
using System;
using System.Drawing;
using CommunityToolkit.Diagnostics;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using Nevron.Diagram;
using Nevron.GraphicsCore;

namespace ShapeMakerManager.Wrappers
{
    internal class ShapeWrapped : IShapeWrapped
    {
      /// <summary>
      /// Invoked on every property access; never null, as the constructor guards it.
      /// </summary>
      private readonly Func<NShape> getShape;
      private ShapeWrapped(Func<NShape> getShape)
      {
        Guard.IsNotNull(getShape, nameof(getShape));

        this.getShape = getShape;
      }

      public NShape Shape => getShape.Invoke();

      public static ShapeWrapped Wrap(DeviceShapeMaker shapeMaker)
      {
          Guard.IsNotNull(shapeMaker, nameof(shapeMaker));
          return new ShapeWrapped(() => shapeMaker.Shape);
      }

      public static ShapeWrapped Wrap(NShape shape)
      {
          Guard.IsNotNull(shape, nameof(shape));

          return new ShapeWrapped(() => shape);
      }

      public object ShapeObject => Shape;

      public string Name => Shape.Name;

      public Guid UniqueId
      {
        get => Shape.UniqueId;
        set => Shape.UniqueId = value;
      }

      public PointF Location
      {
        get => Shape.Location.ToPointF();
        set => Shape.Location = new NPointF(value);
      }

      public PointF Center
      {
        get => Shape.Center.ToPointF();
        set => Shape.Center = new NPointF(value);
      }

      public float Height => Shape.Height;

      public float Width => Shape.Width;

      public int ZOrder
      {
        get => Shape.ZOrder;
        set => Shape.ZOrder = value;
      }

      public object Tag
      {
        get => Shape.Tag;
        set => Shape.Tag = value;
      }

      /// <summary>
      /// Pins the current shape: the result keeps it even if a maker-based source later switches to
      /// another shape.
      /// </summary>
      public IShapeWrapped Rewrap()
      {
        return Wrap(Shape);
      }

      public override string ToString()
      {
        return Name;
      }
    }
}
