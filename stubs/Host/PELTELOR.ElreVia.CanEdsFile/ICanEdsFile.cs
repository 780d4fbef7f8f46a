// Stands in for the host framework's ICanEdsFile (a device's EDS/DCF file, read by the host's EDS reader).
using System.Collections;
using System.Collections.Generic;

using System.IO;

namespace PELTELOR.ElreVia.CanEdsFile
{
	public interface ICanEdsFile
	{
		void CanEdsFile(Stream stream, string stFilePath);
		bool HasModules { get; }
		Hashtable Modules { get; }
		int NbrSupportedObjects { get; }
		int GetAccessType(int nIndex, int nSubIndex);
		string GetAccessTypeString(int nIndex, int nSubIndex);
		int GetBase(ref string str);
		int GetDataType(int nIndex, int nSubIndex);
		int GetDataTypeIndex(int nIndex, int nSubIndex);
		string GetDefaultValue(int nIndex, int nSubIndex);
		int GetHighLimit(int nIndex, int nSubIndex);
		int GetLowLimit(int nIndex, int nSubIndex);
		uint GetNrOfRXPDO();
		int GetNrOfSupportedModules();
		int GetNrOfSupportedObjects(int iSubModule);
		uint GetNrOfTXPDO();
		uint GetObjectIndexInRange(int nLowerBound, int nUpperBound, int iNum);
		int GetObjectIndexModule(int iSubModule, int iEntry);
		int GetObjectModuleCount(int iSubModule, int iIndex, out bool bDataInBit);
		int GetParameterIntValue(int nIndex, int nSubIndex);
		string GetParameterName(int nIndex, int nSubIndex);
		bool GetPDOMapping(int nIndex, int nSubIndex);
		string GetProductName();
		string GetProductNameOfModule(int modulnr);
		int GetSubNumber(int nIndex, bool bAllowGaps);
		string GetValue(int nIndex, int nSubIndex);
		bool HasObject(int nIndex, int nSubIndex);
		int ReadIntValue(int nIndex, int nSubIndex, string pszDefault);
		int GetNrOfFixedObjects(int iSubModule);
		int GetFixedObjectModule(int iSubModule, int iEntry);
		byte DCFGetNodeId();
		ushort DCFGetBaudrate();
		string DCFGetNodeName();
		bool DCFHasModuleList();
		List<ushort> DCFGetModuleList();
		bool IsCANopenDCF { get; }
		bool IsCANopenEDS { get; }
	}
}
