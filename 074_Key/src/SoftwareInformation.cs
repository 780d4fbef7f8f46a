/*
 * Keeps the process-wide vendor name, product name and current version in static properties, plus
 * a lazily created singleton that lazily loads the license from HKLM at
 * Software\{CompanyName}\{ProductName}\License. CompanyName and ProductName must be set before the
 * first License read or save, because they form both the registry path and the regproducts.exe
 * arguments. Also formats versions as short and long strings and rejects expired licenses.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using System.Security.Permissions;

namespace Key
{
	public class SoftwareInformation
	{
    static SoftwareInformation _instance;
    /// <summary>
    /// Null until the first read, and again after null is assigned.
    /// </summary>
    LicenseKey _license;

    SoftwareInformation()
    {
    }

		/// <summary>
		/// Nombre de la compañía del software.
		/// </summary>
		public static string CompanyName
		{
			get; set;
		}

		/// <summary>
		/// Nombre del producto
		/// </summary>
		public static string ProductName
		{
			get; set;
		}


		/// <summary>
		/// Versión actual del software.
		/// </summary>
		public static SoftwareVersion CurrentVersion
		{
			get; private set;
		}


    /// <summary>
    /// Obtiene la instancia singleton <see cref="SoftwareInformation"/>
    /// </summary>
    public static SoftwareInformation Instance
    {
      get
      {
        if (_instance == null) {
          _instance = new SoftwareInformation();
        }

        return _instance;
      }
    }


    /// <summary>
    /// La licencia asociada a esta instancia del software.
    /// </summary>
    public LicenseKey License
    {
      get
      {
        if (this._license == null) {
          // FromRegistry returns a default-product key when nothing is installed, so the result is
          // cached even then.
          this._license = LicenseKey.FromRegistry(SoftwareInformation.RegistryKeyName);
        }

        return this._license;
      }

      [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
      set
      {
        if (value != null) {
          // Saves before caching; if the helper fails, the exception propagates and the cached
          // license stays unchanged.
          value.SaveToRegistry();
        }

        this._license = value;
      }
    }


    /// <summary>
    /// Nombre de la clave de registro.
    /// </summary>
    static string RegistryKeyName
		{
			get
			{
				// Example: CompanyName "A" and ProductName "B" give Software\A\B\License.
				return String.Format(CultureInfo.InvariantCulture, "Software\\{0}\\{1}\\License", CompanyName, ProductName);
			}
		}

		/// <summary>
		/// Configura el SoftwareInformation
		/// </summary>
		/// <param name="version">Version del producto</param>
		/// <param name="stage">Etapa de desarrollo del software.</param>
		public static void Setup(Version version, string stage)
		{
			CurrentVersion = new SoftwareVersion(version, stage);
		}


		/// <summary>
		/// Obtiene este numero de versión en formato Veltebex, que consiste en dos partes, 
		/// la mayor y la menor, separadas por un punto.
		/// </summary>
		public static string ToVeltebexVersionString(string version)
		{
			return SoftwareInformation.ToVeltebexVersionString(new System.Version(version));
		}


		/// <summary>
		/// Obtiene este número de versión de un  objeto <see cref="System.Version" />
		/// en formato Veltebex, que consiste en dos partes, la mayor y la menor, separadas por un punto.
		/// </summary>
		public static string ToVeltebexVersionString(Version version)
		{
			// The minor part is padded to two digits, so version 3.5 becomes "3.05".
			return string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}", version.Major, version.Minor);
		}


		/// <summary>
		/// Obtiene la cadena de versión larga <paramref name="version" />.
		/// </summary>
		/// <param name="version">La versión de la que se producirá la cadena de versión larga.</param>
		/// <returns>La cadena de versión larga.</returns>
		public static string ToLongVersionString(string version)
		{
			return SoftwareInformation.ToLongVersionString(new System.Version(version));
		}


		/// <summary>
		/// Obtiene la cadena de versión larga <paramref name="version" />.
		/// </summary>
		/// <param name="version">La versión de la que se producirá la cadena de versión larga.</param>
		/// <returns>La cadena de versión larga.</returns>
		public static string ToLongVersionString(Version version)
		{
			// Remaps first so that both the short string and the Build split use the remapped
			// version.
			version = VersionRemappers.RemapVersion(version);
			string veltebexVersion = ToVeltebexVersionString(version);

			// Build packs stage and hotfix: Build 203 gives stage index 2 and hotfix 3, formatted
			// as "3.05 <stage text> 3".
			int stageIndex = version.Build / 100;
			int hotfix = version.Build % 100;
			string stage = DevelopmentStageToString.ToString(stageIndex);

			// With blank stage text, a Build of 7 gives "3.05 Hotfix 7" and a Build of 0 gives
			// just "3.05".
			if (string.IsNullOrWhiteSpace(stage)) {

				if (hotfix > 0) {
					stage = "Hotfix";

				} else {
					return veltebexVersion;

				}
			}
			
			return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", veltebexVersion, stage, hotfix);
		}

		/// <summary>
		/// Se produce un error si la clave expiró.
		/// </summary>
		/// <param name="license"></param>
		public static void ValidateKey(LicenseKey license)
		{
			if (license.NeverExpires == false) {
				DateTime today = DateTime.Today;
				// Uses >=, so a license is already expired on its expiration day, the same
				// boundary that downgrades the product to Lite.
				if (today >= license.ExpirationDate) {
					throw new VeltebexInvalidLicenseKeyException(Strings.SoftwareInformation_KeyExpired);
				}
			}
		}


    public void ValidateKey()
    {
      // Reads License, which may trigger the first registry load.
      ValidateKey(this.License);
    }
  }
}
