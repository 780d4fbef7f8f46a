// Stands in for the host framework's online application on a plain simulated controller: a login (Login) loads it stopped (its variables
// holding their literal initial values or their types' initial values, its areas cleared), start, stop and reset change its state, and its variables' values are kept in memory (Values); it answers "not connected" only when it is not logged in.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostOnlineApplication : IOnlineApplication13, IOnlineVarRefProvider2, IOnlineApplication22, IOnlineApplication19
	{
		public HostOnlineApplication(Guid applicationGuid)
		{
			ApplicationGuid = applicationGuid;
		}

		public Guid ApplicationGuid { get; }

		public bool IsLoggedIn { get; set; }

		/// <summary>
		/// Whether the current position is shown while the application runs, as it is set on the stand-in.
		/// </summary>
		public bool DoUpDateCurrentPositionInRunState { get; set; }

		private ApplicationState _applicationState;

		/// <summary>
		/// The state that the controller reports; while it is not logged in it is not known. The operating state follows it: Run while
		/// the application runs.
		/// </summary>
		public ApplicationState ApplicationState
		{
			get { return _applicationState; }
			set
			{
				_applicationState = value;
				OperatingState = value == ApplicationState.Running ? OperatingState.Run : 0;
			}
		}

		private OperatingState _operatingState;

		/// <summary>
		/// The state that the controller reports; setting it tells the change as the host does.
		/// </summary>
		public OperatingState OperatingState
		{
			get { return _operatingState; }
			set
			{
				if (_operatingState == value)
					return;
				_operatingState = value;
				OperatingStateChanged?.Invoke(this, new OnlineEventArgs(ApplicationGuid));
			}
		}

		public event OperatingStateChangedEventHandler OperatingStateChanged;

		public event AfterApplicationLoginEventHandler AfterApplicationLogin;

		public event AfterApplicationLogoutEventHandler AfterApplicationLogout;

		/// <summary>
		/// The stand-in logs in to no controller; the host's login and logout are told by these.
		/// </summary>
		public void RaiseAfterApplicationLogin()
		{
			IsLoggedIn = true;
			AfterApplicationLogin?.Invoke(this, new OnlineEventArgs(ApplicationGuid));
		}

		public void RaiseAfterApplicationLogout()
		{
			IsLoggedIn = false;
			AfterApplicationLogout?.Invoke(this, new OnlineEventArgs(ApplicationGuid));
		}

		/// <summary>
		/// The device that the application runs on, when one is set.
		/// </summary>
		public IOnlineDevice OnlineDevice { get; set; }

		/// <summary>
		/// The calls that the application is in, innermost first, as the controller reports them when it stops.
		/// </summary>
		public List<ICallStackEntry> CallStackEntries { get; } = new List<ICallStackEntry>();

		public ICallStackEntry[] CallStack
		{
			get { return CallStackEntries.ToArray(); }
		}

		/// <summary>
		/// The contents of the application's memory areas, by area index.
		/// </summary>
		public Dictionary<int, byte[]> AreaMemory { get; } = new Dictionary<int, byte[]>();

		/// <summary>
		/// The addresses at which the controller placed the areas, by area index.
		/// </summary>
		public Dictionary<int, ulong> AreaStartAddresses { get; } = new Dictionary<int, ulong>();

		/// <summary>
		/// The raw values that the controller gives for the values that lie where these address informations say (for a property: what its get accessor returns).
		/// </summary>
		public Dictionary<IAddressInfo, byte[]> RawValues { get; } = new Dictionary<IAddressInfo, byte[]>();

		/// <summary>
		/// The most bytes that the controller gives for one read.
		/// </summary>
		public int MaxReadSize { get; set; } = int.MaxValue;

		public ulong GetAreaStartAddress(int nPointerSize, int nArea)
		{
			ulong ulAddress;
			return AreaStartAddresses.TryGetValue(nArea, out ulAddress) ? ulAddress : 0;
		}

		/// <summary>
		/// Reads at most MaxReadSize bytes, and none beyond the area's end.
		/// </summary>
		public byte[] ReadFromArea(int nPointerSize, int nArea, int nOffset, int nSize, out int nSizeRead)
		{
			byte[] memory;
			if (!AreaMemory.TryGetValue(nArea, out memory) || nOffset < 0 || nOffset >= memory.Length)
			{
				nSizeRead = 0;
				return new byte[0];
			}
			nSizeRead = Math.Min(Math.Min(nSize, MaxReadSize), memory.Length - nOffset);
			byte[] data = new byte[nSizeRead];
			Array.Copy(memory, nOffset, data, 0, nSizeRead);
			return data;
		}

		/// <summary>
		/// Reads from the area that lies at the address (by AreaStartAddresses).
		/// </summary>
		public byte[] ReadFromAddress(int nPointerSize, ulong ulAddress, int nSize, out int nSizeRead)
		{
			foreach (KeyValuePair<int, ulong> area in AreaStartAddresses)
			{
				byte[] memory;
				if (ulAddress >= area.Value && AreaMemory.TryGetValue(area.Key, out memory) && ulAddress < area.Value + (ulong)memory.Length)
					return ReadFromArea(nPointerSize, area.Key, (int)(ulAddress - area.Value), nSize, out nSizeRead);
			}
			nSizeRead = 0;
			return new byte[0];
		}

		/// <summary>
		/// The watches that hold a prepared value.
		/// </summary>
		public IOnlineVarRef[] PreparedVarRefs
		{
			get
			{
				lock (_watches)
					return _watches.Where(w => w.PreparedValue != null).ToArray();
			}
		}

		public IOnlineVarRef[] GetForcedVarRefs()
		{
			lock (_watches)
				return _watches.Where(w => _forced.ContainsKey(w.Expression.ToString())).ToArray();
		}

		/// <summary>
		/// Downloads the application to the simulated controller and logs in: it is loaded stopped, and the variables of its last build that are
		/// declared with a literal as initial value hold that value; those of an elementary type declared without one hold their type's.
		/// </summary>
		public void Login()
		{
			ApplicationState = ApplicationState.Stopped;
			ILanguageModelManager languageModel = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			foreach (ISignature signature in languageModel.GetCompileContext(ApplicationGuid)?.AllSignatures ?? new ISignature[0])
				foreach (HostVariable variable in signature.All.OfType<HostVariable>().Where(v => v.Initial is ILiteralExpression || v.Initial == null && InitialLiteral(v.Type) != null))
				{
					object value;
					TypeClass typeClass;
					languageModel.GetConverterFromIEC().GetLiteralValue(variable.Initial?.ToString() ?? InitialLiteral(variable.Type), out value, out typeClass);
					Values[signature.OrgName + "." + variable.Name] = value;
				}
			// The controller holds the areas of the last build, cleared.
			foreach (IArea2 area in (languageModel.GetCompileContext(ApplicationGuid) as HostCompileContext)?.Areas ?? new List<IArea2>())
				AreaMemory[area.Index] = new byte[area.Size];
			(OnlineDevice as HostOnlineDevice)?.SharedConnect(this);
			RaiseAfterApplicationLogin();
			(ComponentManager.Singleton.GetSystemInstance<IOnlineManager>() as HostOnlineManager)?.RaiseAfterApplicationLogin(new OnlineEventArgs(ApplicationGuid));
		}

		/// <summary>
		/// The initial value of an elementary type, as a literal: zero, FALSE, an empty string, a zero duration or 1970-01-01 at midnight; null for other types.
		/// </summary>
		private static string InitialLiteral(ICompiledType type)
		{
			switch (type.Class)
			{
				case TypeClass.T_STRING: return "''";
				case TypeClass.T_WSTRING: return "\"\"";
				case TypeClass.T_TIME: case TypeClass.T_LTIME: return "T#0ms";
				case TypeClass.T_DATE: return "D#1970-01-01";
				case TypeClass.T_TIMEOFDAY: return "TOD#00:00:00";
				case TypeClass.T_DATEANDTIME: return "DT#1970-01-01-00:00:00";
				case TypeClass.T_REAL: case TypeClass.T_LREAL: return type + "#0.0";
			}
			return type.Class >= TypeClass.T_BOOL && type.Class <= TypeClass.T_ULINT ? type + "#0" : null;
		}

		public void Logout()
		{
			if (!IsLoggedIn)
				return;
			ApplicationState = ApplicationState.Unknown;
			(OnlineDevice as HostOnlineDevice)?.SharedDisconnect(this);
			RaiseAfterApplicationLogout();
			(ComponentManager.Singleton.GetSystemInstance<IOnlineManager>() as HostOnlineManager)?.RaiseAfterApplicationLogout(new OnlineEventArgs(ApplicationGuid));
		}

		private void CheckLoggedIn()
		{
			if (!IsLoggedIn)
				throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void Start()
		{
			CheckLoggedIn();
			ApplicationState = ApplicationState.Running;
		}

		public void Stop()
		{
			CheckLoggedIn();
			ApplicationState = ApplicationState.Stopped;
		}

		/// <summary>
		/// One cycle runs the simulated application's nothing and leaves it stopped.
		/// </summary>
		public void SingleCycle()
		{
			CheckLoggedIn();
			ApplicationState = ApplicationState.Stopped;
		}

		/// <summary>
		/// A reset stops the application and clears its values and forces; a reset to origin also removes the application from the controller.
		/// </summary>
		public void Reset(ResetOption resetOption)
		{
			CheckLoggedIn();
			Values.Clear();
			_forced.Clear();
			ApplicationState = resetOption == ResetOption.Origin ? ApplicationState.NotLoaded : ApplicationState.Stopped;
		}

		private readonly List<HostWatchVarRef> _watches = new List<HostWatchVarRef>();

		private readonly Dictionary<string, object> _forced = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The id of the session that the login opened.
		/// </summary>
		public uint ApplicationSessionId { get; set; }

		/// <summary>
		/// The expressions that are monitored besides the watches.
		/// </summary>
		public List<IMonitoringExpression> MonitoringExpressions { get; } = new List<IMonitoringExpression>();

		public void AddMonitoringExpression(IMonitoringExpression expression)
		{
			lock (MonitoringExpressions)
				MonitoringExpressions.Add(expression);
		}

		public void RemoveMonitoringExpression(IMonitoringExpression expression)
		{
			lock (MonitoringExpressions)
				MonitoringExpressions.Remove(expression);
		}

		/// <summary>
		/// A watch of the variable that the expression names, reading its value from <see cref="Values"/>.
		/// </summary>
		public IOnlineVarRef CreateWatch(IExpression expression)
		{
			HostWatchVarRef watch = new HostWatchVarRef(this, expression);
			lock (_watches)
				_watches.Add(watch);
			return watch;
		}

		internal void Release(HostWatchVarRef watch)
		{
			lock (_watches)
				_watches.Remove(watch);
		}

		private static bool IsUnforce(object value) => value == PreparedValues.Unforce || value == PreparedValues.UnforceAndRestore;

		public bool ReleaseForceValues()
		{
			CheckLoggedIn();
			_forced.Clear();
			return true;
		}

		/// <summary>
		/// Writes each prepared value into the variable and clears it; a forced variable keeps its forced value.
		/// </summary>
		public void WriteVariables(IOnlineVarRef[] varRefs)
		{
			CheckLoggedIn();
			foreach (IOnlineVarRef varRef in varRefs)
			{
				if (varRef.PreparedValue == null || IsUnforce(varRef.PreparedValue))
					continue;
				string stExpression = varRef.Expression.ToString();
				if (!_forced.ContainsKey(stExpression))
					Values[stExpression] = varRef.PreparedValue;
				varRef.PreparedValue = null;
			}
		}

		/// <summary>
		/// Forces each prepared value onto the variable, or releases the force for an unforce value.
		/// </summary>
		public void ForceVariables(IOnlineVarRef[] varRefs)
		{
			CheckLoggedIn();
			foreach (IOnlineVarRef varRef in varRefs)
			{
				if (varRef.PreparedValue == null)
					continue;
				string stExpression = varRef.Expression.ToString();
				if (IsUnforce(varRef.PreparedValue))
					_forced.Remove(stExpression);
				else
					Values[stExpression] = _forced[stExpression] = varRef.PreparedValue;
				varRef.PreparedValue = null;
			}
		}

		/// <summary>
		/// The values that the application's variables hold, by the expression that names them (as "PLC_PRG.x"); the stand-in reads these in place of the controller's memory.
		/// </summary>
		public Dictionary<string, object> Values { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// A literal reads its own value (TRUE and FALSE a bool); a name reads its value from <see cref="Values"/>, and one that has none stays unknown.
		/// </summary>
		public IOnlineVarRef CreateOnlineVarRef(IExpression expression)
		{
			ILiteralExpression literal = expression as ILiteralExpression;
			bool bValue;
			if (literal != null)
				return new HostOnlineVarRef(expression, VarRefState.Good, bool.TryParse(expression.ToString(), out bValue) ? (object)bValue : literal.ConstantType == TypeClass.T_LREAL ? (object)literal.RealValue : literal.LongValue);
			object value;
			if (Values.TryGetValue(expression.ToString(), out value))
				return new HostOnlineVarRef(expression, VarRefState.Good, value);
			return new HostOnlineVarRef(expression, VarRefState.Unknown, null);
		}

		/// <summary>
		/// The simulated controller runs no flow control.
		/// </summary>
		public bool FlowControlEnabled => false;


		internal bool IsForced(string stExpression)
		{
			return _forced.ContainsKey(stExpression);
		}
	}
}
