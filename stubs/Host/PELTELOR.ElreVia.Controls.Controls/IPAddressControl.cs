// Stands in for the host framework's IPAddressControl: four fields that edit the bytes of an IPv4 address.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class IPAddressControl : UserControl
	{
		private readonly TextBox[] _fields = new TextBox[4];

		public IPAddressControl()
		{
			for (int i = 0; i < _fields.Length; i++)
			{
				int nField = i;
				_fields[i] = new TextBox { MaxLength = 3, Width = 32, Left = i * 36, Text = "0" };
				_fields[i].TextChanged += (sender, e) => FieldChangedEvent?.Invoke(this, new FieldChangedEventArgs(nField, _fields[nField].Text));
				Controls.Add(_fields[i]);
			}
			Height = _fields[0].Height;
		}

		public event EventHandler<FieldChangedEventArgs> FieldChangedEvent;

		/// <summary>
		/// The four bytes of the address; a field that holds no byte value reads as 0.
		/// </summary>
		public byte[] AddressBytes
		{
			get
			{
				byte[] bytes = new byte[_fields.Length];
				for (int i = 0; i < _fields.Length; i++)
					byte.TryParse(_fields[i].Text, out bytes[i]);
				return bytes;
			}
			set
			{
				for (int i = 0; i < _fields.Length; i++)
					_fields[i].Text = value != null && i < value.Length ? value[i].ToString() : "0";
			}
		}

		public bool ReadOnly
		{
			get { return _fields[0].ReadOnly; }
			set
			{
				foreach (TextBox box in _fields)
					box.ReadOnly = value;
			}
		}
	}
}
