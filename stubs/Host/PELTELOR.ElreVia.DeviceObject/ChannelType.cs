// Stands in for the host framework's ChannelType.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum ChannelType
	{
		None,
		Input,
		Output,
		input = Input,
		output = Output,
		NotAssigned,
		OutputReadOnly,
		IoUnused = None,
		IoInput = Input,
		IoOutput = Output,
		IoInOut,
		NoChannel = None,
		ProcessDataConsumed = Input,
		ProcessDataProduced = Output,
		SafeProcessDataProduced,
		Default = SafeProcessDataProduced + 1, NotMapable, Parameters, IEC_RangeSDORead, IEC_RangeSDOWrite, bmFlags, ProcessData
	}
}
