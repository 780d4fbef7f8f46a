// Stands in for the host framework's file transfer with a controller: the simulated controller keeps its files in a folder of its own; a download writes the stream there, an upload reads the file back into the stream. The transfer ends at once.
using System;
using System.IO;
using System.Threading;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostFileTransfer : IFileDownload, IFileUpload
	{
		private readonly Stream _stream;

		private readonly string _stPath;

		public HostFileTransfer(Stream stream, string stFolder, string stRemoteFile)
		{
			_stream = stream;
			_stPath = Path.Combine(stFolder, stRemoteFile.TrimStart('/', '\\'));
		}

		public IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object asyncState)
		{
			return Run(() =>
			{
				if (File.Exists(_stPath) && !bOverwrite)
					throw new IOException("The file exists on the controller: " + _stPath);
				Directory.CreateDirectory(Path.GetDirectoryName(_stPath));
				using (FileStream file = File.Create(_stPath))
					_stream.CopyTo(file);
			}, callback, asyncState);
		}

		public void EndDownload(IAsyncResult asyncResult)
		{
			End(asyncResult);
		}

		public void CancelDownload(IAsyncResult asyncResult)
		{
		}

		public IAsyncResult BeginUpload(bool bOverwrite, AsyncCallback callback, object asyncState)
		{
			return Run(() =>
			{
				if (!File.Exists(_stPath))
					throw new FileNotFoundException("The file is not on the controller.", _stPath);
				using (FileStream file = File.OpenRead(_stPath))
					file.CopyTo(_stream);
			}, callback, asyncState);
		}

		public void EndUpload(IAsyncResult asyncResult)
		{
			End(asyncResult);
		}

		public void CancelUpload(IAsyncResult asyncResult)
		{
		}

		private static IAsyncResult Run(Action transfer, AsyncCallback callback, object asyncState)
		{
			Result result = new Result(asyncState);
			try
			{
				transfer();
			}
			catch (Exception ex)
			{
				result.Error = ex;
			}
			callback?.Invoke(result);
			return result;
		}

		private static void End(IAsyncResult asyncResult)
		{
			Exception error = ((Result)asyncResult).Error;
			if (error != null)
				throw error;
		}

		private class Result : IAsyncResult
		{
			public Result(object asyncState)
			{
				AsyncState = asyncState;
			}

			public Exception Error { get; set; }

			public object AsyncState { get; }

			public WaitHandle AsyncWaitHandle => new ManualResetEvent(true);

			public bool CompletedSynchronously => true;

			public bool IsCompleted => true;
		}
	}
}
