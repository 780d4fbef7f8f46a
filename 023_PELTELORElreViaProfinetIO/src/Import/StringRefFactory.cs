using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    /// <summary>
    /// Creates the texts of a device description from the texts of its GSDML file.
    /// </summary>
    internal class StringRefFactory
    {
        private readonly IBuilder3 builder;
        private readonly ISO15745Profile gsd;
        private readonly Dictionary<string, IBuilderStringRef> strings = new Dictionary<string, IBuilderStringRef>();

        internal StringRefFactory(IBuilder3 builder, ISO15745Profile gsd)
        {
            this.builder = builder;
            this.gsd = gsd;
        }

        /// <summary>
        /// The text with the given identifier; it is added with the given default text the first
        /// time.
        /// </summary>
        internal IBuilderStringRef GetStringRef(string identifier, string text)
        {
            IBuilderStringRef stringRef;
            if (!strings.TryGetValue(identifier, out stringRef))
            {
                stringRef = CreateStringRef(identifier, text);
                strings[identifier] = stringRef;
            }
            return stringRef;
        }

        /// <summary>
        /// A new text with the given identifier and text.
        /// </summary>
        internal IBuilderStringRef CreateStringRef(string identifier, string text)
        {
            return builder.AddStringRef(string.Empty, identifier, text);
        }

        /// <summary>
        /// The text of the GSDML file with the given text id (in its primary language).
        /// </summary>
        internal string GetText(string textId)
        {
            return gsd == null ? textId : gsd.GetExternalText(textId);
        }

        private IBuilderStringRef FromTextId(string textId)
        {
            if (textId == null)
            {
                return null;
            }
            return GetStringRef(textId, GetText(textId));
        }

        internal IBuilderStringRef CreateStringRef(TextRefT text)
        {
            return text == null ? null : FromTextId(text.TextId);
        }

        internal IBuilderStringRef CreateStringRef(IODataTDataItem dataItem)
        {
            return FromTextId(dataItem.TextId);
        }

        internal IBuilderStringRef CreateStringRef(BuiltInPortSubmoduleItemT port)
        {
            return port.ModuleInfo != null ? CreateStringRef(port.ModuleInfo.Name) : FromTextId(port.TextId);
        }

        internal IBuilderStringRef CreateStringRef(InterfaceSubmoduleItemT item)
        {
            return item.ModuleInfo != null ? CreateStringRef(item.ModuleInfo.Name) : FromTextId(item.TextId);
        }

        internal IBuilderStringRef CreateStringRef(CategoryItemT category)
        {
            return FromTextId(category.TextId);
        }

        /// <summary>
        /// The vendor of a module, or of the whole device where the module names none.
        /// </summary>
        internal IBuilderStringRef GetVendorName(ModuleInfoT moduleInfo)
        {
            string vendor = null;
            if (moduleInfo != null && moduleInfo.VendorName != null)
            {
                vendor = moduleInfo.VendorName.Value;
            }
            else if (gsd != null && gsd.ProfileBody.DeviceIdentity.VendorName != null)
            {
                vendor = gsd.ProfileBody.DeviceIdentity.VendorName.Value;
            }
            return GetStringRef("Vendor_" + vendor, vendor ?? string.Empty);
        }

        /// <summary>
        /// An IEC identifier made of the text with the given text id, e.g. "Slot 1" gives "Slot_1".
        /// </summary>
        internal string CreateIOName(string textId)
        {
            return Online.PNScanInfo.BuildIecIdentifier(GetText(textId));
        }
    }
}
