using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A page of a page-oriented CFC body: the elements after it in the body (up to the next page) lie
	/// on it. Its bounds hold its size in grid units; its name and description are texts of the page.
	/// </summary>
	[TypeGuid("{A7E3C91B-4D2F-4865-B9A0-1C5E8F3D7B26}")]
	public class CFCPage : CFCItem, ICFCPage
	{
		[DefaultSerialization("Texts")]
		private CFCItemList _texts = new CFCItemList();

		[DefaultSerialization("MarginWidth")]
		private int _nMarginWidth;

		public CFCPage()
		{
			_texts.Owner = this;
			_texts.Add(new CFCText());
			_texts.Add(new CFCText());
		}

		public ICFCText Name
		{
			get { return (ICFCText)_texts[0]; }
		}

		public ICFCText Description
		{
			get { return (ICFCText)_texts[1]; }
		}

		public int MarginWidth
		{
			get { return _nMarginWidth; }
			set
			{
				int nOld = _nMarginWidth;
				_nMarginWidth = value;
				if (nOld != value)
					OnChanged("MarginWidth", nOld, value);
			}
		}

		protected override string ContentText
		{
			get { return Name.Text; }
		}

		/// <summary>
		/// Pages are visited only by visitors of the second kind.
		/// </summary>
		public override void Accept(ICFCItemVisitor visitor)
		{
			if (visitor is ICFCItemVisitor2)
				((ICFCItemVisitor2)visitor).Visit(this);
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			_texts.Owner = this;
		}

		public override void AfterClone()
		{
			base.AfterClone();
			_texts = (CFCItemList)_texts.Clone();
			_texts.Owner = this;
		}
	}
}
