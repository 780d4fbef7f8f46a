/*
 * Immutable pairing of a rectangle and a point, both set once in the constructor and exposed only
 * through read-only properties.
 */
namespace PELTELOR.ElreVia.SFCEditor
{
	using System.Drawing;

	public class HeightInfo
	{
		#region Fields

		private Rectangle _rect;
		private Point _p;

		#endregion

		#region Constructor

		/// <summary>
		/// Create the HeightInfo object
		/// </summary>
		public HeightInfo(Rectangle rect, Point p)
		{
			_rect = rect;
			_p = p;
		}

		#endregion
		
		#region Properties

		public Rectangle Rectangle
		{
			get { return _rect; }
		}

		public Point Point
		{
			get { return _p; }
		}

		#endregion
	}
}
