/*
 * Tag type that identifies this family's set; its Name is "XF Serie".
 */
namespace NextoXF.NextoDevices
{
	using PELTELOR.ElreVia.Core.Components;
	using NextoSet;
	using NextoSystem;

	[TypeGuid("{CC80D1FF-B8E8-4AD7-8E2F-97A8536ECCC4}")]
	internal class NextoXFTag : INextoXFTag
	{
		public string Name => "XF Serie";
	}
}
