/*
 * Builds the device tree. It has one root per top-level device object in the primary project, and
 * each root gets four certificate store children when its device supports certificates. Refill
 * adds the device rows first, then calls RefillStores for each one. RefillStores connects to the
 * device, adds the store nodes with insert events, and disconnects. An error while listing objects
 * replaces the whole tree with one error row, while an error for a single device adds an error
 * child under that device only. These InfoNode rows are the selection that CertModel.Refill reads.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SecurityAgent
{
	public class DeviceModel : AbstractTreeTableModel
	{
		private TreeTableView _treeTableView = null;

		internal DeviceModel(TreeTableView treeTableView)
		{
			_treeTableView = treeTableView;

			UnderlyingModel.AddColumn(Resources.Generic_Information, HorizontalAlignment.Left, DualIconLabelTreeTableViewRenderer.NormalString,
			IconTextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// With no project open, the tree shows only a hint to refresh.
		/// </summary>
		internal void Init()
		{
			UnderlyingModel.ClearRootNodes();

			InfoNode nodeInfo = new InfoNode(null, Resources.Hint_ClickRefresh, Guid.Empty, InfoNodeUsage.Dummy);
			UnderlyingModel.AddRootNode(nodeInfo);
		}

		internal void Refill()
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				UnderlyingModel.ClearRootNodes();

				try
				{
					int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

					foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(nPrimaryProjectHandle))
					{
						IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrimaryProjectHandle, objGuid);
						// Only objects without a parent, and whose type is a device object, become
						// root rows.
						if (metaObjStub.ParentObjectGuid == Guid.Empty)
						{
							if (typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(metaObjStub.ObjectType) == true)
							{
								InfoNode node = new InfoNode(null, metaObjStub.Name, metaObjStub.ObjectGuid, InfoNodeUsage.Device);
								UnderlyingModel.AddRootNode(node);
							}
						}
					}

					// Stores are added only after all device rows exist. The cast is safe because
					// every root added above is an InfoNode.
					if (UnderlyingModel.Sentinel.ChildCount > 0)
					{
						for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
						{
							InfoNode node = UnderlyingModel.Sentinel.GetChild(i) as InfoNode;
							RefillStores(node);
						}
					}
				}
				catch (Exception ex)
				{
					UnderlyingModel.ClearRootNodes();

					InfoNode nodeInfo = new InfoNode(null, ex.Message, Guid.Empty, InfoNodeUsage.Error);
					UnderlyingModel.AddRootNode(nodeInfo);
				}
			}
			else
			{
				Init();
			}

			// The tree is expanded on every path, including the error and no-project cases.
			_treeTableView.ExpandAll();
		}

		/// <summary>
		/// Each store child carries the device guid and a fixed trust level, which CertModel.Refill
		/// passes to ListCerts. Own and trusted stores allow download; untrusted and quarantined
		/// stores do not.
		/// </summary>
		private void RefillStores(InfoNode parent)
		{
			// Rows with an empty guid, such as hints and errors, get no stores.
			if (parent.ObjectGuid != Guid.Empty)
			{
				IOnlineDevice3 device = null;
				try
				{
					if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, parent.ObjectGuid) == false)
					{
						throw new InvalidOperationException(Resources.Error_DeviceIsNoteExistingInProject);
					}

					device = APEnvironment.OnlineMgr.GetOnlineDevice(parent.ObjectGuid) as IOnlineDevice3;
					if (device is PELTELOR.ElreVia.Core.Online.IOnlineX509CertificateAgent)
					{
						device.SharedConnect(this);
						InfoNode childNode = new InfoNode(parent, Resources.CertStore_Own, parent.ObjectGuid, InfoNodeUsage.CertStore);
						childNode.TrustLevel = OnlineX509TrustLevel.TrustLevelPlcOwn;
						childNode.IsDownloadAllowed = true;
						parent.AddChild(childNode);

						// AddChild raises no event, so each insert is announced here at the
						// child's new last index for the view to pick up.
						RaiseInserted(new TreeTableModelEventArgs(parent, parent.ChildCount - 1, childNode));

						childNode = new InfoNode(parent, Resources.CertStore_Trusted, parent.ObjectGuid, InfoNodeUsage.CertStore);
						childNode.TrustLevel = OnlineX509TrustLevel.TrustLevelPlcTrusted;
						childNode.IsDownloadAllowed = true;
						parent.AddChild(childNode);

						RaiseInserted(new TreeTableModelEventArgs(parent, parent.ChildCount - 1, childNode));

						childNode = new InfoNode(parent, Resources.CertStore_Untrusted, parent.ObjectGuid, InfoNodeUsage.CertStore);
						childNode.TrustLevel = OnlineX509TrustLevel.TrustLevelPlcUntrusted;
						parent.AddChild(childNode);

						RaiseInserted(new TreeTableModelEventArgs(parent, parent.ChildCount - 1, childNode));

						childNode = new InfoNode(parent, Resources.CertStore_Quarantined, parent.ObjectGuid, InfoNodeUsage.CertStore);
						childNode.TrustLevel = OnlineX509TrustLevel.TrustLevelPlcQuarantine;
						parent.AddChild(childNode);

						RaiseInserted(new TreeTableModelEventArgs(parent, parent.ChildCount - 1, childNode));
					}
				}
				catch (Exception ex)
				{
					// The error becomes a child of this device only. The tree is then expanded and
					// pending window messages are processed, so the error shows before the next
					// device is handled.
					InfoNode childNode = new InfoNode(parent, ex.Message, Guid.Empty, InfoNodeUsage.Error);
					parent.AddChild(childNode);

					RaiseInserted(new TreeTableModelEventArgs(parent, parent.ChildCount - 1, childNode));
					_treeTableView.ExpandAll();
					Application.DoEvents();
				}
				finally
				{
					// Errors while disconnecting are ignored, so they cannot add a second error
					// row.
					try
					{
						if (device.IsConnected == true)
						{
							device.SharedDisconnect(this);
						}
					}
					catch
					{
						
					}
				}
			}
		}
	}

}
