// Stands in for the host framework's GenericObject2, the base of the objects that the host serializes by their [DefaultSerialization] fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
	public abstract class GenericObject2 : IArchivable, ICloneable
	{
		/// <summary>
		/// The names of the [DefaultSerialization] fields and properties, which the host archives.
		/// </summary>
		public virtual string[] SerializableValueNames
		{
			get { return Members().Select(m => Serialization(m).Name).Distinct().ToArray(); }
		}

		public virtual object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
		{
			MemberInfo member = FindMember(stValueName);
			return member is FieldInfo ? ((FieldInfo)member).GetValue(this) : ((PropertyInfo)member).GetValue(this, null);
		}

		public virtual void SetSerializableValue(string stValueName, object value, IArchiveVersionInfo info, IArchiveReporter reporter)
		{
			MemberInfo member = FindMember(stValueName);
			if (member is FieldInfo)
				((FieldInfo)member).SetValue(this, value);
			else
				((PropertyInfo)member).SetValue(this, value, null);
		}

		public virtual void BeforeSerialize()
		{
		}

		public virtual void AfterDeserialize()
		{
		}

		/// <summary>
		/// A new instance of the same class gets the [DefaultDuplication] members: Clone and Deep copy
		/// cloneable values, the other methods pass the reference on. AfterClone is then called on it.
		/// </summary>
		public virtual object Clone()
		{
			GenericObject2 clone = (GenericObject2)Activator.CreateInstance(GetType(), true);
			foreach (MemberInfo member in Members(typeof(DefaultDuplicationAttribute)))
			{
				FieldInfo field = member as FieldInfo;
				PropertyInfo property = member as PropertyInfo;
				if (property != null && (!property.CanRead || !property.CanWrite))
					continue;
				object value = field != null ? field.GetValue(this) : property.GetValue(this, null);
				DuplicationMethod method = ((DefaultDuplicationAttribute)Attribute.GetCustomAttribute(member, typeof(DefaultDuplicationAttribute), true)).Method;
				if ((method == DuplicationMethod.Clone || method == DuplicationMethod.Deep) && value is ICloneable)
					value = ((ICloneable)value).Clone();
				if (field != null)
					field.SetValue(clone, value);
				else
					property.SetValue(clone, value, null);
			}
			clone.AfterClone();
			return clone;
		}

		public virtual void AfterClone()
		{
		}

		/// <summary>
		/// Generic objects have no order of their own: only the same instance compares as equal.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			return ReferenceEquals(this, obj) ? 0 : -1;
		}

		private MemberInfo FindMember(string stValueName)
		{
			MemberInfo member = Members().FirstOrDefault(m => Serialization(m).Name == stValueName);
			if (member == null)
				throw new ArgumentException("No serializable value is named " + stValueName, "stValueName");
			return member;
		}

		private static DefaultSerializationAttribute Serialization(MemberInfo member)
		{
			return (DefaultSerializationAttribute)Attribute.GetCustomAttribute(member, typeof(DefaultSerializationAttribute), true);
		}

		private IEnumerable<MemberInfo> Members(Type attributeType = null)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			attributeType = attributeType ?? typeof(DefaultSerializationAttribute);
			for (Type t = GetType(); t != null && t != typeof(GenericObject2); t = t.BaseType)
			{
				foreach (MemberInfo member in t.GetFields(flags).Cast<MemberInfo>().Concat(t.GetProperties(flags)))
				{
					if (Attribute.IsDefined(member, attributeType, true))
						yield return member;
				}
			}
		}
	}
}
