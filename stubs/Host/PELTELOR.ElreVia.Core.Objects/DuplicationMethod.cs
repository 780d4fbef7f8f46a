// Stands in for the host framework's DuplicationMethod.

namespace PELTELOR.ElreVia.Core.Objects
{
	public enum DuplicationMethod
	{
		Reference,
		Shallow,
		Deep,
		Clone,
		CloneReference,
		Serialize,
		ByReference,
		ByValue,
		IgnoreValue,
		ReElement,
		UseOldObject,
		CreateErrorInDestCtx,
		Reset
	}
}
