using System;
using System.Collections.Generic;

namespace Key
{
	/// <summary>
	/// Correcciones de números de versión aplicadas antes de mostrarlos.
	/// </summary>
	public static class VersionRemappers
	{
    static readonly List<Func<Version, Version>> _remappers = new List<Func<Version, Version>>();

    /// <summary>
    /// Agrega una corrección; devuelve null cuando no se aplica a la versión dada.
    /// </summary>
    public static void AddVersionRempapper(Func<Version, Version> remapper)
    {
      if (remapper == null) {
        throw new ArgumentNullException(nameof(remapper));
      }

      _remappers.Add(remapper);
    }

    /// <summary>
    /// Aplica la primera corrección que devuelve una versión; sin ninguna, devuelve la versión dada.
    /// </summary>
    public static Version RemapVersion(Version version)
    {
      foreach (Func<Version, Version> remapper in _remappers) {
        Version remapped = remapper(version);
        if (remapped != null) {
          return remapped;
        }
      }

      return version;
    }
  }
}
