/*
 * Adapts a named data block, with its unknown-content handling mode and XML payload, to IData
 * through explicit members that read base-class values.
 */
using System.Xml;

namespace PELTELOR.ElreVia.SFCObject.PLCopenXML
{
    using ELREVIA.PLCopenXMLCommon;

    using PELTELOR.ElreVia.PLCopenXML;

    internal class LocalData : Data, IData
    {
        public LocalData(string stName, string handleUnknown, XmlDocument content) : base (stName, handleUnknown, content)
        {}

        /// <summary>
        /// The stored mode text is parsed case-insensitively on every read, so text matching no
        /// enum name makes Enum.Parse throw.
        /// </summary>
        HandleUnknown IData.HandleUnknown => (HandleUnknown)System.Enum.Parse(typeof(HandleUnknown), this.HandleUnknown, true);

        string IData.Name => this.Name;

        XmlDocument IData.Content => this.Content;
    }
}
