using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Definiert die Schnittstelle zur CFCModification
	/// Die CFCModification überwacht die Änderungen innerhalb der projektinternen CFC innerhalb eines Muikdialogs. Dies wird über einen sog. IMonitor implementiert,
	/// welcher im Dispose seinen Changed/Add/Delete-States an die CFCModification schickt.
	/// </summary>
    [ReleasedInterface]
    public interface ICFCModification
	{
		/// <summary>
		/// One flag per kind of change; IsModified is read-only and summarises them.
		/// </summary>
		bool Added { get; set; }
		bool Deleted { get; set; }
		bool Changed { get; set; }
		bool Accepted { get; set; }
		/// <summary>
		/// Before and after deletion are kept apart from Deleted itself.
		/// </summary>
		bool DeletedAfter { get; set; }
		bool DeletedBefore { get; set; }
		bool IsModified { get; }
	}
}
