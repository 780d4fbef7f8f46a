// Stands in for the host framework's IWaitProgressForm: a form that shows how far a long task has come.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IWaitProgressForm
	{
		string Message { get; set; }

		/// <summary>
		/// The progress in percent, 0 to 100.
		/// </summary>
		int Progress { get; set; }

		void Show();

		void Close();
	}
}
