/*
 * Represents an SFC macro step in PLCopen XML. It is built either from an XML element or from
 * given parts, and it holds a name, input and output connection points, and an optional inner SFC
 * body. Dump writes these parts back out. When the step is read from XML, the body's SFC is parsed
 * and turned into a segment at once, and SegmentMacro exposes that segment. The constructor that
 * takes parts never sets a segment. Import problems go to the reporter instead of being thrown.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.SFCObject.PLCopenXML
{
    using ELREVIA.PLCopenXMLCommon;

    internal class MacroStep : SFCObjectBase
    {
        private ConnectionPointIn _connectionPointIn;
        private ConnectionPointOut _connectionPointOut;
        private SFC _sfcInner;
        private string _stName;
        /// <summary>
        /// Set only when the XML constructor parses an SFC body. It stays null for the constructor
        /// that takes parts.
        /// </summary>
        private ISFCSegment _sfcSegmentMacro;

        public MacroStep(System.Xml.XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) 
            : base(element, reporter, bRequiresGeometrics)
        {
            // A missing name is reported, but construction goes on with _stName left null. Dump
            // then writes an empty name attribute.
            if (element.HasAttribute("name"))
                _stName = element.GetAttribute("name");
            else
                reporter.ReportError(Strings.ImportError_MacroStepNameMissing);

            if (element["connectionPointIn"] != null)
                _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);

            if (element["connectionPointOut"] != null)
                _connectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter, false, false);

            #region <body>
            // The body is optional. If a body is present without an SFC child, that is reported as
            // an error.
            if (element["body"] != null)
            {
                System.Xml.XmlNode elBody = element["body"];
                if (elBody.NodeType == XmlNodeType.Element)
                {
                    if (elBody["SFC"] != null)
                    {
                        System.Xml.XmlNode elSFC = elBody["SFC"];
                        if (elSFC.NodeType == XmlNodeType.Element)
                        {
                            _sfcInner = new SFC(elSFC as XmlElement, reporter);
                            // The segment is built here with the same reporter, so errors in the
                            // nested SFC surface while this constructor runs.
                            _sfcSegmentMacro = _sfcInner.BuildSegment(reporter);                            
                        }
                    }
                    else
                        reporter.ReportError(Strings.ImportError_MacroBodyContentSFCOnly);
                }
            }
            #endregion <body>
        }
        
        public MacroStep(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth,
            string stGlobalId, ConnectionPointIn connectionPointIn, string stName, SFC sfcInner, ulong nExecutionOrder)
            : base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
        {
            _connectionPointIn = connectionPointIn;
            _sfcInner = sfcInner;
            _stName = stName;

            // This constructor always creates an output connection point, so Dump writes
            // connectionPointOut even though none was passed in.
            _connectionPointOut = new ConnectionPointOut(null, null, null, null, null, false);
        }
        
        public string Name { get { return _stName; } }
        public ISFCSegment SegmentMacro { get { return _sfcSegmentMacro; } }

        /// <summary>
        /// With no input connection point this returns null, not an empty sequence, so callers must
        /// check for null.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<Connection> GetInputConnections()
        {
            if (_connectionPointIn != null)
                return _connectionPointIn.GetInputConnections();

            return null;
        }
        
        /// <summary>
        /// Only an SFCImplementationPartFactory builds a part here. Any other factory makes the
        /// null-conditional give null, which is returned as null for a reference T.
        /// </summary>
        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return (T)(object)(factory as SFCImplementationPartFactory)?.CreateImplementationPart(this);
        }
        
        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Children are written in this order: attributes, name, position, connection points,
            // body, additional data, then documentation.
            writer.WriteStartElement("macroStep");

            this.DumpAttributes(writer, false);

            writer.WriteAttributeString("name", _stName != null ? _stName : string.Empty);

            this.DumpPosition(writer);

            if (_connectionPointIn != null)
                _connectionPointIn.Dump(writer);
            
            if (_connectionPointOut != null)
                _connectionPointOut.Dump(writer);

            // The nested SFC is wrapped in a body element, which is the same shape the XML
            // constructor reads.
            if (_sfcInner != null)
            {
                //<body>
                writer.WriteStartElement("body");
                _sfcInner.Dump(writer);
                //</body>
                writer.WriteEndElement();
            }

            this.DumpAddData(writer);
            this.DumpDocumentation(writer);

            writer.WriteEndElement();
        }        
    }
}
