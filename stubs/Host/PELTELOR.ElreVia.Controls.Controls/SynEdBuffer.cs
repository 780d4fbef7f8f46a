// Stands in for the host framework's SynEdBuffer: the text buffer of the source text editor, with its token marker.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public class SynEdBuffer
	{
		private readonly SynEdControl _control;

		internal SynEdBuffer(SynEdControl control)
		{
			_control = control;
		}

		public bool ReadOnly
		{
			get { return _control.ReadOnly; }
			set { _control.ReadOnly = value; }
		}

		public ITokenMarker TokenMarker { get; set; }
	}
}
