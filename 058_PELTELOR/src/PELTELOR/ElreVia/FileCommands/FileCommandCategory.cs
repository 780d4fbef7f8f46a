/*
 * Command category for file commands. Its Guid comes from its own TypeGuid attribute, and its
 * texts come from resources.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.FileCommands.Properties;

using System;

namespace PELTELOR.ElreVia.FileCommands
{
	[ TypeGuid( "{933FD0D8-81EA-4955-B480-24146F7DDD40}" ) ]
	public class FileCommandCategory :
		ICommandCategory
	{
		#region ICommandCategory Members

		public static System.Guid Guid
		{
			// Reads the first TypeGuid attribute on this type by reflection, so the Guid is
			// declared only in the attribute.
			get { return ( ( TypeGuidAttribute ) typeof( FileCommandCategory ).GetCustomAttributes( typeof( TypeGuidAttribute ), false )[ 0 ] ).Guid; }
		}

		public string Description
		{
			get { return Resources.FileCategoryDescription; }
		}

		public string Text
		{
			get { return Resources.FileCategoryText; }
		}

		#endregion
	}
}
