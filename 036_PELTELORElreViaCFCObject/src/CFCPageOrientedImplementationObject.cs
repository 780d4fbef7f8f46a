namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A CFC body drawn on pages: each page is an item of the body, and the elements after it (up to
	/// the next page) lie on it.
	/// </summary>
	public class CFCPageOrientedImplementationObject : CFCImplementationObject, ICFCSupportsPages
	{
	}
}
