using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// The SFC settings as a property of the object.
	/// </summary>
	public interface ISFCProperty2 : ISFCProperty, IObjectProperty
	{
	}
}
