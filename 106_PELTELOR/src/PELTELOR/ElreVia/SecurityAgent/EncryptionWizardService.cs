/*
 * Looks up the PLC device behind an application object and talks to that device's X.509
 * certificate agent for the "CmpApp" scenario. Through that agent it finds, validates or creates
 * the certificate, then records the certificate's thumbprint on the application. Each device
 * operation takes a shared connection with this instance as owner and releases it in a finally
 * block, so operations can run one after another on the same service. Certificate creation polls
 * the device while pumping Windows Forms messages, which lets AbortCreateCert, called from the UI,
 * stop the wait.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Contexts;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Threading;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.SecurityAgent
{
		public class EncryptionWizardService
		{

																		#region Private Attributes
				/// <summary>
				/// Project handle used to read and modify the application object; device existence
				/// checks use the primary project's handle instead.
				/// </summary>
				private int _projHandle;

				private Guid _appGuid;

				/// <summary>
				/// Set by AbortCreateCert, read while CreateNewSelfSignedCert polls, and cleared
				/// when that method finishes.
				/// </summary>
				private bool _bAbortCreateCertOperation;

				/// <summary>
				/// Stays Guid.Empty when the application object is not an IOnlineApplicationObject.
				/// </summary>
				private Guid _appDevGuid;

				/// <summary>
				/// Component id that selects the certificate scenario and, through
				/// Helper.CheckInformation, gives stored certificates their friendly name.
				/// </summary>
				private const string SCENARIO_CMP_BA_ENCRYPTION = "CmpApp";

				#endregion

																		#region Properties
				/// <summary>
				/// Gets the GUID of the relevant PLC device of the application.
				/// </summary>
				/// <value>The GUID of the relevant PLC device of the application.</value>
				internal Guid GuidDevice
				{
						get { return _appDevGuid; }
				}
				#endregion

																		#region Constructor
				public EncryptionWizardService(int handle, Guid appGuid)
				{
						_projHandle = handle;
						_appGuid = appGuid;
						_appDevGuid = Guid.Empty;

						// The device GUID is captured only here, so later calls keep using the
						// device known at construction.
						IOnlineApplicationObject _appOnline = APEnvironment.ObjectMgr.GetObjectToRead(_projHandle, _appGuid).Object as IOnlineApplicationObject;
						if (_appOnline != null)
						{
								_appDevGuid = _appOnline.DeviceGuid;
						}
				}
				#endregion

																		#region Methods

				/// <param name="additionalInfoText"></param>Additional info text for the statusbar
				/// <param name="tryCreateNew"></param>If true then there is no valid certificate existing and we can try to create a new cert now.
				/// <param name="generalFailure"></param>If true ,we have a execption during the check and do not show the "no certs found" info message.
				internal bool TryGetExistingCertForAppDownload(out X509Certificate2 existingCertificate, out string additionalInfoText, out bool tryCreateNew, out bool generalFailure)
				{
						// Returns true only when the scenario reports a PLC thumbprint, the
						// certificate for it uploads, and it passes ApplicationConnection
						// validation at the current time. The flags split the false cases:
						// tryCreateNew for a certificate that fails validation, generalFailure for
						// any other exception, and neither for no device, no thumbprint or no
						// uploaded certificate, which gets the no-certificates hint.
						additionalInfoText = string.Empty;
						tryCreateNew = false;
						generalFailure = false;
						existingCertificate = null;
						bool bon = false;

						IOnlineDevice3 onDev = APEnvironment.OnlineMgr.GetOnlineDevice(this._appDevGuid) as IOnlineDevice3;
						if (onDev != null)
						{
								try
								{
										// A missing device throws so the outer catch reports it as
										// a general failure rather than as "no certificates".
										if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, _appDevGuid) == false)
										{
												throw new InvalidOperationException(Resources.Error_DeviceIsNoteExistingInProject);
										}
										// The connection is shared under this instance as owner;
										// the finally block disconnects with the same owner.
										onDev.SharedConnect(this);
										IOnlineX509CertificateAgent agent = onDev as IOnlineX509CertificateAgent;
										IOnlineX509Scenario scenario = GetEncryptedAppScenario(agent);

										if (scenario.PlcThumbprint != null)
										{
												existingCertificate = agent.UploadCert(scenario.AccessPlcThumbprint(), scenario.TrustLevel, null);
												if (existingCertificate != null)
												{
														// A validation failure keeps the uploaded
														// certificate in the out parameter but marks it as
														// replaceable, with the validation message as status
														// text.
														try
														{
																((ISecurityManager2) APEnvironment.SecurityMgr).X509CertificateProvider.ValidateCertificates(X509UseCase.ApplicationConnection, new X509Certificate2Collection(existingCertificate), DateTime.Now);
																bon = true;
														}
														catch (Exception exception)
														{
																additionalInfoText = exception.Message;
																bon = false;
																tryCreateNew = true;
														}
												}
										}
								}
								catch (Exception ex)
								{
										additionalInfoText = Resources.Error_CheckingCert + ":" + Environment.NewLine + ex.Message;
										generalFailure = true;
								}
								finally
								{
										// Disconnect errors are swallowed so they cannot replace
										// the result or message already set.
										try
										{
												if (onDev.IsConnected)
												{
														onDev.SharedDisconnect(this);
												}
										}
										catch { }
								}
						}
						// Example: device online but scenario without a PLC thumbprint sets no
						// flag, so bon stays false and the hint text is returned with false.
						if (!bon && !tryCreateNew && !generalFailure)
						{
								additionalInfoText = Resources.Hint_NoCertificatesFound;
						}
						return bon;
				}

				/// <summary>
				/// Starts self-signed certificate creation on the device and waits for it. Returns
				/// the certificate read back afterward, or null when there is no device or the
				/// operation fails, is aborted or throws; additionalInfoText carries the success or
				/// error text.
				/// </summary>
				internal X509Certificate2 CreateNewSelfSignedCert(uint nCertKeylength, uint nCertValidity, out string additionalInfoText)
				{
						X509Certificate2 newCert = null;
						OnlineX509CertStates state = OnlineX509CertStates.NotAvailable;
						additionalInfoText = string.Empty;

						IOnlineDevice3 onDev = APEnvironment.OnlineMgr.GetOnlineDevice(this._appDevGuid) as IOnlineDevice3;
						if (onDev != null)
						{
								try
								{
										if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, _appDevGuid) == false)
										{
												throw new InvalidOperationException(Resources.Error_DeviceIsNoteExistingInProject);
										}
										onDev.SharedConnect(this);
										IOnlineX509CertificateAgent agent = onDev as IOnlineX509CertificateAgent;
										IOnlineX509Scenario scenario = GetEncryptedAppScenario(agent);

										ushort nCheckhandle = agent.CreateSelfSignedCert(scenario.ID, nCertKeylength, nCertValidity, null);
										// A handle of UInt16.MaxValue skips polling, so state
										// stays NotAvailable and the error text is reported.
										if (nCheckhandle < UInt16.MaxValue)
										{
												state = agent.CheckCertOperation(nCheckhandle, OnlineX509Operation.CertCreateSelfSigned, true);
												DateTime lastCheckedTime = DateTime.UtcNow;
												// Polling interval is 200 milliseconds.
												TimeSpan halfASecond = new TimeSpan(0, 0, 0, 0, 200);
												// The loop spins without sleeping, querying the
												// device at most once per interval; the second test
												// restarts the timing if the system clock moved
												// backwards. An abort leaves state Pending, which
												// falls to the error branch.
												while (state == OnlineX509CertStates.Pending)
												{
														if ((DateTime.UtcNow - lastCheckedTime) > halfASecond || DateTime.UtcNow < lastCheckedTime)
														{
																if (_bAbortCreateCertOperation == true)
																		break;
																state = agent.CheckCertOperation(nCheckhandle, OnlineX509Operation.CertCreateSelfSigned, true);
																lastCheckedTime = DateTime.UtcNow;
														}
														// Pumping messages keeps the UI responsive and is
														// what lets AbortCreateCert run during the wait.
														Application.DoEvents();
												}
										}
										if (state == OnlineX509CertStates.Available)
										{
												// The scenario is read again so the thumbprint of
												// the newly created certificate is used.
												scenario = GetEncryptedAppScenario(agent);
												newCert = agent.UploadCert(scenario.AccessPlcThumbprint(), scenario.TrustLevel, null);
												additionalInfoText = Resources.Success_CreatingCert;
										}
										else
										{
												additionalInfoText = Resources.Error_CreatingCert;
										}
								}
								catch
								{
										additionalInfoText = Resources.Error_CreatingCert;
								}
								finally
								{
										try
										{
												if (onDev.IsConnected)
												{
														onDev.SharedDisconnect(this);
												}
										}
										catch { }
										// Clearing the flag here keeps an abort from carrying over
										// to the next creation.
										_bAbortCreateCertOperation = false;
								}
						}
						return newCert;
				}

				/// <summary>
				/// Adds the certificate's thumbprint to the application's encrypted-download list
				/// and saves the object. Returns the thumbprint when added or already listed, the
				/// exception message with bError set on failure, and an empty string for a null
				/// certificate.
				/// </summary>
				internal string UpdateAppThumbprintForCert(X509Certificate2 cert, out bool bAlreadyInList, out bool bError)
				{
						bAlreadyInList = false;
						bError = false;
						string errorString = string.Empty;

						if (cert == null)
						{
								return string.Empty;
						}
						IApplicationObject8 app = null;
						try
						{
								// The object is opened for modification; each path after this
								// hands it back through SetObject, passing true only when the list
								// was changed.
								app = APEnvironment.ObjectMgr.GetObjectToModify(_projHandle, _appGuid).Object as IApplicationObject8;
								List<string> lstUsedCerts;

								if (app.EncryptedDownloadX509Thumbprints != null)
								{
										// The current list is extended in place when it is a
										// List<string>, then written back as an array.
										lstUsedCerts = app.EncryptedDownloadX509Thumbprints as List<string>;
								}
								else
								{
										lstUsedCerts = new List<string>();
								}
								if (!lstUsedCerts.Contains(cert.Thumbprint))
								{
										lstUsedCerts.Add(cert.Thumbprint);
										app.SetEncryptedDownloadX509Thumbprints(lstUsedCerts.ToArray());
										APEnvironment.ObjectMgr.SetObject(app.MetaObject, true, null);
										// Switches an open modal editor of this application to its
										// encryption tab after the change.
										RestoreEncTab();
										return cert.Thumbprint;
								}
								else
								{
										bAlreadyInList = true;
										APEnvironment.ObjectMgr.SetObject(app.MetaObject, false, null);
										return cert.Thumbprint;
								}
						}
						catch (Exception e)
						{
								bError = true;
								errorString = e.Message;
						}
						finally
						{
								// app is null when the exception came before it was assigned or
								// the object was not an IApplicationObject8, so there is nothing
								// to hand back.
								if (bError && app != null)
								{
										APEnvironment.ObjectMgr.SetObject(app.MetaObject, false, null);
								}
						}
						if (bError)
						{
								return errorString;
						}
						return String.Empty;
				}

				/// <summary>
				/// Stores the certificate in the current user's "Controller Certificates" store
				/// unless one with the same thumbprint is already there; null input is ignored and
				/// any failure is swallowed.
				/// </summary>
				internal static void AddCertToStore(X509Certificate2 cert, X509UseCase useCase)
				{
						if (cert == null)
								return;

						bool bStoreOpen = false;
						X509Store store = null;
						try
						{
								// Example: an unnamed certificate for ApplicationConnection gets
								// the display name CheckInformation returns for "CmpApp"; other
								// use cases keep an empty name.
								if (string.IsNullOrEmpty(cert.FriendlyName) && useCase == X509UseCase.ApplicationConnection)
								{
										cert.FriendlyName = Helper.CheckInformation(SCENARIO_CMP_BA_ENCRYPTION);
								}
								store = new X509Store(Helper.STORE_CONTROLLER_CERTIFICATES, StoreLocation.CurrentUser);
								store.Open(OpenFlags.ReadWrite);
								bStoreOpen = true;

								X509Certificate2Collection existingCollection = store.Certificates.Find(X509FindType.FindByThumbprint, cert.Thumbprint, false);
								if (existingCollection == null || existingCollection.Count == 0)
								{
										store.Add(cert);
								}
						}
						catch
						{

						}
						finally
						{
								// Close runs only after a successful Open.
								if ((store != null) && bStoreOpen)
								{
										store.Close();
								}
						}
				}


				/// <summary>
				/// Finds the first open modal editor for this application and calls its non-public
				/// SetActiveTab method by reflection with "EncryptionProperties"; any failure,
				/// including a missing method, is ignored.
				/// </summary>
				private void RestoreEncTab()
				{
						try
						{
								IEditor[] allOpenedEditor = APEnvironment.Engine.EditorManager.GetEditors();
								foreach (IEditor editor in allOpenedEditor)
								{
										if ((editor) is IModalEditorView && editor.ObjectGuid == _appGuid)
										{
												editor.GetType().GetMethod("SetActiveTab", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { "EncryptionProperties" });
												break;
										}
								}
						}
						catch
						{
						}
				}

				#endregion

				/// <summary>
				/// Only sets a flag; the running creation loop sees it at its next poll, after
				/// which the flag is cleared.
				/// </summary>
				public void AbortCreateCert()
				{
						_bAbortCreateCertOperation = true;
				}

				/// <summary>
				/// Returns the first scenario whose component is "CmpApp", or null when none
				/// matches or the agent returns no list.
				/// </summary>
				private IOnlineX509Scenario GetEncryptedAppScenario(IOnlineX509CertificateAgent agent)
				{
						IList<IOnlineX509Scenario> listScenarios = agent.ListScenarios();
						if (listScenarios != null)
						{
								foreach (IOnlineX509Scenario scenario in listScenarios)
								{
										if (scenario.Component == SCENARIO_CMP_BA_ENCRYPTION)
										{
												return scenario;
										}
								}
						}
						return null;
				}
		}
}
