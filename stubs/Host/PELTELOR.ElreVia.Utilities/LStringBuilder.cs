// Stands in for the host framework's LStringBuilder, a string builder over System.Text.StringBuilder.
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
	public class LStringBuilder
	{
		private readonly StringBuilder _sb;

		public LStringBuilder()
		{
			_sb = new StringBuilder();
		}

		public LStringBuilder(string value)
		{
			_sb = new StringBuilder(value);
		}

		public LStringBuilder Insert(int index, string value)
		{
			_sb.Insert(index, value);
			return this;
		}

		public override string ToString()
		{
			return _sb.ToString();
		}
	}
}
