namespace Hadron
{
	/// <summary>
	/// Classe com campos comuns ao DoublePoint
	/// </summary>
	public static class DoublePointCommon
	{
		/// <summary>
		/// Identifcador do doublepoint
		/// </summary>
		public const long DoublePointParameterId = 1627394047;

		/// <summary>
		/// Subelemento com o valor do doublepoint
		/// </summary>
		public const string DoublePointSubelementName = "Value";
	}
}
