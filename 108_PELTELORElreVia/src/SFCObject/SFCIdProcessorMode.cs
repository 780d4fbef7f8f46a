/*
 * Modes for SFC id processing: adding ids, adding new ids, and initialisation.
 */
namespace PELTELOR.ElreVia.SFCObject
{
	internal enum SFCIdProcessorMode
	{
		AddIds = 0,
		AddNewIds = 1,
		InitIdGenerator = 2,
		InitIds = 3
	}
}
