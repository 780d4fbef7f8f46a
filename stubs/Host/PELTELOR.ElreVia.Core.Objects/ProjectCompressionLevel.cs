// Stands in for the host framework's ProjectCompressionLevel of the object manager.

namespace PELTELOR.ElreVia.Core.Objects
{
	public enum ProjectCompressionLevel
	{
		Least, Medium, Most
	}
}
