// Stands in for the host framework's archive format: a value is written as XML by its kind (plain values as text, lists item by
// item, archivable objects by their type and serializable values, other serializable objects by their fields) and read back into the
// same kind.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.Core.Objects
{
	public static class HostArchiveValues
	{
		[ThreadStatic]
		private static System.Collections.Generic.List<object> s_path;

		public static XElement Write(string stElement, object value)
		{
			XElement element = new XElement(stElement);
			// A value that refers back to an object being written is left out.
			if (value == null || (s_path != null && s_path.Any(written => ReferenceEquals(written, value))))
				return element;
			s_path = s_path ?? new System.Collections.Generic.List<object>();
			s_path.Add(value);
			try
			{
				WriteValue(element, value);
			}
			finally
			{
				s_path.RemoveAt(s_path.Count - 1);
			}
			return element;
		}

		private static void WriteValue(XElement element, object value)
		{
			Type type = value.GetType();
			element.SetAttributeValue("Type", TypeName(type));
			if (value is string || type.IsPrimitive || type.IsEnum || value is decimal)
				element.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
			else if (value is Guid || value is Version || value is DateTime || value is TimeSpan)
				element.Value = value is DateTime ? ((DateTime)value).ToString("o") : value.ToString();
			else if (value is IDictionary)
			{
				foreach (DictionaryEntry entry in (IDictionary)value)
					element.Add(new XElement("Entry", Write("Key", entry.Key), Write("Value", entry.Value)));
			}
			else if (value is IList)
			{
				foreach (object item in (IList)value)
					element.Add(Write("Item", item));
			}
			else if (value is GenericObject2)
			{
				GenericObject2 archivable = (GenericObject2)value;
				archivable.BeforeSerialize();
				foreach (string stName in archivable.SerializableValueNames)
					element.Add(Write("Value", archivable.GetSerializableValue(stName, null, null)).WithName(stName));
			}
			else if (type.IsSerializable && !(value is Delegate))
			{
				// Any other serializable object is written by its fields.
				foreach (FieldInfo field in Fields(type))
					element.Add(Write("Field", field.GetValue(value)).WithName(field.Name));
			}
		}

		public static object Read(XElement element)
		{
			string stType = (string)element.Attribute("Type");
			if (stType == null)
				return null;
			Type type = Type.GetType(stType, false);
			if (type == null)
				return null;
			if (type == typeof(string))
				return element.Value;
			if (type.IsEnum)
				return Enum.Parse(type, element.Value);
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
			if (type == typeof(Guid))
				return new Guid(element.Value);
			if (type == typeof(Version))
				return new Version(element.Value);
			if (type == typeof(DateTime))
				return DateTime.Parse(element.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			if (type == typeof(TimeSpan))
				return TimeSpan.Parse(element.Value, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				object[] items = element.Elements("Item").Select(Read).ToArray();
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				Array.Copy(items, array, items.Length);
				return array;
			}
			object value;
			try
			{
				value = Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				// An archivable object without a constructor of no arguments gets its values only.
				if (!typeof(GenericObject2).IsAssignableFrom(type) && !type.IsSerializable)
					return null;
				value = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
			}
			if (value is IDictionary)
			{
				foreach (XElement entry in element.Elements("Entry"))
					((IDictionary)value)[Read(entry.Element("Key"))] = Read(entry.Element("Value"));
			}
			else if (value is IList)
			{
				foreach (XElement item in element.Elements("Item"))
					((IList)value).Add(Read(item));
			}
			else if (value is GenericObject2)
			{
				GenericObject2 archivable = (GenericObject2)value;
				foreach (XElement child in element.Elements())
					archivable.SetSerializableValue(child.Attribute("Name").Value, Read(child), null, null);
				archivable.AfterDeserialize();
			}
			else
			{
				foreach (XElement child in element.Elements("Field"))
					Fields(type).FirstOrDefault(field => field.Name == child.Attribute("Name").Value)?.SetValue(value, Read(child));
			}
			return value;
		}

		private static System.Collections.Generic.IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsNotSerialized)
						yield return field;
				}
			}
		}

		private static XElement WithName(this XElement element, string stName)
		{
			element.SetAttributeValue("Name", stName);
			return element;
		}

		/// <summary>
		/// The type by its full name and assembly name, without the assembly's version.
		/// </summary>
		private static string TypeName(Type type)
		{
			return type.IsGenericType || type.IsArray ? type.AssemblyQualifiedName : type.FullName + ", " + type.Assembly.GetName().Name;
		}
	}
}
