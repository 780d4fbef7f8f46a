// Stands in for the Nevron diagram library's style types (Nevron.GraphicsCore): they hold what is set on them and paint nothing.
using System.Drawing;

namespace Nevron.GraphicsCore
{
	public enum HorzAlign
	{
		Center,
		Right
	}

	public enum VertAlign
	{
		Center,
		Bottom
	}

	/// <summary>
	/// A 16-bit on/off pattern along the stroke.
	/// </summary>
	public enum LinePattern
	{
		Dot = 0xAAAA,
		Dash = 0xFF00
	}

	public enum ArrowheadShape
	{
		Ball
	}

	public abstract class NFillStyle
	{
	}

	public class NColorFillStyle : NFillStyle
	{
		public NColorFillStyle(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }
	}

	public class NImageFillStyle : NFillStyle
	{
		public NImageFillStyle(Bitmap image)
		{
			Image = image;
		}

		public Bitmap Image { get; }
	}

	public class NStrokeStyle
	{
		public NStrokeStyle(Color color) : this(1f, color)
		{
		}

		public NStrokeStyle(float width, Color color)
		{
			Width = width;
			Color = color;
		}

		public float Width { get; set; }

		public Color Color { get; set; }

		public LinePattern Pattern { get; set; }
	}

	public class NArrowheadStyle
	{
		public NArrowheadStyle(ArrowheadShape shape, string id, NSizeL size, NFillStyle fillStyle, NStrokeStyle strokeStyle)
		{
			Shape = shape;
			Id = id;
			Size = size;
			FillStyle = fillStyle;
			StrokeStyle = strokeStyle;
		}

		public ArrowheadShape Shape { get; }
		public string Id { get; }
		public NSizeL Size { get; }
		public NFillStyle FillStyle { get; }
		public NStrokeStyle StrokeStyle { get; }
	}

	public class NFontStyle
	{
		public Font Font { get; set; }

		public NLength EmSize { get; set; }
	}

	public class NStringFormatStyle
	{
		public HorzAlign HorzAlign { get; set; }

		public VertAlign VertAlign { get; set; }
	}

	public class NTextStyle
	{
		public NTextStyle()
		{
		}

		public NTextStyle(Font font, Color color)
		{
			FontStyle.Font = font;
			Color = color;
		}

		public NFontStyle FontStyle { get; } = new NFontStyle();

		public NStringFormatStyle StringFormatStyle { get; } = new NStringFormatStyle();

		public Color Color { get; set; }

		public NPointL Offset { get; set; }
	}
}
