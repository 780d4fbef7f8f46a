/*
 * Provides the message category and message type for Security Agent output, per-user certificate
 * options with built-in defaults, and shared helpers. The helpers hold store and file constants,
 * toolbar bitmaps, a lazily created X.509 UI service, component display names and file dialog
 * filters. PKCS#12 container import and export are reached by reflection on the online device.
 * When the device object lacks those methods, the filter choice falls back to plain certificate
 * files and the import and export calls do nothing.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using System.Drawing;
using System.Runtime.CompilerServices;


namespace PELTELOR.ElreVia.SecurityAgent
{
		/// <summary>
		/// Category shown for Security Agent messages; it has no icon.
		/// </summary>
		[TypeGuid("{01767503-D2AA-45BA-A70B-69BA1A3EDBA2}")]
		public class SecurityAgentMessageCategory : IMessageCategory
		{
				#region IMessageCategory Members

				public string Text
				{
						get
						{
								return "Security Agent";
						}
				}

				public System.Drawing.Icon Icon
				{
						get
						{
								return null;
						}
				}

				#endregion
		}

		/// <summary>
		/// Message not tied to a project, object or text position: project handle -1, empty object
		/// GUID, position -1, offset and length 0.
		/// </summary>
		public class SecurityAgentMessage : IMessage
		{
				/// <summary>
				/// Only code in this assembly can build these messages; text and severity are fixed
				/// at construction.
				/// </summary>
				internal SecurityAgentMessage(string stText, Severity severity)
				{
						ProjectHandle = -1;
						ObjectGuid = Guid.Empty;
						Text = stText;
						Severity = severity;
				}

				#region IMessage

				public int ProjectHandle
				{
						get;
				}

				public Guid ObjectGuid
				{
						get;
				}

				public string Text
				{
						get;
				}

				public Severity Severity
				{
						get;
				}

				public long Position
				{
						get { return -1; }
				}

				public short PositionOffset
				{
						get { return 0; }
				}

				public short Length
				{
						get { return 0; }
				}

				#endregion

		}

		/// <summary>
		/// Per-user options kept under one subkey of the user option root. Each getter returns the
		/// stored value only when it exists with the expected type, otherwise a default, so a value
		/// of the wrong type reads as the default.
		/// </summary>
		static class Options
		{
				private static readonly string SUB_KEY = "{7C6058B9-091D-4C1C-A699-132D288AA777}";
				private static readonly string CERT_VALIDITY_DAYS = "CertificateValidityDays";
				private static readonly string CERT_KEY_LENGTH = "CertificateKeyLength";
				private static readonly string CERT_SELECTABLE_KEY_LENGTH_VALUES = "SelectableKeyLengthValues";
				private static readonly string CERT_PATH = "CertificatePath";
				private static readonly string OPT_MIN_MINUTES_SINCE_LAST_CHECK = "MinMinutesSinceLastCheck";
				private static readonly string CSR_ENCODING = "CSREncoding";




				/// <summary>
				/// Default is 3072 bits, one of the default selectable lengths.
				/// </summary>
				public static uint KeyLength
				{
						get
						{
								if (OptionKeyUser.HasValue(CERT_KEY_LENGTH, typeof(uint)))
								{
										return (uint)OptionKeyUser[CERT_KEY_LENGTH];
								}
								else
								{
										return 3072;
								}
						}

						set
						{
								OptionKeyUser[CERT_KEY_LENGTH] = value;
						}
				}

				/// <summary>
				/// Default is 365 days.
				/// </summary>
				public static uint ValidityDays
				{
						get
						{
								if (OptionKeyUser.HasValue(CERT_VALIDITY_DAYS, typeof(uint)))
								{
										return (uint)OptionKeyUser[CERT_VALIDITY_DAYS];
								}
								else
								{
										return 365;
								}
						}

						set
						{
								OptionKeyUser[CERT_VALIDITY_DAYS] = value;
						}
				}

				/// <summary>
				/// Empty when no path is stored.
				/// </summary>
				public static string CertPath
				{
						get
						{
								if (OptionKeyUser.HasValue(CERT_PATH, typeof(string)))
								{
										return (string)OptionKeyUser[CERT_PATH];
								}
								else
								{
										return String.Empty;
								}
						}
						set
						{
								OptionKeyUser[CERT_PATH] = value;
						}
				}

				/// <summary>
				/// Default is 60 minutes.
				/// </summary>
				public static uint MinMinutesSinceLastCheck
				{
						get
						{
								if (OptionKeyUser.HasValue(OPT_MIN_MINUTES_SINCE_LAST_CHECK, typeof(uint)))
								{
										return (uint)OptionKeyUser[OPT_MIN_MINUTES_SINCE_LAST_CHECK];
								}
								else
								{
										return 60;
								}
						}
						set
						{
								OptionKeyUser[OPT_MIN_MINUTES_SINCE_LAST_CHECK] = value;
						}
				}
				/// <summary>
				/// Defaults to Helper.ENCODING_ASN1; Helper also defines ENCODING_BASE64.
				/// </summary>
				public static string CsrEncoding
				{
						get
						{
								if (OptionKeyUser.HasValue(CSR_ENCODING, typeof(string)))
								{
										return (string)OptionKeyUser[CSR_ENCODING];
								}
								else
								{
										return Helper.ENCODING_ASN1;
								}
						}
						set
						{
								OptionKeyUser[CSR_ENCODING] = value;
						}
				}



				/// <summary>
				/// The default array is created anew on each read, so changing it does not alter
				/// later defaults; a stored array is returned as read from the option key.
				/// </summary>
				public static uint[] SelectableKeyLengthValues
				{
						get
						{
								if (OptionKeyUser.HasValue(CERT_SELECTABLE_KEY_LENGTH_VALUES, typeof(uint[])))
								{
										return (uint[])OptionKeyUser[CERT_SELECTABLE_KEY_LENGTH_VALUES];
								}
								else
								{
										return new uint[] { 2048, 3072, 4096 };
								}
						}
						set
						{
								OptionKeyUser[CERT_SELECTABLE_KEY_LENGTH_VALUES] = value;
						}
				}

				/// <summary>
				/// Resolved again on every access rather than cached.
				/// </summary>
				private static Core.Options.IOptionKey OptionKeyUser
				{
						get
						{
								return APEnvironment.OptionStorage.GetRootKey(Core.Options.OptionRoot.User).CreateSubKey(SUB_KEY);
						}
				}
		}

		

		static class Helper
		{
				/// <summary>
				/// Single instance shared by all messages of this component.
				/// </summary>
				internal static readonly IMessageCategory MESSAGE_CATEGORY = new SecurityAgentMessageCategory();

				/// <summary>
				/// Name of the current-user certificate store that AddCertToStore writes to.
				/// </summary>
				internal const string STORE_CONTROLLER_CERTIFICATES = "Controller Certificates";

				/// <summary>
				/// define the file extension for a certificate 
				/// </summary>
				internal const string CERT_FILE_EXTENSION = ".cer";
				internal const string CRT_FILE_EXTENSION = ".crt";
				internal const string DER_FILE_EXTENSION = ".der";
				internal const string P12_FILE_EXTENSION = ".p12";
				internal const string PFX_FILE_EXTENSION = ".pfx";
				/// <summary>
				/// Filters use the "description|pattern" pairs of Windows Forms file dialogs; the
				/// p12 variant adds a container entry.
				/// </summary>
				internal const string CERT_FILE_FILTER = "Certificate Files|*.cer;*.crt;*.der|All files|*.*";
				internal const string CERT_FILE_FILTER_WITH_P12 = "Certificate Files|*.cer;*.crt;*.der|Container Files with certificate and key|*.p12;*.pfx|All files|*.*";
				internal const string CSR_CREATE_SHELL_COMMAND = "cert-createcsr";
				internal const string CSR_APPLIST_SHELL_COMMAND = "cert-getapplist";
				internal const string CSR_RTS_EXPORT_DIRECTORY = "cert/export/";

				internal const string ENCODING_ASN1 = "ASN.1";
				internal const string ENCODING_BASE64 = "Base64";

				/// <summary>
				/// Icons are converted to bitmaps once, when the class is first used.
				/// </summary>
				internal static Bitmap BITMAP_REFRESH = Resources.IconRefresh.ToBitmap();
				internal static Bitmap BITMAP_REFRESH_90_DEGREE = Resources.IconRefresh90degree.ToBitmap();
				internal static Bitmap BITMAP_CREATE_CERT = Resources.IconCertCreate.ToBitmap();
				internal static Bitmap BITMAP_DOWNLOAD = Resources.IconDeviceDownload.ToBitmap();
				internal static Bitmap BITMAP_UPLOAD = Resources.IconDeviceUpload.ToBitmap();
				internal static Bitmap BITMAP_ERROR = Resources.IconError.ToBitmap();
				internal static Bitmap BITMAP_CERT_NA = Resources.IconCertNotAvailable.ToBitmap();
				internal static Bitmap BITMAP_PROPS = Resources.IconPropertiesSmall.ToBitmap();
				internal static Bitmap BITMAP_RECREATE = Resources.IconCertReCreate.ToBitmap();
				internal static Bitmap BITMAP_CREATE_CSR = Resources.IconCsrCreate.ToBitmap();
				internal static Bitmap BITMAP_CSR_UPLOAD = Resources.IconCsrUpload.ToBitmap();


				private static IX509UIService2 _uiService = null;
				/// <summary>
				/// Created on first access and reused afterward.
				/// </summary>
				internal static IX509UIService2 UIService
				{
						get
						{
								if (_uiService == null)
								{
										_uiService = APEnvironment.CreateX509UIService();
								}
								return _uiService;
						}
				}

				/// <summary>
				/// Maps a scenario component id to its localized display name; unknown ids come
				/// back unchanged. For example, "CmpApp" gives
				/// Resources.CmpName_EncryptedApplication and "Other" gives "Other".
				/// </summary>
				internal static string CheckInformation(string stInfo)
				{
						switch (stInfo)
						{
								case "CmpSecureChannel":
										return Resources.CmpName_EncryptedComm;
								case "CmpOPCUAServer":
										return Resources.CmpName_OPCUA;
								case "CmpApp":
										return Resources.CmpName_EncryptedApplication;
								case "CmpWebServer":
										return Resources.CmpName_WebServer;
								default:
										return stInfo;
						}
				}

				/// <summary>
				/// Uses the PKCS#12 filter only for the AnchorPlcCert trust level when the device
				/// exposes the matching import or export method; featureAvailable reports which
				/// filter was returned. Example: export, AnchorPlcCert and a device without
				/// ExportPkcs12Container give CERT_FILE_FILTER and false.
				/// </summary>
				internal static string FeatureBasedFilter(IOnlineDevice3 online, bool import , OnlineX509TrustLevel trustlevel, out bool featureAvailable)
				{
						if (import)
						{
								if (trustlevel == OnlineX509TrustLevel.AnchorPlcCert && IsImportP12FeatureAvailable(online))
								{
										featureAvailable = true;
										return CERT_FILE_FILTER_WITH_P12;
								}
								else
								{
										featureAvailable = false;
										return CERT_FILE_FILTER;
								}
						}
						else
						{
								if (trustlevel == OnlineX509TrustLevel.AnchorPlcCert && IsExportP12FeatureAvailable(online))
								{
										featureAvailable = true;
										return CERT_FILE_FILTER_WITH_P12;
								}
								else {
										featureAvailable = false;
										return CERT_FILE_FILTER;
								}
						
						}

				}

				/// <summary>
				/// The check is case-insensitive, so "plc.PFX" counts as a container.
				/// </summary>
				internal static bool IsContainerFormat(string filename)
				{
						if (filename.EndsWith(P12_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase) || filename.EndsWith(PFX_FILE_EXTENSION, StringComparison.OrdinalIgnoreCase))
						{
								return true;
						}
						return false;
				}

				/// <summary>
				/// Reflection matches the exact parameter list (string, string, byte[], object); a
				/// null device gives false.
				/// </summary>
				internal static bool IsExportP12FeatureAvailable(IOnlineDevice3 online)
				{
						return online?.GetType().GetMethod("ExportPkcs12Container", new Type[] { typeof(string), typeof(string), typeof(byte[]), typeof(object) }) != null;
				}

				/// <summary>
				/// Does nothing when the device is null or lacks the method; otherwise invokes it
				/// with a null last argument, and exceptions thrown inside arrive wrapped in
				/// TargetInvocationException.
				/// </summary>
				internal static void ExecuteExportP12(IOnlineDevice3 online, string destination, string passwort, byte[] thumprint) 
				{
						var method = online?.GetType().GetMethod("ExportPkcs12Container", new Type[] { typeof(string), typeof(string), typeof(byte[]), typeof(object) });
						if (method == null)
						{
								return;
						}
						method.Invoke(online, new object[] { destination, passwort, thumprint, null });
				}

				internal static bool IsImportP12FeatureAvailable(IOnlineDevice3 online)
				{
						return online?.GetType().GetMethod("ImportPkcs12Container", new Type[] { typeof(string), typeof(string),typeof(bool), typeof(object) }) != null;
				}

				/// <summary>
				/// The invoked method takes the password second and exportable third, followed by
				/// null, unlike the order of this method's own parameters.
				/// </summary>
				internal static void ExecuteImportP12(IOnlineDevice3 online, string fileToImport, bool exportable, string passwort)
				{
						var method = online?.GetType().GetMethod("ImportPkcs12Container", new Type[] { typeof(string), typeof(string), typeof(bool), typeof(object) });
						if (method == null)
						{
								return;
						}
						method.Invoke(online, new object[] { fileToImport, passwort, exportable, null});
				}
		}
}
