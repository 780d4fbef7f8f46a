// Stands in for the Nevron diagram library's geometry types (Nevron.GraphicsCore): plain values that hold what is set on them.
using System;
using System.Drawing;

namespace Nevron.GraphicsCore
{
	public struct NPointF
	{
		public NPointF(float x, float y)
		{
			X = x;
			Y = y;
		}

		public NPointF(PointF point) : this(point.X, point.Y)
		{
		}

		public float X { get; set; }

		public float Y { get; set; }

		public PointF ToPointF() => new PointF(X, Y);
	}

	public struct NSizeF
	{
		public NSizeF(float width, float height)
		{
			Width = width;
			Height = height;
		}

		public float Width { get; set; }

		public float Height { get; set; }
	}

	public struct NSizeI
	{
		public NSizeI(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; set; }

		public int Height { get; set; }

		public Size ToSize() => new Size(Width, Height);
	}

	public struct NSizeL
	{
		public NSizeL(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; set; }

		public int Height { get; set; }
	}

	public struct NPointL
	{
		public NPointL(int x, int y)
		{
			X = x;
			Y = y;
		}

		public int X { get; set; }

		public int Y { get; set; }
	}

	public enum NGraphicsUnit
	{
		Point
	}

	public struct NLength
	{
		public NLength(float value, NGraphicsUnit unit)
		{
			Value = value;
			Unit = unit;
		}

		public float Value { get; }

		public NGraphicsUnit Unit { get; }
	}

	/// <summary>
	/// An affine transform: x' = x * M11 + y * M21 + OffsetX, y' = x * M12 + y * M22 + OffsetY.
	/// </summary>
	public struct NMatrix2DF
	{
		public NMatrix2DF(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
		{
			M11 = m11;
			M12 = m12;
			M21 = m21;
			M22 = m22;
			OffsetX = offsetX;
			OffsetY = offsetY;
		}

		/// <summary>
		/// A translation.
		/// </summary>
		public NMatrix2DF(float offsetX, float offsetY) : this(1f, 0f, 0f, 1f, offsetX, offsetY)
		{
		}

		/// <summary>
		/// A rotation by the angle (in radians) around the pivot.
		/// </summary>
		public NMatrix2DF(float angle, NPointF pivot)
		{
			var cos = (float)Math.Cos(angle);
			var sin = (float)Math.Sin(angle);
			M11 = cos;
			M12 = sin;
			M21 = -sin;
			M22 = cos;
			OffsetX = pivot.X - pivot.X * cos + pivot.Y * sin;
			OffsetY = pivot.Y - pivot.X * sin - pivot.Y * cos;
		}

		public float M11 { get; }
		public float M12 { get; }
		public float M21 { get; }
		public float M22 { get; }
		public float OffsetX { get; }
		public float OffsetY { get; }

		public NPointF TransformPoint(NPointF point) =>
			new NPointF(point.X * M11 + point.Y * M21 + OffsetX, point.X * M12 + point.Y * M22 + OffsetY);
	}
}
