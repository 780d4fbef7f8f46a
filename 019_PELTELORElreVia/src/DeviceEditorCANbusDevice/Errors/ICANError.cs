/*
 * CAN error message adding a LanguageModel string to IMessage4.
 */
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors
{
	public interface ICANError : PELTELOR.ElreVia.Core.Messages.IMessage4
	{
		string LanguageModel
		{
			get;
		}
	}
}
