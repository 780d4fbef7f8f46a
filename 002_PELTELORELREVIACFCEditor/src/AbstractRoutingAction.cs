using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// This class is the abstract base class of all undoable actions on the
	/// routing paths of the routing implementation object of a CFC POU.
	/// It defines the common methods and members of all actions on
	/// the routing paths of CFC POUs.
	/// </summary>
	internal abstract class AbstractRoutingAction : AbstractAction
	{
		#region Members

		protected ICFCRoutingImplementationObject _impl;
		protected ICFCConnectionPathTable _connectionTable;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the AbstractRoutingAction class.
		/// </summary>
		/// <param name="host">the host</param>
		public AbstractRoutingAction(IHost host, ICFCRoutingImplementationObject implementationObject)
			: base(host)
		{
			if (implementationObject == null)
			{
				throw new ArgumentNullException("implementation object");
			}
			this._impl = implementationObject;
			// The routing table is cloned now so later edits to the live table do not alter this
			// snapshot.
			this._connectionTable = (ICFCConnectionPathTable)((ICloneable)implementationObject.RoutingPaths).Clone();
		}

		#endregion

		#region AbstractAction Members

		/// <summary>
		/// Undoes the modification of the routing paths of the current page
		/// by reassigning the routing table.
		/// </summary>
		/// <returns>always returns null</returns>
		public override object Undo()
		{
			// Undo restores onto the host's current reduced implementation object, not the one
			// passed to the constructor; if that is not a routing object, nothing happens.
			ICFCRoutingImplementationObject routingObject = _host.GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
			if(routingObject!=null)
			{
				// A copy of the stored snapshot is assigned, so repeated undos restore the same state.
				routingObject.RoutingPaths = (ICFCConnectionPathTable)((ICloneable)this._connectionTable).Clone();
			}
			return null;
		}

		#endregion
	}
}
