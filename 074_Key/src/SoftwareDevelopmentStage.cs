namespace Key
{
	/// <summary>
	/// Etapa de desarrollo del software; el orden numérico sigue el avance hacia la entrega.
	/// El nombre tras el prefijo es el texto de etapa que recibe <see cref="SoftwareInformation.Setup"/>.
	/// </summary>
	public enum SoftwareDevelopmentStage
	{
		S01_alpha = 1,
		S02_beta = 2,
		S04_release_candidate = 4,
		S05_release = 5,
	}
}
