/*
 * Checks a product key against a company name and serial number, and decodes the product, version
 * and expiration date from it; it also saves or clears the license through the external
 * regproducts.exe helper. Setting Company, SerialNumber or SoftwareKey validates at once and
 * throws VeltebexInvalidLicenseKeyException on bad input. The key check reads the serial number,
 * so the serial must be set before the key. IsValid caches the combined result of Validate and
 * SoftwareInformation.ValidateKey until ResetValidLicense clears it. FromRegistry reads the three
 * strings from HKLM and falls back to an empty key that carries the product set by
 * SetDefaultProduct.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Threading;

using Microsoft.Win32;

namespace Key
{
	/// <summary>
	/// Excepción del sistema encargada de verificar si la clave del producto es válida.
	/// </summary>
	[Serializable]
	public class VeltebexInvalidLicenseKeyException : Exception
	{
    #region [ Constructors ]
    /// <summary>
    /// Inicalizar una nueva instancia de <see cref="VeltebexInvalidLicenseKeyException"/>.
    /// </summary>
    public VeltebexInvalidLicenseKeyException()
			: base()
    { }


    /// <summary>
    /// Inicalizar una nueva instancia de <see cref="VeltebexInvalidLicenseKeyException"/>.
    /// </summary>
    /// <param name="message">El mensaje que describe el error.</param>
    public VeltebexInvalidLicenseKeyException(string message)
			: base(message)
    { }


    /// <summary>
    /// Inicalizar una nueva instancia de <see cref="VeltebexInvalidLicenseKeyException"/>.
    /// </summary>
    /// <param name="message">El mensaje que describe el error.</param>
    /// <param name="inner">
    /// Una excepción inner. Se aporta una referencia nula (Visual Basic en System.Nothing )
    /// si no se ha especificado una excepción inner.
    /// </param>
    public VeltebexInvalidLicenseKeyException(string message, Exception inner)
			: base(message, inner)
    { }


    /// <summary>
    /// Inicalizar una nueva instancia de <see cref="VeltebexInvalidLicenseKeyException"/>.
    /// </summary>
    /// <param name="info">
    /// Los datos de serialización del objeto que se están produciendo.
    /// </param>
    /// <param name="context">
    /// El contexto de streaming que contiene información contextual sobre el origen o
    /// el destino.
    /// </param>
    protected VeltebexInvalidLicenseKeyException(SerializationInfo info, StreamingContext context)
			: base(info, context)
    { }
    #endregion [ Constructors ]
  }
	/// <summary>
	/// Equality and hashing use only the company, serial and key strings, so two keys can be equal
	/// even when their decoded product, version or expiration differ.
	/// </summary>
	public class LicenseKey : IEquatable<LicenseKey>
	{
    /// <summary>
    /// Upper bound on how many days after today a decoded expiration may fall; anything further out
    /// is rejected with InvalidDays.
    /// </summary>
    const int MaxExpirateDays = 730;

    #region [ Default members ]
    /// <summary>
    /// Shared by all instances; the parameterless constructor, and so FromRegistry, needs
    /// SetDefaultProduct to be called first.
    /// </summary>
    static ProductInformation defaultProduct;
    #endregion [ Default members ]

    #region [ Members ]
    private string _company;
    /// <summary>
    /// Null means the license never expires; only ValidateSoftwareKey sets it.
    /// </summary>
    private DateTime? _expirationDate;
    /// <summary>
    /// Taken from the default product or decoded from the key, and replaced by
    /// ProductInformation.Lite once the decoded expiration has passed.
    /// </summary>
    private ProductInformation _productCode;
    private string _serialNumber;
    private string _softwareKey;
    private SoftwareVersion _softwareVersion;
    /// <summary>
    /// Cached IsValid result; null means it has not been computed yet.
    /// </summary>
    private bool? _isValid;
    #endregion [ Members ]

    #region [ Constructors ]
    /// <summary>
    /// Inicalizar una instancia de <see cref="LicenseKey"/>
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// No existe un producto <see cref="ProductInformation"/> por defecto configurado.
    /// </exception>
    public LicenseKey()
    {
      if (defaultProduct == null) {
        throw new InvalidOperationException("There is not a default product code configured.");
      }

      this._productCode = defaultProduct;
    }

    /// <summary>
    /// Inicalizar una instancia de <see cref="LicenseKey"/>
    /// </summary>
    /// <param name="company">Empresa que posee el sofware</param>
    /// <param name="serialNumber">Número de serie al que pertenece la clave.</param>
    /// <param name="softwareKey">Clave del software <see cref="LicenseKey.SoftwareKey" />.</param>
    public LicenseKey(string company, string serialNumber, string softwareKey)
    {
      // Assignment order matters: ValidateSoftwareKey reads _serialNumber and throws
      // IncorrectKeySoftware if it is empty, so the serial must be set before the key; any invalid
      // argument makes the constructor throw.
      this.Company = company;
      this.SerialNumber = serialNumber;
      this.SoftwareKey = softwareKey;
    }

    /// <summary>
    /// Inicalizar una instancia de <see cref="LicenseKey"/>
    /// </summary>
    /// <param name="key">La instancia mediante la cual se copiará el estado.</param>
    public LicenseKey(LicenseKey key)
    {
      // Assigns the fields directly and skips validation; product code, version, expiration and
      // the cached validity stay unset until SoftwareKey is assigned again.
      _company = key.Company;
      _serialNumber = key.SerialNumber;
      _softwareKey = key.SoftwareKey;
    }
    #endregion [ Constructors ]

    #region [ Properties ]
    /// <summary>
    /// Nombre de la empresa que posee el software.
    /// </summary>
    public string Company
    {
      get
      {
        return this._company;
      }
      set
      {
				// The value is stored before it is validated, so after a throw the field still
				// holds the rejected value.
				this._company = value;
				this.ValidateCompany();
			}
    }

		/// <summary>
		/// Obtiene la fecha en la que expira la licencia.
		/// </summary>
		/// <seealso cref="LicenseKey.NeverExpires"/>
		public DateTime? ExpirationDate
		{
			get
			{
				return this._expirationDate;
			}
		}

		/// <summary>
		/// Valor que indica si la licencia expira o no.
		/// </summary>
		public bool NeverExpires
		{
			get
			{
				// Also true before any key has been decoded, for example on a parameterless or
				// copied instance.
				return this._expirationDate.HasValue == false;
			}
		}

		/// <summary>
		/// Clave que identifica el producto.
		/// </summary>
		public ProductInformation ProductCode
		{
			get
			{
				return this._productCode;
			}
		}

		/// <summary>
		/// Número de serie
		/// </summary>
		public string SerialNumber
		{
			get
			{
				return this._serialNumber;
			}
      set
      {
				this._serialNumber = value;
				this.ValidateSerialNumber();
			}
		}

		/// <summary>
		/// Clave de activación del producto.
		/// </summary>
		public string SoftwareKey
		{
			get
			{
				return this._softwareKey;
			}
      set
      {
				// When validation succeeds, the stored key is rewritten without dashes or spaces,
				// so the getter then returns 20 contiguous hex digits.
				this._softwareKey = value;
				this.ValidateSoftwareKey();
			}
		}

		/// <summary>
		/// Número de versión con el que fue generada la licencia
		/// </summary>
		public SoftwareVersion SoftwareVersion
		{
			get
			{
				return this._softwareVersion;
			}
		}

    /// <summary>
    /// Obtiene o inicializa un valor que indica si la licencia ha sido validada y que es válida.
    /// </summary>
		/// <remarks>
		/// El estado de <see cref="IsValid"/> puede cambiar debido el paso del tiempo o debido a un cambio en los
		/// miembros de la licenica.
		/// En estos casos, es necesario llamar manualmente <see cref="ResetValidLicense"/>.
    /// </remarks>
    public bool IsValid
    {
      get
      {
        // Computed only once; later changes to members or the passing of time have no effect until
        // ResetValidLicense clears the cache.
        if (this._isValid.HasValue == false) {
          try {
            // Validate decodes the key again, which can update the product code, version and
            // expiration date as a side effect.
            this.Validate();
            SoftwareInformation.ValidateKey(this);
            this._isValid = true;
          } catch (VeltebexInvalidLicenseKeyException) {
            this._isValid = false;
          }
        }

        return this._isValid.Value;
      }
    }
    #endregion [ Properties ]

    #region [ Methods ]
    /// <summary>
    /// Establece el producto por defecto.
    /// </summary>
    /// <param name="defaultProductInformation">El producto por defecto.</param>
    public static void SetDefaultProduct(ProductInformation defaultProductInformation)
    {
      defaultProduct = defaultProductInformation;
    }


    /// <summary>
    /// Crear un objeto instanciado acorde con las claves instaladas en el sistema.
    /// </summary>
    /// <param name="regKeyPath">Path del subkey de registro raíz</param>
    /// <returns>La licencia que se encuentra instalada en el sistema.</returns>
    public static LicenseKey FromRegistry(string regKeyPath)
    {
      // This fallback is returned when the subkey is missing; it throws InvalidOperationException
      // when no default product is set.
      LicenseKey key = new LicenseKey();
      try {
        using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(regKeyPath)) {
          if (reg != null) {
            // A missing or non-string value becomes null, which the constructor rejects, so that
            // case also yields a default-product key.
            string company = reg.GetValue("CompanyName") as string;
            string serial = reg.GetValue("SerialNumber") as string;
            string softKey = reg.GetValue("SoftwareKey") as string;
            try {
              key = new LicenseKey(company, serial, softKey);

            } catch (VeltebexInvalidLicenseKeyException) {
              // No nada porque la clave del producto inválida.
              key = new LicenseKey();
            }
          }
        }
      } catch (VeltebexInvalidLicenseKeyException) {
        // No hacemos nada porque solo nos interesa
        // cargar la clave del producto si todo es correcto.
      }

      return key;
    }


    #region [ Igualdad ]
    /// <summary>
    /// Valor que indica si el objeto es igual a <paramref name="other"/>.
    /// </summary>
    /// <param name="other">El objeto con el que se comparará.</param>
    /// <returns>true si el objeto es igual a <paramref name="other"/>; de lo contrario, false.</returns>
    public bool Equals(LicenseKey other)
    {
      if (other == null) {
        return false;
      }

      if (ReferenceEquals(this, other)) {
        return true;
      }

      // The runtime types must match exactly, so an instance of a derived type never equals a base
      // instance.
      if (GetType() != other.GetType()) {
        return false;
      }

      // Ordinal and case-sensitive, so keys that differ only in letter case or in separators
      // compare unequal.
      return
        string.Equals(this.Company, other.Company, StringComparison.Ordinal) &&
        string.Equals(this.SerialNumber, other.SerialNumber, StringComparison.Ordinal) &&
        string.Equals(this.SoftwareKey, other.SoftwareKey, StringComparison.Ordinal);
    }


    /// <summary>
    /// Valor que indica si la instancia es igual a <paramref name="obj"/>.
    /// </summary>
    /// <param name="obj">El objeto con el que se comparará.</param>
    /// <returns>true si el objeto es iguak a este; de lo contrario, false.</returns>
    public override bool Equals(object obj)
    {
      return this.Equals(obj as LicenseKey);
    }


    /// <summary>
    /// Código hash para esta instancia.
    /// </summary>
    /// <returns>
    /// Un código hash de 32 bits con signo que codifica la información del lado de acceso del objeto.
    /// </returns>
    public override int GetHashCode()
    {
      // Combines the same three fields as Equals, with null treated as an empty string, so equal
      // keys always produce equal hashes.
      return unchecked(((17 * 23) ^ (this.Company ?? string.Empty).GetHashCode()) * 23 ^ (this.SerialNumber ?? string.Empty).GetHashCode())
        * 23 ^ (this.SoftwareKey ?? string.Empty).GetHashCode();
    }
    #endregion [ Igualdad ]

    #region [ Validation ]
    /// <summary>
    /// Valida cada uno de los miembros de la licencia..
    /// </summary>
    public void Validate()
    {
      // Checks run as company, then serial, then key, and the first failure throws.
      this.ValidateCompany();
      this.ValidateSerialNumber();
      this.ValidateSoftwareKey();
    }
		#endregion [ Validación ]

		#region [ IsValid ]
		/// <summary>
		/// Descarta el resultado de validación almacenado para que <see cref="IsValid"/> vuelva a
		/// validar la licencia.
		/// </summary>
		public void ResetValidLicense()
    {
      // The next read of IsValid runs the full validation again.
      this._isValid = null;
    }
		#endregion [ IsValid ]

		#region [ Save & clear ]
		/// <summary>
		/// Guarda la licencia actual utilizando el programa regproducts.exe
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public void SaveToRegistry()
    {
      // Throws InvalidOperationException if the helper times out or exits with a nonzero code.
      RunRegProducts("/save");
    }


		/// <summary>
		/// Limpia la registro de la licencia actual utilizando regproducts.exe
		/// </summary> 
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    public void ClearFromRegistry()
    {
      // The helper runs first, so if it fails the cached license is not cleared.
      this.RunRegProducts("/clear");
      // The setter skips saving for null, so this only drops the cache; the next License read
      // reloads from the registry.
      SoftwareInformation.Instance.License = null;
    }


		/// <summary>
		/// Ejecuta el comando regproducts.exe.
		/// </summary>
		/// <param name="commandName">El comando a ejecutar (/save, /clear, /load).</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
    internal void RunRegProducts(string commandName)
    {
      // Each name=value pair becomes one quoted argument; for example company=A B is passed as
      // "company=A B".
      string[] commandData =
        {
          "command=" + commandName,
          "vendor=" + SoftwareInformation.CompanyName,
          "product=" + SoftwareInformation.ProductName,
          "company=" + this.Company,
          "serial=" + this.SerialNumber,
          "key=" + this.SoftwareKey
        };

      commandData = commandData.Select(arg => QuoteArgument(arg)).ToArray();
      string args = string.Join(" ", commandData);
      // The helper must sit in the application base directory.
      Process proc = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "regproducts.exe"), args);
      // Polls for at most three one-second sleeps: time goes 0, 1, 2, and at 3 the test 3 < 3
      // fails, so the helper gets about three seconds to finish.
      int time = 0;
      while (!proc.HasExited && time++ < 3) {
        Thread.Sleep(1000);
      }

      // A helper still running after the wait is killed and treated as a failure.
      if (!proc.HasExited) {
        proc.Kill();
        throw new InvalidOperationException();
      }

      // Any nonzero exit code is a failure; neither exception carries a message.
      if (proc.ExitCode != 0) {
        throw new InvalidOperationException();
      }
    }


    /// <summary>
    /// Entrecomilla un argumento de línea de comandos escapando sus comillas.
    /// </summary>
    /// <param name="arg">El argumento.</param>
    /// <returns>El argumento entrecomillado.</returns>
    static string QuoteArgument(string arg)
    {
      // Backslashes right before a quote are doubled and the quote is escaped; for example a\"b
      // becomes a\\\"b.
      string escaped = Regex.Replace(arg, @"(\\*)""", @"$1$1\""");
      // Trailing backslashes are doubled so they cannot escape the closing quote; for example
      // c:\d\ ends up as "c:\d\\".
      escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
      return "\"" + escaped + "\"";
    }
    #endregion [ Save & clear ]

    /// <summary>
    /// Obtiene el CRC de un Texto.
    /// </summary>
    /// <param name="text">Cadena de Texto</param>
    /// <param name="size">Longitud del texto</param>
    /// <param name="polinomio">Polinomio regado.</param>
    /// <returns>El CRC</returns>
    static ushort GetCRC(string text, ushort size, int polinomio)
    {
      // Reflected bitwise CRC starting at 0 with no final XOR. Each character's UTF-16 code is
      // XORed into crc, followed by eight shift steps. size must not exceed text.Length, and an
      // empty range gives 0.
      ushort index, inside;
      ushort crc = 0;

      for (index = 0; index < size; index++) {
        crc ^= text[index];
        for (inside = 0; inside < 8; inside++) {
          if (Convert.ToBoolean(crc & 0x0001) == true) {
            // When the low bit is set, the value is shifted right and XORed with the polynomial;
            // the cast is needed because the XOR with an int yields an int.
            crc = (ushort)((crc >> 1) ^ polinomio);

          } else {
            crc >>= 1;

          }
        }
      }

      return crc;
    }


    /// <summary>
    /// After separators are removed, the 20 hex digits split into five 4-digit fields: 0-3 product,
    /// 4-7 version, 8-11 serial check and 12-15 factor, then 16-19 expiration. The first three are
    /// XORed with the factor, and the expiration is XORed with a second CRC.
    /// </summary>
    private void ValidateSoftwareKey()
    {
      if (string.IsNullOrEmpty(this._softwareKey)) {
        throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InformationNotFound);
      }

      // Accepts five groups of four hex digits joined all by dashes or all by spaces, or 20
      // contiguous hex digits; mixed separators fail.
      if (Regex.IsMatch(this._softwareKey, "(^([0-9A-Fa-f]{4}[-]{1}[0-9A-Fa-f]{4}[-]{1}[0-9A-Fa-f]{4}[-]{1}[0-9A-Fa-f]{4}[-]{1}[0-9A-Fa-f]{4})$)|(^([0-9A-Fa-f]{4}[ ]{1}[0-9A-Fa-f]{4}[ ]{1}[0-9A-Fa-f]{4}[ ]{1}[0-9A-Fa-f]{4}[ ]{1}[0-9A-Fa-f]{4})$)|(^([0-9A-Fa-f]{20})$)") == false) {
        throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidFormatKey);
      }

      // The serial is needed for the CRC comparison below.
      if (String.IsNullOrEmpty(this._serialNumber)) {
        throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_IncorrectKeySoftware);
      }

      // Normalizes the stored key, so the Substring offsets below index into the 20-digit form.
      this._softwareKey = this._softwareKey.Replace("-", string.Empty).Replace(" ", string.Empty);
      // Example: field "1A2B" with factor 0x0003 gives 0x1A2B ^ 0x0003 = 0x1A28, which must equal
      // the CRC of the serial number.
      ushort crcSerieOriginal = Convert.ToUInt16(this._softwareKey.Substring(8, 4), 16);
      ushort crcSerieCalculado = GetCRC(this._serialNumber, (ushort)this._serialNumber.Length, 0xa081);
      ushort factorKey = this.GetFactorKey();
      crcSerieOriginal ^= factorKey;
      if (crcSerieCalculado != crcSerieOriginal) {
        throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidSerialNumber);
      }

      ushort productoOriginal = Convert.ToUInt16(this._softwareKey.Substring(0, 4), 16);
      productoOriginal ^= factorKey;
      this._productCode = ProductInformation.FindById(productoOriginal);

      ushort versionOriginal = Convert.ToUInt16(this._softwareKey.Substring(4, 4), 16);
      versionOriginal ^= factorKey;
      this._softwareVersion = SoftwareVersion.FindById(versionOriginal);
      if (this._softwareVersion != null) {
        // The invariant-culture concatenation of serial, product code and version text gives the
        // CRC that masks the expiration field.
        string concatenacion = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", this._serialNumber, this._productCode.Code, this._softwareVersion.Text);
        ushort crcConcatenacionCalculado = GetCRC(concatenacion, (ushort)concatenacion.Length, 0xa6df);
        ushort fechaExpiracionOriginal = Convert.ToUInt16(this._softwareKey.Substring(16, 4), 16);
        fechaExpiracionOriginal ^= crcConcatenacionCalculado;
        DateTime baseTime = new DateTime(1970, 01, 01, 0, 0, 0);
        TimeSpan diff = DateTime.Now - baseTime;
        // day is the decoded day number minus today's count of days since 1970-01-01 (local time).
        // Example: if today is day 20000, a decoded 20800 gives 800, which is above 730 and
        // rejected. A decoded 20500 gives 500 and is accepted as 1970-01-01 plus 20500 days. Past
        // dates give a negative day and pass here.
        int day = fechaExpiracionOriginal - diff.Days;
        // Zero means no expiration and is tested before the range check.
        if (fechaExpiracionOriginal == 0) {
          this._expirationDate = null;

        } else if (day <= LicenseKey.MaxExpirateDays) {
          this._expirationDate = new DateTime(1970, 01, 01, 0, 0, 0).AddDays(fechaExpiracionOriginal);

        } else {
          throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidDays);

        }

        // An expired but well-formed key does not throw here; the product becomes Lite, and
        // SoftwareInformation.ValidateKey rejects the expiry when IsValid is read.
        if (this._expirationDate.HasValue && this._expirationDate.Value <= DateTime.Today) {
          this._productCode = ProductInformation.Lite;
        }

      } else {
        // Reached when SoftwareVersion.FindById finds no version for the decoded id.
        throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidVersion);

      }
    }


		private void ValidateCompany()
    {
      if (string.IsNullOrEmpty(this._company)) {
        throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InformationNotFound);
      }
    }


		private void ValidateSerialNumber()
    {
      if (string.IsNullOrEmpty(this._serialNumber)) {
        throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InformationNotFound);
      }

      // ASCII letters and digits only, with at least one character; dashes and spaces fail.
      if (Regex.IsMatch(this._serialNumber, "^[0-9A-Za-z]+$") == false) {
        throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidSerialNumber);

      }

    }


    /// <summary>
    /// Hex digits 12-15; only meaningful after the key has been reduced to its 20-digit form.
    /// </summary>
    private ushort GetFactorKey()
    {
      return Convert.ToUInt16(this._softwareKey.Substring(12, 4), 16);
    }
    #endregion [ Methods ]
  }
}
