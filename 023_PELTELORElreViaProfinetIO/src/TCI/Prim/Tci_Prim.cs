/*
 * Shared building blocks of the TCI XML files: a collection base whose Add returns its argument,
 * the conformance class values, and the parameter types serialized into the Primitives namespace.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.Tci.Prim
{
	/// <summary>
	/// A list of elements of one type of the TCI files, as the element classes fill and read it.
	/// </summary>
	[Serializable]
	public class TciCollection<T> : Collection<T>
	{
		/// <summary>
		/// Hides Collection&lt;T&gt;.Add rather than overriding it, so code holding the list as
		/// Collection&lt;T&gt; or ICollection&lt;T&gt; calls the base Add. Returning obj lets a
		/// caller create, add and keep an element in one expression.
		/// </summary>
		public new T Add(T obj)
		{
			base.Add(obj);
			return obj;
		}

		public void Remove(object obj)
		{
			// Objects of another type, and null, fail this test and are ignored without an
			// exception.
			if (obj is T)
			{
				base.Remove((T)obj);
			}
		}
	}

	[XmlType(TypeName="ConformanceClassEnumT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[Serializable]
	public enum ConformanceClassEnumT
	{
		A,
		B,
		C
	}

	[XmlType(TypeName="ObjectT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[Serializable]
	public class ObjectT
	{
	}

	[XmlType(TypeName="DocumentInfoT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[Serializable]
	public class DocumentInfoT
	{
		[XmlAttribute(AttributeName="Version")]
		public string Version;
	}

	/// <summary>
	/// XmlInclude lets the serializer write and read a StringParameterT wherever a ParameterT is
	/// declared, such as in parameter lists.
	/// </summary>
	[XmlType(TypeName="ParameterT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[XmlInclude(typeof(StringParameterT))]
	[Serializable]
	public class ParameterT : ObjectT
	{
		[XmlAttribute(AttributeName="Name")]
		public string Name;
	}

	[XmlType(TypeName="StringParameterT", Namespace="http://www.profibus.com/TCI/2006/03/Primitives")]
	[Serializable]
	public class StringParameterT : ParameterT
	{
		/// <summary>
		/// Serialized as the Value attribute, though the field is named ValuePrim.
		/// </summary>
		[XmlAttribute(AttributeName="Value")]
		public string ValuePrim;
	}

	[Serializable]
	public class ParameterTCollection : TciCollection<ParameterT>
	{
	}
}
