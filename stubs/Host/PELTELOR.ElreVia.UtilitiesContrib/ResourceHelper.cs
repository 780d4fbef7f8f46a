// Stands in for the host framework's ResourceHelper: loads a bitmap embedded in the assembly of a type.
using System;
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.UtilitiesContrib
{
	public static class ResourceHelper
	{
		/// <summary>
		/// The bitmap embedded under the name, the colour of the pixel at the point made transparent; a blank 16x16 bitmap
		/// when the assembly holds no such resource (the host's own images are not in the repository).
		/// </summary>
		public static Bitmap LoadBitmap(Type type, string stResourceName, Point transparentPixel)
		{
			using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
			{
				if (stream == null)
					return new Bitmap(16, 16);
				Bitmap bitmap = new Bitmap(stream);
				bitmap.MakeTransparent(bitmap.GetPixel(transparentPixel.X, transparentPixel.Y));
				return bitmap;
			}
		}
	}
}
