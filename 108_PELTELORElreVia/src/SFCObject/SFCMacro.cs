using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.CommonUtility.GenericValue;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Represents a SFC macro
	/// </summary>
	[Core.Components.TypeGuid("{AB40CF8E-1FE8-43b9-AAC3-2242E32C7F9E}")]
	[StorageVersion("3.3.0.0")]
	public class SFCMacro : SFCElement, ISFCMacro
	{
		/// <summary>
		/// Gets / sets the unique identifier of this object within the containing model
		/// </summary>
		public override long Id
		{
			get
			{
				return base.Id;
			}
			set
			{
				// The macro's segment must carry the macro's id as its parent, so every id change
				// is passed on at once.
				base.Id = value;
				
				_segment.IdParent = this.Id;
			}
		}
		#region ISFCMacro Members

		/// <summary>
		/// Gets the macro segment
		/// </summary>
		/// <returns>macro segment</returns>
		public ISFCSegment	GetSegment()
		{
			// The segment is created with the macro and is never replaced in the shown code, so it
			// is not null.
			return _segment;
		}

		#endregion

		#region ISFCElement Members

		/// <summary>
		/// Accepts an visitor
		/// </summary>
		/// <param name="sfcvisitor">visitor</param>
		public override void	Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitMacro(this);
		}

		#endregion

		/// <summary>
		/// Macro segment
		/// </summary>
		[DefaultSerialization("Segment")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		protected SFCSegment	_segment	= new SFCSegment();
	}
}
