using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// Definiert die Schnittstelle eines CFC-Parameters.
	/// </summary>
	[ReleasedInterface]
    public interface ICFCParameter : ICFCItem
	{
		/// <summary>
		/// Values are strings, so InitialValue and Value hold source text rather than typed values.
		/// </summary>
		string Identifier { get; set; }
		IType Type { get; set; }
		string InitialValue { get; set; }
		string Value { get; set; }
	}

	/// <summary>
	/// Enhanced ICFCParameter interface providing some additional informations about how parameters are organized and where parameters have to be provided before.
	/// </summary>
	[ReleasedInterface]
	public interface ICFCParameter2 : ICFCParameter
	{
        /// <summary>
        /// Gets or sets the category of the parameter.
        /// </summary>
        string Category { get; set; }
        /// <summary>
        /// Gets or sets the unit of the parameter.
        /// </summary>
        string Unit { get; set; }
        /// <summary>
        /// Gets or sets the min value of the parameter.
        /// </summary>
        string Min { get; set; }
        /// <summary>
        /// Gets or sets the max value of the parameter.
        /// </summary>
        string Max { get; set; }
        /// <summary>
		/// Gets or sets the origin of the parameter.
		/// </summary>
		ParameterOrigin Origin { get; set; }

		/// <summary>
		/// Gets or sets the instance identifier of the parameter.
		/// </summary>
		String Instance { get; set; }

		/// <summary>
		/// Gets or sets text that describes the parameter
		/// </summary>
		String Description { get; set; }
	}
}
