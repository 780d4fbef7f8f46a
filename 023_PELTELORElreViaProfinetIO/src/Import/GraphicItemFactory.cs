using System;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// Refers a device description to the bitmaps that a GSDML file names for its items (they
	/// lie beside the file, as .bmp).
	/// </summary>
	internal class GraphicItemFactory
	{
		private readonly IBuilder3 builder;
		private readonly ISO15745Profile gsd;

		internal GraphicItemFactory(IBuilder3 builder, ISO15745Profile gsd)
		{
			this.builder = builder;
			this.gsd = gsd;
		}

		/// <summary>
		/// The icon of an item: its graphic of type "DeviceIcon", or null.
		/// </summary>
		internal IBuilderFileRef GetIcon(SubmoduleItemBaseT item)
		{
			return GetFile(item.Graphics, "DeviceIcon", DeviceBuilder.FILEID_DEVICEICON);
		}

		/// <summary>
		/// The image of an item: its graphic of type "DeviceSymbol", or null.
		/// </summary>
		internal IBuilderFileRef GetImage(GraphicItemRefT[] graphics)
		{
			return GetFile(graphics, "DeviceSymbol", DeviceBuilder.FILEID_DEVICEIMAGE);
		}

		private IBuilderFileRef GetFile(GraphicItemRefT[] graphics, string type, string fileID)
		{
			GraphicItemT[] items = gsd == null ? null : gsd.ProfileBody.ApplicationProcess.GraphicsList;
			if (graphics == null || items == null)
			{
				return null;
			}
			GraphicItemRefT graphicRef = Array.Find(graphics, x => x.Type == type);
			GraphicItemT item = graphicRef == null ? null : Array.Find(items, x => x.ID == graphicRef.GraphicItemTarget);
			if (item == null)
			{
				return null;
			}
			return builder.AddFileRef(string.Empty, DeviceBuilder.PREFIX_LOCAL, fileID + "_" + item.ID, item.GraphicFile + ".bmp");
		}
	}
}
