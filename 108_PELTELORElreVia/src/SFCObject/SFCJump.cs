using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Represents a SFC jump
	/// </summary>
	[Core.Components.TypeGuid("{7E39AC27-154F-419a-A255-6A6CF37D5ED0}")]
	[StorageVersion("3.3.0.0")]
	[DebuggerDisplay("Jump = {Name.Value.Value}, Id = {_id}")]
	public class SFCJump : SFCElement, ISFCJump
	{
		#region ISFCElement Members

		/// <summary>
		/// Accepts a visitor
		/// </summary>
		/// <param name="sfcvisitor">visitor</param>
		public override void	Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitJump(this);
		}

		/// <summary>
		/// Gets a list of input assistant categories specific to this type
		/// </summary>
		public override IInputAssistantCategory[]	InputAssistantCategories
		{
			get
			{
				// Jumps get their own input assistant category list, unlike the base element.
				return INPUT_ASSISTANT_CATEGORIES_JUMPS;
			}
		}

		#endregion
	}
}
