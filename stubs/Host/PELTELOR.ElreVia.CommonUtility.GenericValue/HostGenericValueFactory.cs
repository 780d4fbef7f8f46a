// Stands in for the host framework's generic value factory: creates the values above and keeps the enumeration templates added to it.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	[SystemInterface("PELTELOR.ElreVia.CommonUtility.GenericValue.IGenericValueFactory")]
	public class HostGenericValueFactory : IGenericValueFactory
	{
		private static readonly Dictionary<Guid, IEnumValueTemplate> s_templates = new Dictionary<Guid, IEnumValueTemplate>();

		public IGenericValue CreateString()
		{
			return new HostGenericValue();
		}

		public IBoolValue CreateBool()
		{
			return new HostBoolValue();
		}

		public IEnumValue Create(IEnumValueTemplate template)
		{
			return new HostEnumValue(template);
		}

		public object CreateTemplate(Type type)
		{
			return type == typeof(IEnumValueTemplate) ? new HostEnumValueTemplate() : null;
		}

		public IEnumValueTemplate GetEnumValueTemplate(Guid templateGuid)
		{
			lock (s_templates)
			{
				IEnumValueTemplate template;
				return s_templates.TryGetValue(templateGuid, out template) ? template : null;
			}
		}

		public void AddEnumValueTemplate(IEnumValueTemplate template)
		{
			lock (s_templates)
			{
				if (!s_templates.ContainsKey(template.TemplateGuid))
					s_templates.Add(template.TemplateGuid, template);
			}
		}
	}
}
