// Stands in for the host framework's compile message category: the category of the build messages, handed to plug-ins that ask for a single message category.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Messages
{
	[TypeGuid("{97f48d64-a2a3-4856-b640-75c046e37ea9}")]
	[SystemInterface("PELTELOR.ElreVia.Core.Messages.IMessageCategory")]
	public class HostCompileMessageCategory : IMessageCategory
	{
		public Icon Icon
		{
			get { return null; }
		}

		public string Text
		{
			get { return "Build"; }
		}

		/// <summary>
		/// The build messages are one category, however many instances the plug-ins create of it.
		/// </summary>
		public override bool Equals(object obj) => obj is HostCompileMessageCategory;

		public override int GetHashCode() => typeof(HostCompileMessageCategory).GetHashCode();
	}
}
