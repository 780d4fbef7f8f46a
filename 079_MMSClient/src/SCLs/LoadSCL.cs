/*
 * Reads an SCL file into the typed SCL model by parsing it as XML first and then deserializing the
 * root element. Read and parse failures, and XML that does not match the model, show the exception
 * message and yield null instead of throwing.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using CommunityToolkit.Diagnostics;

namespace MMS.Client.SCLs;

[TypeGuid("{86AE2BA1-EBBD-4815-8077-197752554DBE}")]
public class LoadSCL : ILoadSCL
{
    public MMS.Client.Serializers.SCL? Execute(string filePath)
    {
        // Throws for a null or empty path rather than showing a message.
        Guard.IsNotNullOrEmpty(filePath);

        XDocument? lXDocument;
        XmlSerializer? serializer;
        try
        {
            lXDocument = XDocument.Load(filePath);
        }
        catch (Exception ex) when (ex is InvalidOperationException or XmlException or IOException or UnauthorizedAccessException)
        {
            AP.Deps.MessageError.Show(ex.Message);
            return null;
        }

        // A document without a root returns null with no message.
        if (lXDocument is not { Root: { } })
        {
            return null;
        }

        serializer = new XmlSerializer(typeof(MMS.Client.Serializers.SCL));
        // Deserializing from the root avoids rereading the file; an XML that does not match SCL
        // shows an error message.
        try
        {
            using var xmlReader = lXDocument.Root.CreateReader();
            return (MMS.Client.Serializers.SCL?)serializer.Deserialize(xmlReader);
        }
        catch (InvalidOperationException ex)
        {
            AP.Deps.MessageError.Show(ex.Message);
            return null;
        }
    }
}
