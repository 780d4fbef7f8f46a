namespace Key
{
	/// <summary>
	/// Texto del modo de operación de un producto.
	/// </summary>
	public static class OperationModesToString
	{
    /// <summary>
    /// Obtiene el texto del modo <paramref name="operationMode"/>; el propio modo cuando no tiene texto.
    /// </summary>
    public static string ToString(string operationMode)
    {
      return Strings.ResourceManager.GetString("OperationMode_" + operationMode, Strings.Culture) ?? operationMode;
    }
  }
}
