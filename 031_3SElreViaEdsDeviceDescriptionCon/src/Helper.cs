/*
 * Decides whether a file name is an image by comparing its extension, ignoring case, with a fixed
 * list.
 */
using System;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    static class Helper
    {
        private static readonly string[] ImageExtensions = { ".ico", ".bmp", ".png", ".gif", ".jpg", ".jpeg" };

        /// <summary>
        /// Tells an image file by its extension.
        /// </summary>
        public static bool IsImage(string fileName)
        {
            // Path.GetExtension keeps the dot, so "logo.PNG" yields ".PNG" and matches; a name
            // with no extension matches nothing.
            var ext = Path.GetExtension(fileName);
            return ImageExtensions.Any(e => e.Equals(ext, StringComparison.OrdinalIgnoreCase));
        }
    }
}
