// Stands in for the host framework's IResourceManager.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
	public interface IResourceManager
	{
		Icon GetIcon(Type type, string stResourceName);

		string GetString(Type type, string stResourceName);

		System.Drawing.Bitmap GetBitmap(Type type, string stResourceName);
	}
}
