using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A CFC body drawn on pages: each page is an item of the body, and the elements after it (up to
	/// the next page) lie on it.
	/// </summary>
	[TypeGuid("{30124A67-851D-45EB-873A-0374FA1CFA68}")]
	public class CFCPageOrientedImplementationObject : CFCImplementationObject, ICFCSupportsPages
	{
		/// <summary>
		/// A body drawn on pages starts with one page (of the default size, which an empty size
		/// stands for), with an id from its owner.
		/// </summary>
		protected override void OnOwnerObjectSet()
		{
			if (Items.OfType<ICFCPage>().Any())
				return;
			CFCPage page = new CFCPage();
			page.Id = OwnerObject.UniqueIdGenerator.GetNext(true);
			page.Name.Id = OwnerObject.UniqueIdGenerator.GetNext(true);
			page.Description.Id = OwnerObject.UniqueIdGenerator.GetNext(true);
			Items.Insert(0, page);
		}
	}
}
