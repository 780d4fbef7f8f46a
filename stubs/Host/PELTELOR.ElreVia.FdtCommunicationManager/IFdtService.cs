// Stands in for the host framework's IFdtService (one asynchronous fieldbus service sent through the FDT communication).
using System;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public interface IFdtService
	{
		object FieldbusService { get; set; }

		FdtServiceResults ServiceResult { get; set; }

		Guid ReferenceNumber { get; }
	}
}
