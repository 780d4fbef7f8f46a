/*
 * Builds the certificate table shown for one node selected in the device tree, and supplies the
 * row types and the cell renderer it uses. The CertModel constructor defines six columns. Refill
 * connects to the online device behind the selected node, reads its certificates and scenarios,
 * and adds one root row per match, per scenario state or per store certificate; any failure
 * replaces the rows with a single error row. InfoNode rows carry a text, a usage and an icon for
 * status and tree entries, while CertNode rows compute their cells from an X509Certificate2. The
 * valid-until column is painted by ColoredCellTreeTableViewRenderer, which asks
 * SecurityAgentManager whether each row is highlighted.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SecurityAgent
{
	/// <summary>
	/// Flat table model: Refill and ReplaceRootNode only change the root list of the underlying
	/// model, so every row is a root.
	/// </summary>
	public class CertModel : AbstractTreeTableModel
	{
		/// <summary>
		/// View that displays this model; Refill uses it to select the first row after filling.
		/// </summary>
		private TreeTableView _treeTableView = null;

		internal CertModel(TreeTableView treeTableView)
		{
			_treeTableView = treeTableView;

			// The order of these six columns must match the TabDeviceCertificates column constants
			// that CertNode.GetValue switches on. Only the valid-until column uses the coloring
			// renderer.
			UnderlyingModel.AddColumn(Resources.Generic_Information, HorizontalAlignment.Left, DualIconLabelTreeTableViewRenderer.NormalString,
			IconTextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.Generic_IssuedFor, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
			TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.Generic_IssuedBy, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
			TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.Generic_ValidFrom, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
			TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.Generic_ValidUntil, HorizontalAlignment.Left, new ColoredCellTreeTableViewRenderer(treeTableView),
			TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Resources.Generic_Thumbprint, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
			TextBoxTreeTableViewEditor.TextBox, false);
		}
		/// <summary>
		/// Empties the table; Refill calls this when no primary project is open.
		/// </summary>
		internal void Init()
		{
			UnderlyingModel.ClearRootNodes();
		}

		/// <summary>
		/// Replaces all rows with the certificates for the node selected in the device tree. A
		/// device node yields one row per scenario of the own store. A store node yields one row
		/// per certificate at its trust level. Other usages add no rows and end with the
		/// no-certificates hint.
		/// </summary>
		internal void Refill(InfoNode deviceViewNode)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				UnderlyingModel.ClearRootNodes();

				IOnlineDevice3 onlDev = null;

				// A null node, a node without an object, or an error node leaves the table empty
				// without the hint row. This return comes before the try, so nothing is connected
				// or disconnected.
				if ((deviceViewNode == null) || (deviceViewNode.ObjectGuid == Guid.Empty) || (deviceViewNode.Usage == InfoNodeUsage.Error))
				{
					return;
				}

				try
				{
					// A selection whose object is no longer in the project ends in the catch below
					// and shows as an error row.
					if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceViewNode.ObjectGuid) == false)
					{
						throw new InvalidOperationException(Resources.Error_DeviceIsNoteExistingInProject);
					}

					onlDev = APEnvironment.OnlineMgr.GetOnlineDevice(deviceViewNode.ObjectGuid) as IOnlineDevice3;
					// A device that is not a certificate agent adds no rows, so the hint row below
					// appears.
					if (onlDev is PELTELOR.ElreVia.Core.Online.IOnlineX509CertificateAgent)
					{
						// The shared connection is keyed on this model and released in the finally
						// block if the device still reports it is connected.
						onlDev.SharedConnect(this);
						IOnlineX509CertificateAgent certAgent = onlDev as IOnlineX509CertificateAgent;

						if (deviceViewNode.Usage == InfoNodeUsage.Device)
						{
							// Device node: only the own certificates are listed, and they are
							// matched to scenarios by the device thumbprint.
							X509Certificate2Collection certs = certAgent.ListCerts(OnlineX509TrustLevel.TrustLevelPlcOwn, null);
							IList<IOnlineX509Scenario> scenarios = certAgent.ListScenarios();

							if (scenarios != null)
							{
								foreach (IOnlineX509Scenario scenario in scenarios)
								{
									// The display name defaults to the checked component text and
									// is replaced by the scenario name when that is non-empty.
									string stDisplayName = Helper.CheckInformation(scenario.Component);
									if (string.IsNullOrEmpty(scenario.Name) == false)
									{
										stDisplayName = scenario.Name;
									}

									// If the scenario has a thumbprint but no certificate matches,
									// the scenario adds no row. If the certificate list is null, a
									// scenario with a thumbprint falls through to the calculating
									// or not-available placeholder below.
									if ((scenario.AccessPlcThumbprint() != null) && (certs != null))
									{
										foreach (X509Certificate2 cert in certs)
										{
											if (cert is IX509CustomCertificate)
											{
												// The break stops at the first matching certificate,
												// so each scenario adds at most one row.
												if (ArrayHelper.Equals(((IX509CustomCertificate)cert).AccessPlcThumbprint(), scenario.AccessPlcThumbprint()) == true)
												{
													CertNode certNode = null;
													certNode = new CertNode(cert, deviceViewNode.ObjectGuid, OnlineX509TrustLevel.TrustLevelPlcOwn, stDisplayName, scenario);
													certNode.IsUploadAllowed = true;
													UnderlyingModel.AddRootNode(certNode);
													break;
												}
											}
										}
									}
									else if (scenario.State == OnlineX509CertStates.Calculating)
									{
										// The placeholder row keeps the scenario, so its trust
										// level is taken from the scenario by the InfoNode
										// constructor.
										InfoNode nodeInfo = new InfoNode(null, stDisplayName + " (" + Resources.Cert_Calculating + ")", deviceViewNode.ObjectGuid, InfoNodeUsage.CertCalculating, scenario);
										UnderlyingModel.AddRootNode(nodeInfo);
									}
									else
									{
										InfoNode nodeInfo = new InfoNode(null, stDisplayName + " (" + Resources.Cert_NotAvailable + ")", deviceViewNode.ObjectGuid, InfoNodeUsage.CertNotAvailable, scenario);
										UnderlyingModel.AddRootNode(nodeInfo);
									}
								}
							}
						}
						else if (deviceViewNode.Usage == InfoNodeUsage.CertStore)
						{
							// Store node: every certificate at the store's trust level is listed.
							// Scenarios are fetched only for the own store, so certificates in
							// other stores get no name.
							X509Certificate2Collection certs = certAgent.ListCerts(deviceViewNode.TrustLevel, null);
							IList<IOnlineX509Scenario> scenarios = null;
							if (deviceViewNode.TrustLevel == OnlineX509TrustLevel.TrustLevelPlcOwn)
							{
								scenarios = certAgent.ListScenarios();
							}
							if ((certs != null) && (certs.Count > 0))
							{
								foreach (X509Certificate2 cert in certs)
								{
									IOnlineX509Scenario scenario = null;
									string stDisplayName = string.Empty;
									// The name and scenario come from the first scenario whose
									// thumbprint matches. An unmatched certificate keeps an empty
									// name and a null scenario.
									if ((cert is IX509CustomCertificate) && (scenarios != null) && (scenarios.Count > 0))
									{
										byte[] matchingThumprint = ((IX509CustomCertificate)cert).AccessPlcThumbprint();
										foreach (IOnlineX509Scenario scen in scenarios)
										{
											if (ArrayHelper.Equals(matchingThumprint, scen.AccessPlcThumbprint()))
											{
												scenario = scen;
												stDisplayName = scen.Component;
												if (string.IsNullOrEmpty(scen.Name) == false)
												{
													stDisplayName = scen.Name;
												}
												break;
											}
										}
									}
									
									{
										// Every certificate in the store gets a row, whether or
										// not a scenario matched it.
										CertNode certNode = null;
										certNode = new CertNode(cert, deviceViewNode.ObjectGuid, deviceViewNode.TrustLevel, stDisplayName, scenario);
										certNode.IsUploadAllowed = true;
										UnderlyingModel.AddRootNode(certNode);
									}
								}
							}
						}
					}

					// After filling, the first row is selected. If the view has no node for it,
					// nothing is selected.
					if (UnderlyingModel.Sentinel.ChildCount > 0)
					{
						TreeTableViewNode viewNodeFirst = _treeTableView.GetViewNode(UnderlyingModel.Sentinel.GetChild(0));
						if (viewNodeFirst != null)
						{ 
							viewNodeFirst.Selected = true;
						}
					}
					else
					{
						// When no rows were added, a single hint row with an empty guid is shown
						// instead.
						InfoNode nodeInfo = new InfoNode(null, Resources.Hint_NoCertificatesFound, Guid.Empty, InfoNodeUsage.CertNotAvailable);
						UnderlyingModel.AddRootNode(nodeInfo);
					}
				}
				catch (Exception ex)
				{
					// Rows that were already added are dropped, so the table shows only the error
					// message.
					UnderlyingModel.ClearRootNodes();

					InfoNode nodeInfo = new InfoNode(null, ex.Message, Guid.Empty, InfoNodeUsage.Error);
					UnderlyingModel.AddRootNode(nodeInfo);
				}
				finally
				{
					// Any exception from the disconnect step is swallowed, so it cannot replace
					// the rows built above.
					try
					{
						if (onlDev.IsConnected == true)
						{
							onlDev.SharedDisconnect(this);
						}
					}
					catch
					{

					}
				}
			}
			else
			{
				Init();
			}
		}

		/// <summary>
		/// Swaps one root row for another at the same position, so the row order seen in the view
		/// is kept.
		/// </summary>
		internal void ReplaceRootNode(ITreeTableNode existingNode, ITreeTableNode replacementNode)
		{
			int nIndex = UnderlyingModel.Sentinel.GetIndex(existingNode);
			UnderlyingModel.RemoveRootNode(nIndex);
			UnderlyingModel.InsertRootNode(nIndex, replacementNode);
		}
	}

	public class ColoredCellTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		private TreeTableView _ttv = null;

		internal ColoredCellTreeTableViewRenderer(TreeTableView ttv) : base(false)
		{
			_ttv = ttv;
		}

		/// <summary>
		/// Each paint call asks the manager about the row. If the manager returns true, a new brush
		/// in its back color is returned; otherwise the base label color is used. GetForeColorBrush
		/// makes the same query, so both colors come from one decision.
		/// </summary>
		protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
		{ 
			// Check if the cell has to be highlighted
			ITreeTableNode nodeModel = _ttv.GetModelNode(node);
			Color clrFore, clrBack;
			if (SecurityAgentManager.Singleton.GetCertificateColorHighlighting(nodeModel, out clrFore, out clrBack) == true)
			{ 
				return new SolidBrush(clrBack);
			}
			else
			{ 
				return base.GetBackColorBrush(node, nColumnIndex);
			}
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			// Check if the cell has to be highlighted
			ITreeTableNode nodeModel = _ttv.GetModelNode(node);
			Color clrFore, clrBack;
			if (SecurityAgentManager.Singleton.GetCertificateColorHighlighting(nodeModel, out clrFore, out clrBack) == true)
			{
				return new SolidBrush(clrFore);
			}
			else
			{
				return base.GetForeColorBrush(node, nColumnIndex);
			}
		}
	}

	/// <summary>
	/// Row without a certificate: a device, store, hint, placeholder or error entry. Its children
	/// let store nodes hang under device nodes in the device tree.
	/// </summary>
	internal class InfoNode : ITreeTableNode
	{
		ITreeTableNode _parent = null;
		IOnlineX509Scenario _scenario = null;
		string _stInformation = string.Empty;
		Guid _objectGuid = Guid.Empty;
		InfoNodeUsage _usage = InfoNodeUsage.Nothing;
		/// <summary>
		/// Starts at nothing. The constructor sets it from the scenario, or the TrustLevel setter
		/// sets it for store nodes.
		/// </summary>
		OnlineX509TrustLevel _trustLevel = OnlineX509TrustLevel.TrustLevelNothing;
		IList<ITreeTableNode> _children = new LList<ITreeTableNode>();
		bool _bIsDownloadAllowed = false;
		/// <summary>
		/// Optional first icon in the information cell. It is null until UpdateProgressImage sets
		/// it.
		/// </summary>
		System.Drawing.Bitmap _progressImage = null;

		internal InfoNode(ITreeTableNode parent, string stInformation, Guid objectGuid, InfoNodeUsage usage, IOnlineX509Scenario scenario = null)
		{
			_parent = parent;
			// The text goes through Helper.CheckInformation here, the same as in
			// UpdateInformation.
			UpdateInformation(stInformation);
			_objectGuid = objectGuid;
			_usage = usage;
			_scenario = scenario;
			if (scenario != null)
			{ 
				_trustLevel = scenario.TrustLevel;
			}
		}

		#region Impl of ITreeTableNode
		public int ChildCount
		{
			get
			{
				return _children.Count;
			}
		}

		public bool HasChildren
		{
			get 
			{ 
				return _children.Count > 0;
			}
		}
		public ITreeTableNode Parent
		{
			get 
			{ 
				return _parent;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		/// <summary>
		/// Children are compared by reference; the result is -1 when the node is not a direct
		/// child.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			for (int ii = 0; ii < _children.Count; ii++)
			{
				if (_children[ii] == node)
				{
					return ii;
				}
			}

			return -1;
		}

		/// <summary>
		/// Only column 0 has content: an icon chosen by usage, plus the text. Other columns, and
		/// any usage not listed (such as Nothing), return an empty string.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				switch (_usage)
				{
					case InfoNodeUsage.Dummy:
						return new DualIconLabelTreeTableViewCellData(_progressImage, Helper.UIService.GetStaticBitmap(SecurityBitmapUsage.LockedKeys), _stInformation);
					case InfoNodeUsage.UseCase:
						return new DualIconLabelTreeTableViewCellData(_progressImage, Helper.UIService.GetStaticBitmap(SecurityBitmapUsage.LockOpenDownload), _stInformation);
					case InfoNodeUsage.Error:
						return new DualIconLabelTreeTableViewCellData(_progressImage, Helper.BITMAP_ERROR, _stInformation);
					case InfoNodeUsage.Device:
						return new DualIconLabelTreeTableViewCellData(_progressImage, Helper.UIService.GetStaticBitmap(SecurityBitmapUsage.DeviceMemory), _stInformation);
					case InfoNodeUsage.CertStore:
						return new DualIconLabelTreeTableViewCellData(_progressImage, Helper.UIService.GetStaticBitmap(SecurityBitmapUsage.Certificate), _stInformation);
					case InfoNodeUsage.CertNotAvailable:
						return new DualIconLabelTreeTableViewCellData(_progressImage, Helper.BITMAP_CERT_NA, _stInformation);
					case InfoNodeUsage.CertCalculating:
						return new DualIconLabelTreeTableViewCellData(_progressImage, Helper.BITMAP_CERT_NA, _stInformation);
				}
			}
			return string.Empty;
		}
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{ 
			// NOP
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{}
		#endregion Impl of ITreeTableNode

		/// <summary>
		/// Adding a child raises no event; DeviceModel raises the insert event itself after each
		/// call.
		/// </summary>
		internal void AddChild(ITreeTableNode childNode)
		{
			_children.Add(childNode);
		}

		internal void ClearChildren()
		{
			_children.Clear();
		}

		#region properties
		internal Guid ObjectGuid 
		{
			get 
			{
				return _objectGuid;
			}
		}

		internal IOnlineX509Scenario Scenario
		{
			get
			{
				return _scenario;
			}
		}

		internal string Information 
		{ 
			get
			{
				return _stInformation;
			}
		}

		internal InfoNodeUsage Usage
		{
			get 
			{
				return _usage;
			}
			set
			{ 
				_usage = value;
			}
		}

		internal bool IsDownloadAllowed
		{
			get 
			{
				return _bIsDownloadAllowed;
			}
			set 
			{ 
				_bIsDownloadAllowed = value;
			}
		}
		#endregion properties
		internal void UpdateInformation(string stInformation)
		{
			_stInformation = Helper.CheckInformation(stInformation);
		}

		internal void UpdateProgressImage(Bitmap progressImage)
		{
			_progressImage = progressImage;
		}

		internal OnlineX509TrustLevel TrustLevel
		{
			get { return _trustLevel; }
			set { _trustLevel = value; }
		}
	}

	/// <summary>
	/// Leaf row for one certificate; it reports no parent and no children, so it can only be a root
	/// row.
	/// </summary>
	internal class CertNode : ITreeTableNode
	{
		X509Certificate2 _cert = null;
		string _stDisplayName = string.Empty;
		DualIconLabelTreeTableViewCellData _iconData = null;
		/// <summary>
		/// Stays empty here, so a row without a certificate shows an empty thumbprint.
		/// </summary>
		string _stThumbprint = string.Empty;
		bool _bIsUploadAllowed = false;
		IOnlineX509Scenario _scenario = null;
		Guid _objectGuid = Guid.Empty;
		OnlineX509TrustLevel _trustLevel = OnlineX509TrustLevel.TrustLevelNothing;

		public X509Certificate2 Certificate
		{
			get { return _cert; }
		}

		public CertNode(X509Certificate2 cert, Guid objectGuid, OnlineX509TrustLevel trustLevel, string stDisplayName = "", IOnlineX509Scenario scenario = null)
		{
			_cert = cert;
			_stDisplayName = Helper.CheckInformation(stDisplayName);
			_scenario = scenario;
			_objectGuid = objectGuid;
			_trustLevel = trustLevel;
			
			// The icon depends on the trust level: own, trusted, or the not-available icon for
			// every other level. The label is the checked display name.
			if (_trustLevel == OnlineX509TrustLevel.TrustLevelPlcOwn)
			{ 
				_iconData = new DualIconLabelTreeTableViewCellData(null, Helper.UIService.GetStaticBitmap(SecurityBitmapUsage.CertPrivateKeyValid),
					_stDisplayName);
			}
			else if (_trustLevel == OnlineX509TrustLevel.TrustLevelPlcTrusted)
			{ 
				_iconData = new DualIconLabelTreeTableViewCellData(null, Helper.UIService.GetStaticBitmap(SecurityBitmapUsage.CertPrivateKeyMissing),
					_stDisplayName);
			}
			else
			{ 
				_iconData = new DualIconLabelTreeTableViewCellData(null, Helper.UIService.GetStaticBitmap(SecurityBitmapUsage.CertNotAvailable),
					_stDisplayName);
			}
		}

		#region Impl. of ITreeTableNode
		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return 0;
		}

		/// <summary>
		/// Each cell is computed on every call from the certificate. A null certificate gives empty
		/// strings in all columns except the icon.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case TabDeviceCertificates.COLUMN_ICON:
					return _iconData;
				case TabDeviceCertificates.COLUMN_COMMON_NAME:
					if (_cert != null)
					{
						// The subject's simple name; the call with true below returns the issuer's
						// simple name.
						return _cert.GetNameInfo(X509NameType.SimpleName, false);
					}
					return string.Empty;
				case TabDeviceCertificates.COLUMN_ISSUER_NAME:
					if (_cert != null)
					{
						return _cert.GetNameInfo(X509NameType.SimpleName, true);
					}
					return string.Empty;
				case TabDeviceCertificates.COLUMN_VALID_FROM:
					if (_cert != null)
					{
						return _cert.GetEffectiveDateString();
					}
					return string.Empty;
				case TabDeviceCertificates.COLUMN_VALID_TO:
					if (_cert != null)
					{
						// Remaining days are rounded up against local time. For example, 2.3 days
						// left gives 3, 0.2 gives 1 (shown as one day), 400 gives "more than a
						// year", and an expired certificate is clamped to 0.
						int nDays = (int)Math.Ceiling((_cert.NotAfter - DateTime.Now).TotalDays);
						string stDaysInfo = string.Empty;
						if (nDays < 0)
						{
							nDays = 0;
						}
						if (nDays > 365)
						{
							stDaysInfo = Resources.DurationInfo_MoreThanAYear;
						}
						else if (nDays == 1)
						{
							stDaysInfo = Resources.DurationInfo_OneDay;
						}
						else
						{
							stDaysInfo = string.Format(Resources.DurationInfo_Days_0, nDays);
						}
						// The cell shows the expiration date followed by the duration in
						// parentheses.
						return _cert.GetExpirationDateString() + " (" + stDaysInfo + ")";
					}
					return string.Empty;
				case TabDeviceCertificates.COLUMN_THUMBPRINT:
					if (_cert != null)
					{
						return _cert.Thumbprint;
					}
					return _stThumbprint;
			}
			return string.Empty;
		}
		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{ 
			// NOP
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{ 
			// NOP
		}
		#endregion Impl. of ITreeTableNode

		#region spec
		/// <summary>
		/// Refill sets this to true for every certificate row it adds.
		/// </summary>
		internal bool IsUploadAllowed
		{
			get 
			{
				return _bIsUploadAllowed;
			}
			set 
			{ 
				_bIsUploadAllowed = value;
			}
		}

		internal OnlineX509TrustLevel TrustLevel
		{
			get { return _trustLevel; }
		}

		internal Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		internal IOnlineX509Scenario Scenario
		{
			get { return _scenario; }
		}

		internal string Name
		{
			get { return _stDisplayName; }
		}
		#endregion spec
	}
}
