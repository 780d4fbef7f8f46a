using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A text of a CFC element or page: a variable name, a box type or instance, a comment.
	/// </summary>
	[TypeGuid("{8E3A4F27-6C1D-4B58-A0E9-2F7B3C5D9A14}")]
	public class CFCText : CFCItem, ICFCText
	{
		[DefaultSerialization("Modifiable")]
		private bool _bModifiable = true;

		[DefaultSerialization("Text")]
		private string _stText = string.Empty;

		public bool Modifiable
		{
			get { return _bModifiable; }
			set { _bModifiable = value; }
		}

		public string Text
		{
			get { return _stText; }
			set
			{
				string stOld = _stText;
				_stText = value ?? string.Empty;
				if (stOld != _stText)
					OnChanged("Text", stOld, _stText);
			}
		}

		protected override string ContentText
		{
			get { return _stText; }
		}

		public override void Accept(ICFCItemVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
