// Stands in for the host framework's SynEdProperties: the display settings of the source text editor; it holds what is set on it.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public class SynEdProperties
	{
		private readonly SyntaxStyle[] _syntaxStyles = new SyntaxStyle[256];

		/// <summary>
		/// The style of each token type, by the type's number.
		/// </summary>
		public SyntaxStyle[] SyntaxStyles
		{
			get { return _syntaxStyles; }
		}

		public string Font { get; set; }

		public Folding Folding { get; set; }
	}
}
