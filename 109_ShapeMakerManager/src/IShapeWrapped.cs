using System;
using System.Drawing;

namespace ShapeMakerManager
{
    /// <summary>
    /// A diagram shape seen without the diagram library's types.
    /// </summary>
    public interface IShapeWrapped
    {
        object ShapeObject { get; }

        string Name { get; }

        Guid UniqueId { get; set; }

        PointF Location { get; set; }

        PointF Center { get; set; }

        float Height { get; }

        float Width { get; }

        int ZOrder { get; set; }

        object Tag { get; set; }

        IShapeWrapped Rewrap();
    }
}
