/*
 * Builds default parameter byte images from a GSD description for the device, its F-parameters and
 * its modules. Each image starts with the constant blocks written at their offsets. The default of
 * each referenced parameter is then written over that base at its own offset. The result is padded
 * to a minimum size, and an empty result becomes null. For DPV1 slaves, the first three bytes of
 * the user parameter data then get flag bits set from GSD properties, each through its own mask.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	using System;
	using System.Collections.Generic;
	using System.Collections;

	using System.IO;

	using PELTELOR.ElreVia.Controls.Controls;

	using PELTELOR.ElreVia.DeviceEditor;
	using PELTELOR.ElreVia.DeviceObject;
	
	internal class UserPrmDataFactory
	{
		private readonly GsdFile _gsdfile;
		private readonly ErrorLog _errorlog;
		/// <summary>
		/// Holds the last result of GetFPrmData; it is not read anywhere in this class.
		/// </summary>
		private byte[] fprmData;

		internal UserPrmDataFactory(GsdFile gsdfile, ErrorLog errorlog)
		{
			_gsdfile = gsdfile;
			_errorlog = errorlog;
		}

		internal byte[] GetFPrmData()
		{
			fprmData = CreateExtPrmData(_gsdfile.F_ExtUserPrmDataConst, _gsdfile.F_ExtUserPrmDataRef, 0);
			return fprmData;
		}

		private byte[] CreateExtPrmData(System.Collections.Generic.List<ExtUserPrmDataConst> extUserPrmDataConsts, System.Collections.Generic.List<ExtUserPrmDataRef> extUserPrmDataRefs, int minSize)
		{
			byte[] extUserPrmDataConst = CreateExtUserPrmDataConst(extUserPrmDataConsts);
			byte[] result = CreateExtUserPrmDataRef(extUserPrmDataConst, extUserPrmDataRefs);

			if (result.Length < minSize)
			{
				// Array.Resize pads with zero bytes; longer results are kept as they are.
				Array.Resize(ref result, minSize);
			}

			// An empty image is returned as null, even when the minimum size is 0.
			return result.Length > 0 ? result : null;
		}

		internal byte[] GetModuleUsrPrmData(Module module)
		{
			return CreateExtPrmData(module.ExtUserPrmDataConst, module.ExtUserPrmDataRef, (int)module.MaxExtPrmDataLen);
		}

		internal byte[] GetModuleFPrmData(Module module)
		{
			return CreateExtPrmData(module.F_ExtUserPrmDataConst, module.F_ExtUserPrmDataRef, (int)module.F_ParamDataLen);
		}

		internal byte[] GetUsrPrmData()
		{
			byte[] data = null;

			if (!_gsdfile.HasExtUserPrmData)
			{
				data = _gsdfile.UserPrmData;
			}
			else
			{
				data = CreateExtPrmData(_gsdfile.ExtUserPrmDataConst, _gsdfile.ExtUserPrmDataRef, 0);
			}

			if (_gsdfile.IsDPV1Slave)
			{
				if (data ==  null)
				{
					// SetDPV1Data writes bytes 0 to 2, so at least three bytes must exist.
					data = new byte[3];
				}
				if (data.Length < 3)
				{
					Array.Resize(ref data, 3);
				}
				data = SetDPV1Data(data);
			}

			return data;
		}

		private byte[] CreateExtUserPrmDataRef(byte[] extUserPrmDataConst, List<ExtUserPrmDataRef> extUserPrmDataRefs)
		{
			MemoryStream data = new MemoryStream();
			// The constants go in first so that parameter defaults written later overwrite them
			// where they overlap.
			data.Write(extUserPrmDataConst, 0, extUserPrmDataConst.Length);
			foreach (ExtUserPrmDataRef element in extUserPrmDataRefs)
			{
				ExtUserPrmData d = null;
				// A reference number missing from the dictionary is skipped silently; a null entry
				// is logged and skipped.
				if (_gsdfile.ExtUserPrmData.TryGetValue((ushort)element.lRefNumber, out d))
				{
					if (d == null)
					{
						_errorlog.AddError(_gsdfile, new GsdException("Invalid Data Ref: " + element.lRefNumber.ToString()));
						continue;
					}
					// Seeking past the end and then writing makes MemoryStream fill the gap with
					// zero bytes.
					data.Seek(element.lOffset, SeekOrigin.Begin);
					SetUserPrmData(data, d);
				}
			}

			return data.ToArray();
		}

		private void SetUserPrmData(MemoryStream data, ExtUserPrmData prmData)
		{
			DataType type = prmData.DataType;
			if (type.IsBitfield)
			{
				int nCurrValue = 0;
				int nMask = 0;
				int nNewValue = (int)prmData.Default;
				// At the end of the stream a zero byte is appended so there is a byte to modify;
				// the Seek below steps back onto it in both cases.
				if (data.Position >= data.Length)
				{
					data.WriteByte(0);
				}
				else
				{
					nCurrValue = data.ReadByte();
				}
				data.Seek(-1, SeekOrigin.Current);

				nMask = PrmDataUtil.CreateBitMask(type.FirstBit, type.LastBit);
				nCurrValue &= ~nMask;
				// For bits 2 to 4 and a default of 5, 5 << 2 = 0x14 and masking with 0x1C keeps
				// 0x14; the other bits of the byte stay as they were.
				nCurrValue |= ((nNewValue << (int)type.FirstBit) & nMask);
				System.Diagnostics.Debug.Assert(nCurrValue <= Byte.MaxValue);
				data.WriteByte((byte)nCurrValue);
			}
			else
			{
				int nValue = (int)prmData.Default;
				for (int i = type.Size - 1; i >= 0; i--)
				{
					// Writes the default big-endian from its highest byte down: size 2 with 0x1234
					// writes 0x12 and then 0x34. Only the low 32 bits of the default are used.
					int nCurrByteValue = nValue & (0xFF << (i * 8));
					data.WriteByte((byte)((nCurrByteValue >> (i * 8)) & 0xFF));
				}
			}
		}

		private byte[] CreateExtUserPrmDataConst(IList<ExtUserPrmDataConst> extUserPrmDataConst)
		{
			MemoryStream data = new MemoryStream();
			foreach (ExtUserPrmDataConst element in extUserPrmDataConst)
			{
				// Gaps between constant blocks stay zero, and a later block overwrites an earlier
				// one where they overlap.
				data.Seek(element.lOffset, SeekOrigin.Begin);
				data.Write(element.data, 0, element.data.Length);
			}

			return data.ToArray();
		}

		/// <summary>
		/// Each byte keeps its existing bits outside the mask and takes the computed bits inside
		/// it. A mask bit is set when the GSD declares the matching property, so bits for
		/// undeclared properties keep whatever the constant data put there.
		/// </summary>
		private byte[] SetDPV1Data(byte[] data)
		{
			// DPV1 Bits
			byte DPV1Parameter = 0;
			if (_gsdfile.IsDPV1Slave && _gsdfile.GetBoolProperty("c1_read_write_supp", false)) 
			{
				DPV1Parameter |= 0x80;
			}
			
			if (_gsdfile.FailSafe)
			{
				DPV1Parameter |= 0x40;
			}

			// Mask Bits
			byte MaskDPV1 = 0;
			if (_gsdfile.HasProperty("dpv1_slave") || _gsdfile.HasProperty("c1_read_write_supp"))
			{
				MaskDPV1 |= 0x80;
			}
			
			if (_gsdfile.HasProperty("publisher_supp"))
			{
				MaskDPV1 |= 0x20;
			}

			if (_gsdfile.HasProperty("fail_safe"))
			{
				MaskDPV1 |= 0x40;
			}

			//Alarms
			byte AlarmBits = 0;
			//Checkcfg
			if (_gsdfile.CheckCfgMode)
			{
				AlarmBits |= 0x1;
			}
			//Update
			if (_gsdfile.AlarmSupport.bUpdate)
			{
				AlarmBits |= 0x4;
			}
			//Status
			if (_gsdfile.AlarmSupport.bStatus)
			{
				AlarmBits |= 0x8;
			}
			//Manufacturer
			if (_gsdfile.AlarmSupport.bManufacturerSpecific)
			{
				AlarmBits |= 0x10;
			}
			//Diagnostic
			if (_gsdfile.AlarmSupport.bDiagnostic)
			{
				AlarmBits |= 0x20;
			}
			//Process
			if (_gsdfile.AlarmSupport.bProcess)
			{
				AlarmBits |= 0x40;
			}
			//PullPlug
			if (_gsdfile.AlarmSupport.bPullPlug)
			{
				AlarmBits |= 0x80;
			}

			//AlarmMask
			byte AlarmMask = 0;
			//Checkcfg
			if (_gsdfile.HasProperty("check_cfg_mode"))
			{
				AlarmMask |= 0x1;
			}
			//Update
			if (_gsdfile.AlarmSupportDefined.bUpdate)
			{
				AlarmMask |= 0x4;
			}
			//Status
			if (_gsdfile.AlarmSupportDefined.bStatus)
			{
				AlarmMask |= 0x8;
			}
			//Manufacturer
			if (_gsdfile.AlarmSupportDefined.bManufacturerSpecific)
			{
				AlarmMask |= 0x10;
			}
			//Diagnostic
			if (_gsdfile.AlarmSupportDefined.bDiagnostic)
			{
				AlarmMask |= 0x20;
			}
			//Process
			if (_gsdfile.AlarmSupportDefined.bProcess)
			{
				AlarmMask |= 0x40;
			}
			//PullPlug
			if (_gsdfile.AlarmSupportDefined.bPullPlug)
			{
				AlarmMask |= 0x80;
			}

			//DPV1 Data Specific
			byte DPV1Data = 0;
			//prm structure required
			if (_gsdfile.PrmStructure)
			{
				DPV1Data |= 0x8;
			}
			//Isochron Mode required
			if (_gsdfile.IsochronModeRequired)
			{
				DPV1Data |= 0x10;
			}

			//Mask for DPV1 Data
			byte MaskDPV1Data = 0;
			//prm structure required
			if (_gsdfile.HasProperty("prm_block_structure_supp"))
			{
				MaskDPV1Data |= 0x8;
			}

			//Isochron Mode required
			if (_gsdfile.HasProperty("isochron_mode_required"))
			{
				MaskDPV1Data |= 0x10;
			}

			// For example, data[0] = 0x05, a mask of 0xC0 and a value of 0x80 give (0x05 & 0x3F) |
			// 0x80 = 0x85.
			data[0] = (byte)((data[0] & ~MaskDPV1) | (MaskDPV1 & DPV1Parameter));
			data[1] = (byte)((data[1] & ~AlarmMask) | (AlarmMask & AlarmBits));
			data[2] = (byte)((data[2] & ~MaskDPV1Data) | (MaskDPV1Data & DPV1Data));

			return data;
		}
	}
}
