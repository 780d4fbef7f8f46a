// Stands in for the host framework's FDT service: one fieldbus service with the callbacks that write its request and read its answer.
using System;
using System.Threading;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public class HostFdtService : IFdtService
	{
		public HostFdtService(Guid guidInvokeId, FdtServiceWriter writer, FdtServiceReader reader, AsyncCallback callback)
		{
			ReferenceNumber = guidInvokeId;
			Writer = writer;
			Reader = reader;
			Callback = callback;
		}

		public object FieldbusService { get; set; }

		public FdtServiceResults ServiceResult { get; set; }

		public Guid ReferenceNumber { get; }

		public FdtServiceWriter Writer { get; }

		public FdtServiceReader Reader { get; }

		public AsyncCallback Callback { get; }

		/// <summary>
		/// A finished service, handed to the callback as its state.
		/// </summary>
		public class Result : IAsyncResult
		{
			public Result(IFdtService service)
			{
				AsyncState = service;
			}

			public object AsyncState { get; }

			public WaitHandle AsyncWaitHandle => new ManualResetEvent(true);

			public bool CompletedSynchronously => true;

			public bool IsCompleted => true;
		}
	}
}
