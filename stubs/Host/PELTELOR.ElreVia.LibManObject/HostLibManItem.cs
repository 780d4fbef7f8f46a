// Stands in for the host framework's library reference of a library manager: a placeholder or a library, by name.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	public class HostLibManItem : GenericObject2, IPlaceholderLibManItem
	{
		[DefaultSerialization("Name")]
		public string Name { get; set; }

		[DefaultSerialization("PlaceholderName")]
		public string PlaceholderName { get; set; }

		[DefaultSerialization("Id")]
		public long Id { get; set; }

		[DefaultSerialization("Namespace")]
		public string Namespace { get; set; }

		[DefaultSerialization("SystemLibrary")]
		public bool SystemLibrary { get; set; }

		/// <summary>
		/// The stand-in has no library repository, so a placeholder is resolved to no managed library.
		/// </summary>
		public IManagedLibrary EffectiveResolution => null;
	}
}
