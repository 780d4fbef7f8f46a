using System;
using System.Linq;

namespace Key
{
	/// <summary>
	/// Una versión del software con su etapa de desarrollo.
	/// </summary>
	public class SoftwareVersion
	{
    /// <summary>
    /// Inicalizar una instancia de <see cref="SoftwareVersion"/>
    /// </summary>
    /// <param name="version">Número de versión.</param>
    /// <param name="stage">Etapa de desarrollo, por ejemplo "beta" o "release_candidate".</param>
    public SoftwareVersion(Version version, string stage)
    {
      this.Version = version ?? throw new ArgumentNullException(nameof(version));
      this.Stage = Enum.GetValues(typeof(SoftwareDevelopmentStage))
        .Cast<SoftwareDevelopmentStage>()
        .FirstOrDefault(s => s.ToString().EndsWith("_" + stage, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Número de versión.
    /// </summary>
    public Version Version { get; }

    /// <summary>
    /// Etapa de desarrollo.
    /// </summary>
    public SoftwareDevelopmentStage Stage { get; }

    /// <summary>
    /// Identificador de la versión en la licencia: mayor * 100 + menor.
    /// </summary>
    public ushort Id
    {
      get
      {
        return (ushort)(this.Version.Major * 100 + this.Version.Minor);
      }
    }

    /// <summary>
    /// La versión en formato Veltebex, por ejemplo "4.00".
    /// </summary>
    public string Text
    {
      get
      {
        return SoftwareInformation.ToVeltebexVersionString(this.Version);
      }
    }

    /// <summary>
    /// Obtiene la versión actual si su identificador es <paramref name="id"/>; de lo contrario, null.
    /// </summary>
    public static SoftwareVersion FindById(ushort id)
    {
      SoftwareVersion current = SoftwareInformation.CurrentVersion;
      return current != null && current.Id == id ? current : null;
    }

    /// <summary>
    /// La cadena de versión larga.
    /// </summary>
    public override string ToString()
    {
      return SoftwareInformation.ToLongVersionString(this.Version);
    }
  }
}
