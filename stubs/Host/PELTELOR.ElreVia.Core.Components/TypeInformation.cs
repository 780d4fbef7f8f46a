// Stands in for the host framework's TypeInformation: what the plug-in cache knows of one component class.
using System.Collections.Generic;
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	public class TypeInformation
	{
		public TypeInformation(Type type, object owningComponent)
		{
			TypeName = type.FullName;
			TypeGuid = TypeGuidAttribute.FromType(type).Guid;
			ItfTypes = Array.ConvertAll(type.GetInterfaces(), i => i.FullName);
			SystemInterfaceAttribute systemItf = (SystemInterfaceAttribute)Attribute.GetCustomAttribute(type, typeof(SystemInterfaceAttribute), false);
			SystemItf = systemItf != null ? systemItf.Name : null;
			OwningComponent = owningComponent;
		}

		public string TypeName { get; }

		public Guid TypeGuid { get; }

		public string[] ItfTypes { get; }

		public IEnumerable<string> ItfTypesFast => ItfTypes;

		/// <summary>The system interface the class is created for, or null.</summary>
		public string SystemItf { get; }

		/// <summary>An OwningPlugInComponent when a plug-in of the cache holds the class.</summary>
		public object OwningComponent { get; }
	}
}
