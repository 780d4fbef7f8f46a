// Stands in for the host framework's Range32CellTreeTableViewCellData.

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class Range32CellTreeTableViewCellData : GenericCellTreeTableViewCellData
	{
		public delegate long Range32ValueConverter(string stValue);

		public Range32CellTreeTableViewCellData(string stValue, long lMin, long lMax, bool bSigned, Range32ValueConverter converter) : base(GenericCellDataType.Range32)
		{
			Value = stValue;
			Min = lMin;
			Max = lMax;
			Signed = bSigned;
			Converter = converter;
		}

		public string Value { get; }

		public long Min { get; }

		public long Max { get; }

		public bool Signed { get; }

		public Range32ValueConverter Converter { get; }

		public override string ToString()
		{
			return Value;
		}
	}
}
