// Stands in for the host framework's ISingleLineIECTextEditor3.
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Its Font, categories and Select hide the base interface's members.
	/// </summary>
	public interface ISingleLineIECTextEditor3 : ISingleLineIECTextEditor
	{
		System.Drawing.Font Font { get; set; }

		System.Drawing.Rectangle Bounds { get; set; }

		PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] InputAssistantCategories { get; set; }

		void Select(int nStart, int nLength);

		void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);

		event System.Windows.Forms.KeyEventHandler KeyDown;
	}
}
