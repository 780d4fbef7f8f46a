/*
 * DataColumn that carries extra grid metadata: the value type, header text, an optional parameter
 * id, a position id and an element limit.
 */
using System;
using System.Data;

namespace CodeBaseUI.Grid
{
	internal class DeviceDataColumn : DataColumn
	{
		public Type PropertyType { get; set; }

		public string HeaderText { get; set; }

		public long? ParameterId { get; set; }

		public long PositionId { get; set; }

		public int MaximumElements { get; set; }
	}
}
