namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// The columns of the user parameter view, in the order UserParameterTreeModel adds them.
	/// </summary>
	internal enum Columns
	{
		Name,
		Value,
		IECMinMax,
	}
}
