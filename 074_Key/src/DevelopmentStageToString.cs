using System;

namespace Key
{
	/// <summary>
	/// Texto de la etapa de desarrollo que se muestra en la cadena de versión larga.
	/// </summary>
	public static class DevelopmentStageToString
	{
    /// <summary>
    /// Obtiene el texto de la etapa <paramref name="stageIndex"/>; vacío para una entrega o una etapa desconocida.
    /// </summary>
    public static string ToString(int stageIndex)
    {
      if (!Enum.IsDefined(typeof(SoftwareDevelopmentStage), stageIndex)) {
        return string.Empty;
      }

      return ToString((SoftwareDevelopmentStage)stageIndex);
    }

    /// <summary>
    /// Obtiene el texto de la etapa <paramref name="stage"/>; vacío para una entrega.
    /// </summary>
    public static string ToString(SoftwareDevelopmentStage stage)
    {
      return Strings.ResourceManager.GetString("DevelopmentStage_" + stage, Strings.Culture) ?? string.Empty;
    }
  }
}
