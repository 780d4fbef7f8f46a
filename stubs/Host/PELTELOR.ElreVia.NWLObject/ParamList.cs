// Stands in for the host framework's ParamList (the names and types of a box's inputs or outputs).
namespace PELTELOR.ElreVia.NWLObject
{
	public class ParamList : IParamList
	{
		public ParamList(string[] names, string[] types)
		{
			Names = names ?? new string[0];
			Types = types ?? new string[Names.Length];
		}

		public string[] Names { get; set; }

		public string[] Types { get; set; }
	}
}
