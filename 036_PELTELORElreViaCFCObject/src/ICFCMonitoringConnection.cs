using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Represents a monitoring data connection in a CFC diagram
	/// </summary>
    [ReleasedInterface]
	public interface ICFCMonitoringConnection
	{
		/// <summary>
		/// Gets or sets the id of the CFCConnection in the implementation object.
		/// </summary>
		///<remarks>
		///This can be encoded as a properties which might have been granteed in the online service.
		///</remarks>
		long ConnectionId { get; set; }

		/// <summary>
		/// Gets or sets the type class of the connection.
		/// </summary>
		TypeClass TypeClass { get; set; }

		/// <summary>
		/// Gets or sets the data value behind the connection.
		/// </summary>
		/// <remarks>
		/// Values can be usually a number (primitive types) or an IOTeamValue saving also the type of the value and indicates if it is necessary to 
		/// dispose its content. The returned value can be a MD array containig sub arrays (represented as ICollection) and values. 
		/// </remarks>
		object Value { get; set; }
		
		/// <summary>
		/// Gets opr sets the online variable relatet to the connection.
		/// </summary>
		/// <remarks>
		/// The online variable can be used to lookup additional information about the data value behind the connection.
		/// </remarks>
		IOnlineVarRef OnlineVarRef { get; set; }
	}
}
