namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// Signals that a block ended where the reader still expected content.
	/// </summary>
	public class GsdEndOfBlockException : GsdException
	{
		/// <summary>
		/// Always carries END_OF_BLOCK_SN and the line it is given; the block name is not kept.
		/// </summary>
		public GsdEndOfBlockException(string stBlock, int nLine) : 
			base(GsdErrorID.END_OF_BLOCK_SN, nLine)
		{
		}
	}
}
