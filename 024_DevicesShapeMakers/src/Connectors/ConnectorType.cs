/*
 * Lists the three directions a connector can face, stored as single-byte values.
 */
using System.Diagnostics.CodeAnalysis;


namespace DevicesShapeMakers.Connectors
{
	[SuppressMessage("Microsoft.Design", "CA1028:EnumStorageShouldBeInt32", Justification = "TODO: Fix and remove this when possible.")]
	public enum ConnectorType : byte
	{
		In		= 0,
		Out		= 1,
		InOut	= 2
	}
}
