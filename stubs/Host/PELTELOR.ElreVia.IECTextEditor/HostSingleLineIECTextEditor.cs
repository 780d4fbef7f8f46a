// Stands in for the host framework's single-line IEC text editor: a plain text box without syntax colouring or IntelliSense; the callbacks and formatters set on it are kept, and each typed character is first offered to the user input callback (Enter as a line feed).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
	[TypeGuid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}")]
	public class HostSingleLineIECTextEditor : ISingleLineIECTextEditor3, ISingleLineIECTextEditor11
	{
		private readonly TextBox _textBox = new TextBox { BorderStyle = BorderStyle.None };

		public HostSingleLineIECTextEditor()
		{
			// Enter reaches the user input callback as a line feed, as the host's editor gives it (WinForms types it as a carriage return).
			_textBox.KeyPress += (sender, e) => e.Handled = UserInputCallback != null && UserInputCallback(e.KeyChar == '\r' ? '\n' : e.KeyChar);
		}

		public Color BackColor
		{
			get { return _textBox.BackColor; }
			set { _textBox.BackColor = value; }
		}

		public Color ForeColor
		{
			get { return _textBox.ForeColor; }
			set { _textBox.ForeColor = value; }
		}

		public bool ConsiderIntelliSenseOptions { get; set; }

		public Guid InputAssistantGuid { get; set; }

		public int SelectionStart
		{
			get { return _textBox.SelectionStart; }
		}

		public int SelectionLength
		{
			get { return _textBox.SelectionLength; }
		}

		public void SelectAll()
		{
			_textBox.SelectAll();
		}

		/// <summary>
		/// Handles the character as if it had been typed: a character the user input callback does not take replaces the selection.
		/// </summary>
		public void InvokeAfterUserInput(char c)
		{
			if (UserInputCallback != null && UserInputCallback(c))
				return;
			if (!char.IsControl(c))
				_textBox.SelectedText = c.ToString();
		}

		public IntelliSenseItemsCallback2 IntelliSenseItemsCallback2 { get; private set; }

		public UserInputCallback UserInputCallback { get; private set; }

		public IInputAssistantArgumentsFormatter[] ArgumentsFormatters { get; private set; }

		public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback2 callback)
		{
			IntelliSenseItemsCallback2 = callback;
		}

		public void SetUserInputCallback(UserInputCallback callback)
		{
			UserInputCallback = callback;
		}

		public void SetInputAssistantArgumentsFormatters(IInputAssistantArgumentsFormatter functionFormatter, IInputAssistantArgumentsFormatter functionBlockFormatter, IInputAssistantArgumentsFormatter methodFormatter, IInputAssistantArgumentsFormatter programFormatter, IInputAssistantArgumentsFormatter actionFormatter)
		{
			ArgumentsFormatters = new[] { functionFormatter, functionBlockFormatter, methodFormatter, programFormatter, actionFormatter };
		}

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
