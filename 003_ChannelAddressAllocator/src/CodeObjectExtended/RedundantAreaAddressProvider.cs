using System.Collections.Generic;
using System.Linq;
using CodeObject;
using Evsatro.Utilities.IecVar;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Redundancy;
using AP = ChannelAddressAllocator.AP;

namespace Nexto.CodeObjectExtended
{
	/// <summary>
	/// Takes the redundant I/O areas from the redundancy object of the application that a reference
	/// object belongs to: the area that starts at a "%IBn" address is the input area, the one at
	/// "%QBn" the output area, each followed by the non-redundant memory.
	/// </summary>
	[TypeGuid("{77AE93D2-E19A-48D4-ABC0-29BA8DB680BF}")]
	public sealed class RedundantAreaAddressProvider : IRedundantAreaAddressProvider
	{
		public RedundantAreaAddress GetRedundantAreaAddress(IMetaObjectStub referenceStub)
		{
			var areas = GetRedundancyObject(referenceStub)?.RedundantAreas ?? new List<IRedundantArea>();
			var input = FindArea(areas, 'I');
			var output = FindArea(areas, 'Q');

			// The output area has no separate rule for its "Dvr" offset; it is the "%QBn" area as
			// registered.
			return new RedundantAreaAddress
			{
				RedundancyIMemoryOffset = CreateRange(input),
				RedundancyQMemoryOffsetDvr = CreateRange(output),
				RedundancyIMemoryLimit = input.Address + input.Size,
				RedundancyQMemoryLimit = output.Address + output.Size,
			};
		}

		internal static IRedundancyObject GetRedundancyObject(IMetaObjectStub referenceStub)
		{
			return referenceStub == null
				? null
				: AP.Deps.FinderFactory.CreateFrom(referenceStub).GetApplicationChild<IRedundancyObject>().To<IRedundancyObject>();
		}

		/// <summary>
		/// A missing area counts as an empty one at byte 0.
		/// </summary>
		private static (char Location, int Address, int Size) FindArea(IEnumerable<IRedundantArea> areas, char location)
		{
			var start = areas
				.Select(area => (Variable: TryParse(area.Start), area.Size))
				.FirstOrDefault(area => area.Variable != null && area.Variable.Location == location && area.Variable.Size == 'B');
			return start.Variable == null ? (location, 0, 0) : (location, start.Variable.Address, (int)start.Size);
		}

		private static IecVariable TryParse(string address)
		{
			try
			{
				return new IecVariable(address);
			}
			catch (System.FormatException)
			{
				return null;
			}
		}

		/// <summary>
		/// The range runs from bit 0 of the first byte to bit 7 of the last one, so that a channel in
		/// the last byte of the area still lies inside it.
		/// </summary>
		private static IecVariableRange CreateRange((char Location, int Address, int Size) area)
		{
			var start = new IecVariable(area.Location, 'X', area.Address, bit: 0);
			return new IecVariableRange(start, start + (area.Size * 8 - 1));
		}
	}
}
