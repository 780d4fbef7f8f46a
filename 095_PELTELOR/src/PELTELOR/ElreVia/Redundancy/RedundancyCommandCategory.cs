/*
 * Command category that groups the redundancy commands; its GUID comes from its own TypeGuid
 * attribute, and its name and description come from resources.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{9B02AFE2-8120-4067-8D26-04A648A1E608}")]
	public class RedundancyCommandCategory : ICommandCategory
	{
		public static System.Guid TypeGuid
		{
			get
			{
				// Reads the attribute by reflection on every access; indexing element 0 means the
				// getter throws if the attribute is removed.
				return ((TypeGuidAttribute)typeof(RedundancyCommandCategory).GetCustomAttributes(
					typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}
		
		#region ICommandCategory Members

		public string Text
		{
			get
			{
				return PELTELOR.ElreVia.Redundancy.Properties.Resources.RedundancyCommandCategoryName;
			}
		}

		public string Description
		{
			get
			{
				return PELTELOR.ElreVia.Redundancy.Properties.Resources.RedundancyCommandCategoryDescription;
			}
		}

		#endregion
	}
}
