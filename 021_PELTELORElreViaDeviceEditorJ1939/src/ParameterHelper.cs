/*
 * Finds and adds named sections in a device parameter set, at the top level or under a given
 * parent section. Names and descriptions become references created through the set's string table,
 * and nothing is added when the set has no string table.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
	public static class ParameterHelper
	{
		#region public methods

		public static IParameterSection2 FindSection( IParameterSection2[] sections, string stName )
		{
			// Linear scan by exact name: the first match wins, and null means absent.
			foreach( IParameterSection2 psSection in sections )
				if( psSection.Name == stName )
					return psSection;
			return null;
		}

		public static IParameterSection2 CreateSection( IParameterSet2 param, IParameterSection2 subsection, string stName )
		{
			return CreateSection( param, subsection, stName, string.Empty );
		}

		public static IParameterSection2 CreateSection( IParameterSet2 param, IParameterSection2 subsection, string stName, string stDescription )
		{
			// Always adds a new section, even when one with the same name already exists. A null
			// subsection places it at the top level, and null is returned when there is no string
			// table.
			IParameterSection2 psNew = null;
			if( param.StringTable != null )
			{
				IStringTable table = param.StringTable;
				if( subsection == null )
					psNew = param.AddParameterSection( table.CreateStringRef( "","",stName ), table.CreateStringRef( "", "", stDescription ), -1 );
				else
					psNew = subsection.AddSubSection( table.CreateStringRef( "", "", stName ), table.CreateStringRef( "", "", stDescription ), -1 );
			}
			return psNew;
		}

		public static IParameterSection2 GetOrCreateSection( IParameterSet2 param, IParameterSection2 subsection, string stName )
		{
			return GetOrCreateSection( param, subsection, stName, string.Empty );
		}

		public static IParameterSection2 GetOrCreateSection( IParameterSet2 param, IParameterSection2 subsection, string stName, string stDescription )
		{
			IParameterSection2 psNew;
			IParameterSection2[] psCurrent;
			if( subsection == null )
				psCurrent = param.GetTopLevelSections();
			else
				psCurrent = subsection.SubSections;
			// A section is created only when the name is absent, so repeated calls with the same
			// name return the existing section.
			psNew = FindSection( psCurrent, stName );
			if( psNew == null )
			{
				if( param.StringTable != null )
				{
					IStringTable table = param.StringTable;
					if( subsection == null )
						psNew = param.AddParameterSection( table.CreateStringRef( "", "", stName ), table.CreateStringRef( "", "", stDescription ), -1 );
					else
						psNew = subsection.AddSubSection( table.CreateStringRef( "", "", stName ), table.CreateStringRef( "", "", stDescription ), -1 );
				}
			}
			return psNew;
		}
		#endregion
	}
}
