/*
 * Exception for the case where more than one constraints entry applies to the same device; the
 * message embeds the device identification.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics.CodeAnalysis;

namespace DeviceService
{
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "TODO: Fix and remove this when possible.")]
    [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "This class is not meant to be serialized.")]
    public class NotExpectedMoreThatOneException : Exception
    {
		/// <summary>
		/// string.Format puts the identification's ToString output in the message; a null argument
		/// leaves an empty slot instead of throwing.
		/// </summary>
		public NotExpectedMoreThatOneException(IDeviceIdentification deviceIdentification)
			:base(string.Format("It is not expected more that one device constraints to device {0}", deviceIdentification))
		{
		}
    }
}
