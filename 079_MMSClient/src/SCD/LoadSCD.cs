/*
 * Loads an XML document from a path. An InvalidOperationException is shown to the user through the
 * message service and the method returns null, so callers must handle a null result.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace MMS.Client.SCD
{
    [TypeGuid("{F12CB77E-BAE0-4CB6-8F3C-ACA255EA6D37}")]
    public class LoadSCD : ILoadSCD
    {
        public XDocument Execute(string filePath)
        {
            XDocument xDocument;
            try
            {
                xDocument = XDocument.Load(filePath);
            }
            catch (InvalidOperationException e)
            {
                AP.Deps.Engine.MessageService.Error(string.Format(CultureInfo.CurrentCulture, e.Message));
                return null;
            }
            return xDocument;
        }
    }
}
