/*
 * Defines XML-serializable classes for a program interface description: a conformance class
 * holding optional feature parameters, and a list of entry points, each holding localized info
 * texts. Each class keeps its data in public double-underscore fields, which XmlSerializer reads
 * and writes. The public properties of the same names are marked XmlIgnore, so each value appears
 * in the XML only once. Classes that hold a collection create it on first property access. They
 * forward enumeration, Add, indexing, Count, Clear and Remove to that collection, so callers can
 * use the owning object itself as a list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ProfinetIO.Tci.Prim;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.Tci.Pid
{
	/// <summary>
	/// Serialized as a Name attribute plus zero or more qualified OptionalFeature elements, and the
	/// class itself acts as the list of those features.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="ConformanceClass", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable]
	public class ConformanceClass {
    
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="Name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ConformanceClassEnumT __Name;

		/// <summary>
		/// Follows XmlSerializer's Specified convention for the __Name member: when this is false
		/// the Name attribute is left out on write, and the serializer sets it to true when it
		/// reads the attribute. Only the Name property setter sets it, so assigning the raw field
		/// alone leaves the attribute unwritten.
		/// </summary>
		[XmlIgnore]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool __NameSpecified;

		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ParameterT), ElementName="OptionalFeature", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public ParameterTCollection __OptionalFeatureCollection;
    
		/// <summary>
		/// DispId -4 is the COM new-enumerator id, which lets COM clients iterate the features. The
		/// call goes through the property, so it never enumerates a null collection.
		/// </summary>
		[DispId(-4)]
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.OptionalFeatureCollection.GetEnumerator();
		}
    
		public ParameterT Add( ParameterT obj )
		{
			return this.OptionalFeatureCollection.Add( obj );
		}
    
		[XmlIgnore]
		public ParameterT this[int index] {
			get {
				return this.OptionalFeatureCollection[index];
			}
		}
    
		[XmlIgnore]
		public int Count {
			get { 
				return this.OptionalFeatureCollection.Count;
			}
		}
    
		public void Clear()
		{
			this.OptionalFeatureCollection.Clear();
		}
    
		/// <summary>
		/// The item is read by position first so it can be returned, then removed by value. An
		/// out-of-range index fails in the indexer before anything is removed.
		/// </summary>
		public ParameterT Remove(int index)
		{
			ParameterT retVal = this.OptionalFeatureCollection[ index ];
			this.OptionalFeatureCollection.Remove( retVal );
			return retVal;
		}

		public void Remove(object obj)
		{
			this.OptionalFeatureCollection.Remove( obj );
		}
    
		[System.Xml.Serialization.XmlIgnore]
		public PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ConformanceClassEnumT Name {
			get {
				return this.__Name;
			}
			set {
				this.__Name = value;
				this.__NameSpecified = true;
			}
		}
    
		[System.Xml.Serialization.XmlIgnore]
		public ParameterTCollection OptionalFeatureCollection {
			get {
				// Created on first read, so a new or deserialized object with no OptionalFeature
				// elements returns an empty collection rather than null. The setter accepts null,
				// and the next read replaces it with a new empty collection.
				if ((this.__OptionalFeatureCollection == null)) {
					this.__OptionalFeatureCollection = new ParameterTCollection();
				}
				return this.__OptionalFeatureCollection;
			}
			set {
				this.__OptionalFeatureCollection = value;
			}
		}
	}

	/// <summary>
	/// A list of entry points that follows the same forwarding pattern as ConformanceClass, keeping
	/// each EntryPoint element in a lazily created collection.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="EntryPoints", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable]
	public class EntryPoints {
    
		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(EntryPoint), ElementName="EntryPoint", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public EntryPointCollection __EntryPointCollection;
    
		[DispId(-4)]
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.EntryPointCollection.GetEnumerator();
		}
    
		public EntryPoint Add( EntryPoint obj )
		{
			return this.EntryPointCollection.Add( obj );
		}
    
		[XmlIgnore]
		public EntryPoint this[int index] {
			get {
				return this.EntryPointCollection[index];
			}
		}
    
		[XmlIgnore]
		public int Count {
			get { 
				return this.EntryPointCollection.Count;
			}
		}
    
		public void Clear()
		{
			this.EntryPointCollection.Clear();
		}
    
		public EntryPoint Remove(int index)
		{
			EntryPoint retVal = this.EntryPointCollection[ index ];
			this.EntryPointCollection.Remove( retVal );
			return retVal;
		}

		public void Remove(object obj)
		{
			this.EntryPointCollection.Remove( obj );
		}
    
		[System.Xml.Serialization.XmlIgnore]
		public EntryPointCollection EntryPointCollection {
			get {
				if ((this.__EntryPointCollection == null)) {
					this.__EntryPointCollection = new EntryPointCollection();
				}
				return this.__EntryPointCollection;
			}
			set {
				this.__EntryPointCollection = value;
			}
		}
	}

	/// <summary>
	/// Adds an ID attribute and a list of InfoText elements to what ObjectT serializes. The
	/// list-style members act on the info texts.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="EntryPoint", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable]
	public class EntryPoint : PELTELOR.ElreVia.ProfinetIO.Tci.Prim.ObjectT {    

		[System.Xml.Serialization.XmlAttribute(AttributeName="ID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __ID;

		[System.Xml.Serialization.XmlElementAttribute(Type=typeof(InfoText), ElementName="InfoText", IsNullable=false, Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public InfoTextCollection __InfoTextCollection;
    
		[DispId(-4)]
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.InfoTextCollection.GetEnumerator();
		}
    
		public InfoText Add( InfoText obj )
		{
			return this.InfoTextCollection.Add( obj );
		}
    
		[XmlIgnore]
		public InfoText this[int index] {
			get {
				return this.InfoTextCollection[index];
			}
		}
    
		[XmlIgnore]
		public int Count {
			get { 
				return this.InfoTextCollection.Count;
			}
		}
    
		public void Clear()
		{
			this.InfoTextCollection.Clear();
		}
    
		public InfoText Remove(int index)
		{
			InfoText retVal = this.InfoTextCollection[ index ];
			this.InfoTextCollection.Remove( retVal );
			return retVal;
		}

		public void Remove(object obj)
		{
			this.InfoTextCollection.Remove( obj );
		}
    
		/// <summary>
		/// Plain pass-through with no Specified flag, unlike ConformanceClass.Name. The serializer
		/// omits a null ID and writes any non-null value, including an empty one.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string ID {
			get {
				return this.__ID;
			}
			set {
				this.__ID = value;
			}
		}
    
		[System.Xml.Serialization.XmlIgnore]
		public InfoTextCollection InfoTextCollection {
			get {
				if ((this.__InfoTextCollection == null)) {
					this.__InfoTextCollection = new InfoTextCollection();
				}
				return this.__InfoTextCollection;
			}
			set {
				this.__InfoTextCollection = value;
			}
		}
	}


	/// <summary>
	/// One localized text for an entry point, holding a name and a description as attributes and
	/// tagged with a language.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(TypeName="InfoText", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
	[Serializable]
	public class InfoText  {
    
		/// <summary>
		/// Bound to the XML namespace, so it is written as the standard xml:lang attribute.
		/// DataType language maps it to the XML Schema language type.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute(AttributeName="lang", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="language", Namespace="http://www.w3.org/XML/1998/namespace")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __lang;
    
		[System.Xml.Serialization.XmlAttribute(AttributeName="EntryPointName", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __EntryPointName;
    
		[System.Xml.Serialization.XmlAttribute(AttributeName="EntryPointDescription", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="string", Namespace="http://www.profibus.com/TCI/2006/03/PID")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public string __EntryPointDescription;
    
		[System.Xml.Serialization.XmlIgnore]
		public string lang {
			get {
				return this.__lang;
			}
			set {
				this.__lang = value;
			}
		}
    
		[System.Xml.Serialization.XmlIgnore]
		public string EntryPointName {
			get {
				return this.__EntryPointName;
			}
			set {
				this.__EntryPointName = value;
			}
		}
    
		[System.Xml.Serialization.XmlIgnore]
		public string EntryPointDescription {
			get {
				return this.__EntryPointDescription;
			}
			set {
				this.__EntryPointDescription = value;
			}
		}
	}
}
