/*
 * Defines the command category that groups the script commands. Each command returns TypeGuid as
 * its Category, and that value is read from this class's own TypeGuidAttribute.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[TypeGuidAttribute("{4466600D-C2D6-4ac5-9C66-B33D4688ADAA}")]
	public class ScriptCommandCategory : ICommandCategory
	{

		#region ICommandCategory Members

		public string Text
		{
			get { return Resources.CommandCategoryText; }
		}

		public string Description
		{
			get { return Resources.CommandCategoryDescription; }
		}

		#endregion

		/// <summary>
		/// Reads the GUID from the attribute at each call, so it always matches the GUID declared
		/// on this class.
		/// </summary>
		public static Guid TypeGuid
		{
			get { return TypeGuidAttribute.FromType(typeof(ScriptCommandCategory)).Guid; }
		}

	}
}
