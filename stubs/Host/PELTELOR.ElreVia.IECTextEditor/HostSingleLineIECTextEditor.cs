// Stands in for the host framework's single-line IEC text editor: a plain text box without syntax colouring or IntelliSense.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
	[TypeGuid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}")]
	public class HostSingleLineIECTextEditor : ISingleLineIECTextEditor3
	{
		private readonly TextBox _textBox = new TextBox { BorderStyle = BorderStyle.None };

		public Control Control
		{
			get { return _textBox; }
		}

		public string Text
		{
			get { return _textBox.Text; }
			set { _textBox.Text = value; }
		}

		public Font Font
		{
			get { return _textBox.Font; }
			set { _textBox.Font = value; }
		}

		public Rectangle Bounds
		{
			get { return _textBox.Bounds; }
			set { _textBox.Bounds = value; }
		}

		public IInputAssistantCategory[] InputAssistantCategories { get; set; }

		public IntelliSenseItemsCallback IntelliSenseItemsCallback { get; private set; }

		public void Select(int nStart, int nLength)
		{
			_textBox.Select(nStart, nLength);
		}

		public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback)
		{
			IntelliSenseItemsCallback = callback;
		}

		public event EventHandler TextChanged
		{
			add { _textBox.TextChanged += value; }
			remove { _textBox.TextChanged -= value; }
		}

		public event KeyEventHandler KeyDown
		{
			add { _textBox.KeyDown += value; }
			remove { _textBox.KeyDown -= value; }
		}
	}
}
