/*
 * Converts direct addresses such as %IX0.0 or %IW2 into a bit offset and a bit width. GetOffset
 * reads the size letter at index 2 through GetVariableSize, then uses the dot count from
 * GetAddressLevel to choose a flat or a hierarchic layout. It then parses the numeric parts that
 * follow the three-character prefix. GetBitSize maps the same letter straight to a width.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.Redundancy
{
	internal class AddressHelper 
	{
		/// <summary>
		/// Returns an offset in bits. Flat addresses count in units of the size letter: %IW2 gives
		/// 2*16 = 32, and %IX1.5 gives 1*8+5 = 13. Hierarchic addresses start at (first part + 1) *
		/// 4096 * 8 and add the second part in units of the size, so %IW2.3 gives 3*32768 + 3*16 =
		/// 98352. Non-numeric parts make int.Parse throw rather than return -1.
		/// </summary>
		internal static int GetOffset(string stAddress)
		{
			DirectVariableSize variableSize = GetVariableSize(stAddress);
			AddressLevel addresslevel = GetAddressLevel(stAddress, variableSize);

			string[] stAddressParts = stAddress.Substring( 3 ).Split( '.' );
			if (stAddressParts.Length < 1 || stAddressParts.Length > 3)
			{
				return -1;
			}

			int iOffset = 0;
			int iByteOffset = int.Parse(stAddressParts[0]);
			if (addresslevel == AddressLevel.hierachic)
			{
				iOffset = ( iByteOffset + 1 ) * 4096 * 8;
				int iBitOffset = int.Parse( stAddressParts[1] );
				switch (variableSize)
				{
					case DirectVariableSize.DVS_BIT: //%IX0.0.0
						iOffset += iBitOffset * 8;
						iOffset += int.Parse(stAddressParts[2]); 
						break;
				
					case DirectVariableSize.DVS_8Bit: // %IB0.0
						iOffset += iBitOffset * 8;
						break;

					case DirectVariableSize.DVS_16Bit: // %IW0.0
						iOffset += iBitOffset * 2 * 8;
						break;

					case DirectVariableSize.DVS_32Bit: // %ID0.0
						iOffset += iBitOffset * 4 * 8;
						break;

					case DirectVariableSize.DVS_64Bit: // %IL0.0
						iOffset += iBitOffset * 8 * 8;
						break;

					// An unrecognised size letter leaves the offset at the base computed above.
					default:
						break;
				}
			}
			else
			{
				switch (variableSize)
				{
					case DirectVariableSize.DVS_BIT: //%IX0.0
						iOffset += iByteOffset * 8;
						iOffset += int.Parse(stAddressParts[1]); 
						break;
						
					case DirectVariableSize.DVS_8Bit: // %IB0
						iOffset += iByteOffset * 8;
						break;

					case DirectVariableSize.DVS_16Bit: // %IW0
						iOffset += iByteOffset * 8 * 2;
						break;

					case DirectVariableSize.DVS_32Bit: // %ID0
						iOffset += iByteOffset * 8 * 4;
						break;

					case DirectVariableSize.DVS_64Bit: // %IL0
						iOffset += iByteOffset * 8 * 8;
						break;

					// For a flat address with an unknown size letter the result stays 0.
					default:
						break;
				}
			}

			return iOffset;
		}


		/// <summary>
		/// Falls back to 8 bits for an unknown letter, whereas GetVariableSize gives DVS_None for
		/// the same input.
		/// </summary>
		internal static uint GetBitSize(string stAddress)
		{
			switch (stAddress[2])
			{
				case 'X':
					return 1;
				case 'B':
					return 8;
				case 'W':
					return 16;
				case 'D':
					return 32;
				case 'L':
					return 64;
				default:
					return 8;
			}
		}


		private static DirectVariableSize GetVariableSize(string stAddress)
		{
			switch (stAddress[2])
			{
				case 'X':
					return DirectVariableSize.DVS_BIT;
				case 'B':
					return DirectVariableSize.DVS_8Bit;
				case 'W':
					return DirectVariableSize.DVS_16Bit;
				case 'D':
					return DirectVariableSize.DVS_32Bit;
				case 'L':
					return DirectVariableSize.DVS_64Bit;
				default:
					return DirectVariableSize.DVS_None;
			}
		}


		/// <summary>
		/// Counts the dots in the whole address. A bit address needs three parts to be hierarchic
		/// and every other size needs two; anything else, including DVS_None, is flat.
		/// </summary>
		private static AddressLevel GetAddressLevel( string stAdress, DirectVariableSize variableSize )
		{
			int iCount = stAdress.Split( '.' ).Length;
			switch (variableSize)
			{
				case DirectVariableSize.DVS_BIT:
					if(iCount == 3)
						return AddressLevel.hierachic;
					return AddressLevel.flat;

				case DirectVariableSize.DVS_8Bit: 
					if(iCount == 2)
						return AddressLevel.hierachic;
					return AddressLevel.flat;

				case DirectVariableSize.DVS_16Bit: 
					if(iCount == 2)
						return AddressLevel.hierachic;
					return AddressLevel.flat;

				case DirectVariableSize.DVS_32Bit: 
					if(iCount == 2)
						return AddressLevel.hierachic;
					return AddressLevel.flat;

				case DirectVariableSize.DVS_64Bit: 
					if(iCount == 2)
						return AddressLevel.hierachic;
					return AddressLevel.flat;

				default:
					return AddressLevel.flat;
			}
		}


		private enum AddressLevel
		{
			flat,
			hierachic
		}
	}
}
