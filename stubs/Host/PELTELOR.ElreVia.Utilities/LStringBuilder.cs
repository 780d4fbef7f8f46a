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

		public LStringBuilder(int capacity)
		{
			_sb = new StringBuilder(capacity);
		}

		public int Length
		{
			get { return _sb.Length; }
			set { _sb.Length = value; }
		}

		public LStringBuilder Append(string value)
		{
			_sb.Append(value);
			return this;
		}

		public LStringBuilder Append(char value)
		{
			_sb.Append(value);
			return this;
		}

		public LStringBuilder Append(object value)
		{
			_sb.Append(value);
			return this;
		}

		public LStringBuilder AppendFormat(string format, params object[] args)
		{
			_sb.AppendFormat(format, args);
			return this;
		}

		public LStringBuilder AppendLine()
		{
			_sb.AppendLine();
			return this;
		}

		public LStringBuilder AppendLine(string value)
		{
			_sb.AppendLine(value);
			return this;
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
