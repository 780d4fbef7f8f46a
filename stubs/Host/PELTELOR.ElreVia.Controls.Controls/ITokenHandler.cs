// Stands in for the host framework's ITokenHandler: takes the tokens a token marker finds in a line.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ITokenHandler
	{
		void HandleToken(byte nType, int nOffset, int nLength, Graphics graphics, object tag);
	}
}
