/*
 * Formats a message with the current culture and shows it as an error through the engine's message
 * service.
 */
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace MMS.Client
{
    [TypeGuid("{5880A3CC-CECC-4EA1-9C71-A0A58FBB0372}")]
    public class MessageError : IMessageError
    {
        public void Show(string format, params object[] args)
        {
            AP.Deps.Engine.MessageService.Error(string.Format(CultureInfo.CurrentCulture, format, args));
        }
    }
}
