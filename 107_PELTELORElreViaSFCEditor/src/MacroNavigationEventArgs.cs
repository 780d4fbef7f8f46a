namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// Immutable event data: both values are fixed in the constructor and exposed read-only, so a
	/// handler cannot change the navigation direction or target after the event is raised.
	/// </summary>
	public class MacroNavigationEventArgs
	{
		#region Fields

		/// <summary>
		/// Id of the macro for which the navigation is invoked
		/// </summary>
		private long _id;

		/// <summary>
		/// 'true' to navigate out of the macro, 'false' to navigate in the macro
		/// </summary>
		private bool _bOut;

		#endregion

		#region Constructor

		/// <summary>
		/// Construct new MacroNavigationEventArgs
		/// </summary>
		/// <param name="id">Id of the macro for which the navigation event is send</param>
		/// <param name="bOut">'true' to navigate out of the macro, 'false' to navigate into the macro</param>
		public MacroNavigationEventArgs(long id, bool bOut)
		{
			_id = id;
			_bOut = bOut;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the macro id
		/// </summary>
		public long Id
		{
			get { return _id; }
		}

		/// <summary>
		/// Gets navigation-mode 'Out' or 'In'
		/// </summary>
		public bool Out
		{
			get { return _bOut; }
		}

		#endregion
	}
}
