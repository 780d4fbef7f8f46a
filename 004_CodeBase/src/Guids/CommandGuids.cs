using System;

namespace CodeBase.Guids
{
	/// <summary>
	/// Container of command guids.
	/// </summary>
	public static class CommandGuids
	{
		/// <summary>
		/// New folder command.
		/// </summary>
		public static readonly Guid AddFolderCommand = new Guid("{10de7ed7-34fe-4ac3-97d1-97ed66e7874e}");

		/// <summary>
		/// Add object command. New POU and new GVL commands.
		/// </summary>
		public static readonly Guid AddObjectCommand = new Guid("{c03a1a6f-d66e-4bca-8866-e281f901cce6}");

		/// <summary>
		/// Redo command.
		/// </summary>
		public static readonly Guid EditRedoCommandGuid = new Guid("{871b29a1-9e9f-47f9-a5ce-d56c40976743}");

		/// <summary>
		/// Undo command.
		/// </summary>
		public static readonly Guid EditUndoCommandGuid = new Guid("{9eccaf22-3293-4165-943e-88c2c40b4a58}");

		/// <summary>
		/// Cut command.
		/// </summary>
		public static readonly Guid EditCutCommandGuid = new Guid("{586fb001-60ca-4dd1-a2f9-f9319ee13c95}");

		/// <summary>
		/// Copy command.
		/// </summary>
		public static readonly Guid EditCopyCommandGuid = new Guid("{e76b8e0b-9247-41e7-93d5-80fe36af9449}");

		/// <summary>
		/// Rename command.
		/// </summary>
		public static readonly Guid RefactorRenameCommand = new Guid("{eea6d3f9-7b35-4843-8d5b-911b5e6d2dab}");

		/// <summary>
		/// Replace device command.
		/// </summary>
		public static readonly Guid ReplaceDeviceCommandGuid = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");

		/// <summary>
		/// Send project archive then login command.
		/// </summary>
		public static readonly Guid SendProjectArchiveCommandGuid = new Guid("{8184767E-1AE4-4071-A04D-A7E9D5A678F1}");

		/// <summary>
		/// Extract archive command.
		/// </summary>
		public static readonly Guid ExtractArchiveCommandGuid = new Guid("{82cfec92-88b8-4c43-803d-839d2905e589}");

		/// <summary>
		/// About command.
		/// </summary>
		public static readonly Guid AboutCommandGuid = new Guid("{ec181567-c559-445f-b629-77e6752d12da}");

		/// <summary>
		/// Add device command.
		/// </summary>
		public static readonly Guid AddDeviceCommandGuid = new Guid("{b3ffc7be-394a-4e9c-8e85-2fe445849ef6}");

		/// <summary>
		/// Add object list command.
		/// </summary>
		public static readonly Guid AddObjectListCommandGuid = new Guid("{A960311A-5FD0-4db6-8368-BD1CAF82E967}");

		/// <summary>
		/// Add recipe command.
		/// </summary>
		public static readonly Guid AddRecipeCommandGuid = new Guid("{237b4c62-b131-4961-b2dc-5574cd16584d}");

		/// <summary>
		/// Build command.
		/// </summary>
		public static readonly Guid BuildCommandGuid = new Guid("{a0da4287-64ed-459e-81f0-98ab3667a58f}");

		/// <summary>
		/// Clean all command.
		/// </summary>
		public static readonly Guid CleanAllCommandGuid = new Guid("024a0dc9-987d-42be-add4-5775c60d128a");

		/// <summary>
		/// Create boot application command.
		/// </summary>
		public static readonly Guid CreateBootCommandGuid = new Guid("{cf46872e-7cf6-484e-acee-f8b9da763449}");

		/// <summary>
		/// Customize command.
		/// </summary>
		public static readonly Guid CustomizeCommandGuid = new Guid("{98F9E1BD-125F-4590-96A9-24150E53C5BF}");

		/// <summary>
		/// Delete command.
		/// </summary>
		public static readonly Guid DeleteCommandGuid = new Guid("{c5aaecf0-f55a-4864-871e-4584d1ccc9af}");

		/// <summary>
		/// Edit Properties of an ServiceObject (PLC-Browser)
		/// </summary>
		public static readonly Guid DocumentCommandGuid = new Guid("{06af8574-32ba-4ef2-a9fa-da024e0a9311}");

		/// <summary>
		/// Edit declaration header command.
		/// </summary>
		public static readonly Guid EditDeclarationHeaderCommandGuid = new Guid("{b40d9966-fab5-4b1f-9f87-087d8fcac68c}");

		/// <summary>
		/// Execute script command.
		/// </summary>
		public static readonly Guid ExecuteScriptCommand = new Guid("{974e36d0-d2ed-4dcc-9505-2e4f2fb9c70d}");

		/// <summary>
		/// Export command.
		/// </summary>
		public static readonly Guid ExportCommandGuid = new Guid("{2B5CA59B-BA1D-457d-8F49-0016A3F0E4D7}");

		/// <summary>
		/// File recent list command.
		/// </summary>
		public static readonly Guid FileRecentListCommandGuid = new Guid("{6CD635DE-B047-4402-8EF2-973AA9C415DF}");

		/// <summary>
		/// File save as command.
		/// </summary>
		public static readonly Guid FileSaveAsCommandGuid = new Guid("{6d0d9cc5-67a2-46fd-9d29-fdfa326321e5}");

		/// <summary>
		/// Update command for PLCLibdevProject (v2.3)
		/// </summary>
		public static readonly Guid ProjectUpdateCommandGuid = new Guid("{53C84388-0B4D-4D13-B782-ADAE04118CF9}");

		/// <summary>
		/// Update command for Legacy projects.
		/// </summary>
		public static readonly Guid LegacyProjectUpdateCommandGuid = new Guid("{5e1d613e-c3d9-4a45-8c42-6f534983d90b}");

		/// <summary>
		/// File save command.
		/// </summary>
		public static readonly Guid FileSaveCommandGuid = new Guid("{0e1415d3-e28c-46ec-93b1-10a1d470f9df}");

		/// <summary>
		/// Force active application command.
		/// </summary>
		public static readonly Guid ForceActiveApplicationCommand = new Guid("{DCDA7402-D805-460D-AB87-48C4A3D31C37}");

		/// <summary>
		/// SPS unforce active application command.
		/// </summary>
		public static readonly Guid UnforceActiveApplicationCommand = new Guid("{e2427937-56d2-4699-a2e8-1007d9620ce4}");

		/// <summary>
		/// Uforce selected application command.
		/// </summary>
		public static readonly Guid UnforceSelectedApplicationCommand = new Guid("{fcd3d68c-509a-4c36-8925-d9422c68c437}");

		/// <summary>
		/// Unforce values command.
		/// </summary>
		public static readonly Guid UnforceValuesCommand = new Guid("{311e81c3-c31a-48f9-b48b-0f6b6ea99713}");

		/// <summary>
		/// Force selected application command.
		/// </summary>
		public static readonly Guid ForceSelectedApplicationCommand = new Guid("{92bd0446-3916-48cc-a50b-9e445ea4f21d}");

		/// <summary>
		/// Write selected application command.
		/// </summary>
		public static readonly Guid WriteSelectedApplicationCommand = new Guid("{e0e61d96-c56d-4129-a041-8a9768426da7}");

		/// <summary>
		/// Write active application command.
		/// </summary>
		public static readonly Guid WriteActiveApplicationCommand = new Guid("{975591c7-7bc5-46ee-9b49-2940d6c13003}");

		/// <summary>
		/// Command to start the file exchange / code generation.
		/// </summary>
		public static readonly Guid GenerateCodeCommandGuid = new Guid("{095eb048-7e69-4a49-8c7c-3b3efb494bc5}");

		/// <summary>
		/// Generate runtime system.
		/// </summary>
		public static readonly Guid GenerateRuntimeCommandGuid = new Guid("{5ec8443b-9818-42dd-a488-c56ceaa16835}");

		/// <summary>
		/// IEC61850 Export command.
		/// </summary>
		public static readonly Guid Iec61850ExportCommand = new Guid("{D879BB1A-E736-4E9F-AB7B-9049CCADD9D1}");

		/// <summary>
		/// Command to start the file exchange / code generation.
		/// </summary>
		public static readonly Guid Iec61850GenerateCodeCommand = new Guid("{A77B75B1-BBE3-4961-80DB-C65BF2A3E716}");

		/// <summary>
		/// Import PLC installation command.
		/// </summary>
		public static readonly Guid ImportCommandGuid = new Guid("{97F08523-FF6E-4c15-A0C3-C0084FC5FE55}");

		/// <summary>
		/// Insert command.
		/// </summary>
		public static readonly Guid InsertCommandGuid = new Guid("{7dbc3c49-db16-4208-91d5-8c4aa3b20ac2}");

		/// <summary>
		/// Insert device command.
		/// </summary>
		public static readonly Guid InsertDeviceCommandGuid = new Guid("{99c26731-71f6-42cd-8184-434991a5bbc2}");

		/// <summary>
		/// Login active application command.
		/// </summary>
		public static readonly Guid LoginActiveApplicationCommandGuid = new Guid("{c7a2dcea-d175-45b1-a85b-4d589bcdbcbe}");

		/// <summary>
		/// Logout active application command.
		/// </summary>
		public static readonly Guid LogoutActiveApplicationCommandGuid = new Guid("{87cf633b-c70d-4e11-b40a-61bd7008fc78}");

		/// <summary>
		/// Login selected application command.
		/// </summary>
		public static readonly Guid LoginSelectedApplicationCommand = new Guid("{d796bf41-64f2-400d-bff7-6ac496ba2ffc}");

		/// <summary>
		/// Login selected application command for Cluster Manager.
		/// </summary>
		public static readonly Guid CMLogOnCommandGuid = new Guid("{d796bf41-64f2-400d-bff7-6ac496ba2ffc}");

		/// <summary>
		/// Move down command.
		/// </summary>
		public static readonly Guid MoveDownCommandGuid = new Guid("{77d89f0d-5e4e-49b7-af9a-82140f4b0055}");

		/// <summary>
		/// Move up command.
		/// </summary>
		public static readonly Guid MoveUpCommandGuid = new Guid("{4cbeebb2-181f-40eb-83ee-4073f5323fa1}");

		/// <summary>
		/// Multiple download command
		/// </summary>
		public static readonly Guid MultipleDownloadCommand = new Guid("{fe09b175-5f71-413a-b5ed-253520184b64}");

		/// <summary>
		/// New command.
		/// </summary>
		public static readonly Guid NewCommandGuid = new Guid("{142063ff-039a-46ff-afd8-16c0c4afaacd}");

		/// <summary>
		/// Open command.
		/// </summary>
		public static readonly Guid OpenCommandGuid = new Guid("{9d09e965-6254-46fd-9c21-b27fd2e97b52}");

		/// <summary>
		/// Close project command
		/// </summary>
		public static readonly Guid CloseCommandGuid = new Guid("{7b7d5056-5cd3-4132-9e49-d64781bf4a7c}");

		/// <summary>
		/// View Devices command.
		/// </summary>
		public static readonly Guid ViewDevicesCommandGuid = new Guid("{954125ec-3a22-4054-84fb-10609b9f1f5c}");

		/// <summary>
		/// View POU's command.
		/// </summary>
		public static readonly Guid ViewPOUsCommandGuid = new Guid("{92d4ebf6-b699-42ee-ac5e-3c533024eb69}");

		/// <summary>
		/// View messages command.
		/// </summary>
		public static readonly Guid ViewMessagesCommandGuid = new Guid("{ac4e98fe-8ff9-4055-8002-93a451800bac}");

		/// <summary>
		/// Package manager command.
		/// </summary>
		public static readonly Guid PackageManagerCommandGuid = new Guid("{7D20F8E2-A557-47ff-ABAB-70D417887AC3}");

		/// <summary>
		/// Paste command.
		/// </summary>
		public static readonly Guid PasteCommandGuid = new Guid("{73a7678b-2707-44f6-963b-8a4b3c05a331}");

		/// <summary>
		/// Page setup command.
		/// </summary>
		public static readonly Guid PageSetupCommandGuid = new Guid("{85e0c017-3844-4550-9668-09cc4baf5611}");

		/// <summary>
		/// Print command.
		/// </summary>
		public static readonly Guid PrintCommandGuid = new Guid("{7d2665c9-3f4a-4df1-a514-899fb70df440}");

		/// <summary>
		/// Print preview command.
		/// </summary>
		public static readonly Guid PrintPreviewCommandGuid = new Guid("{4dae020b-79a4-4cde-af3d-0fd1d276e887}");

		/// <summary>
		/// Project compare command.
		/// </summary>
		public static readonly Guid ProjectCompareCommandGuid = new Guid("{2aca1cfd-c5b0-420f-904e-96ee3754d8f4}");

		/// <summary>
		/// Project settings command.
		/// </summary>
		public static readonly Guid ProjectEnvironmentCommandGuid = new Guid("a19fda3a-9040-47ba-a191-9f80a46388a6");

		/// <summary>
		/// Project settings command.
		/// </summary>
		public static readonly Guid ProjectSettingsCommandGuid = new Guid("{f97dfcb1-28a0-4af5-ac78-d20e8f17249a}");

		/// <summary>
		/// Properties command.
		/// </summary>
		public static readonly Guid PropertiesCommandGuid = new Guid("{748e63e2-68e6-4364-b7dc-8c09a4891a15}");

		/// <summary>
		/// Rebuild command.
		/// </summary>
		public static readonly Guid RebuildCommandGuid = new Guid("{50dc8f97-9e21-4b15-a504-ea2549ab61e0}");

		/// <summary>
		/// Save archive command.
		/// </summary>
		public static readonly Guid SaveSendArchiveCommandGuid = new Guid("{8184767e-1ae4-4071-a04d-a7e9d5a678f1}");

		/// <summary>
		/// Scan for devices command.
		/// </summary>
		public static readonly Guid ScanForDevicesCommandGuid = new Guid("73b2ca6f-8b4e-45cb-9533-eaa108aaf7f7");

		/// <summary>
		/// Scan network command.
		/// </summary>
		public static readonly Guid ScanNetworkCommandGuid = new Guid("{ddee7c46-285a-447d-a1f2-7957e324dea5}");

		/// <summary>
		/// Select all command
		/// </summary>
		public static readonly Guid SelectAllCommandGuid = new Guid("{1c36ca5e-e26d-4edc-9ab7-c7d87690c328}");

		/// <summary>
		/// Single cycle command.
		/// </summary>
		public static readonly Guid SingleCycleCommandGuid = new Guid("{285207b7-3503-4338-9c8d-b73c42d99ee3}");

		/// <summary>
		/// Start active application command
		/// </summary>
		public static readonly Guid StartActiveApplicationCommandGuid = new Guid("{b534bc77-e731-47a3-8a5e-93c57ed3e2a2}");

		/// <summary>
		/// Start selected application command.
		/// </summary>
		public static readonly Guid StartSelectedApplicationCommand = new Guid("{a8c25d44-4b83-4d05-8bcb-574e64eae4a1}");

		/// <summary>
		/// Stop active application command
		/// </summary>
		public static readonly Guid StopActiveApplicationCommandGuid = new Guid("{fd2ae898-05a5-478c-9b31-20c0c112cab1}");

		/// <summary>
		/// Warm reset active application command. Service routine is executed.
		/// </summary>
		public static readonly Guid ResetWarmActiveApplicationCommandGuid = new Guid("{d887b9d2-d1ed-4dd9-9aba-dd796ec80b4b}");

		/// <summary>
		/// Cold reset active application command. Service routine isn't executed.
		/// </summary>
		public static readonly Guid ResetColdActiveApplicationCommandGuid = new Guid("{c25ccb8f-a743-4cbb-9ff9-697838f49e62}");

		/// <summary>
		/// Switch simulation mode command for the active application.
		/// </summary>
		public static readonly Guid SwitchSimulationModeActiveApplicationCommandGuid = new Guid("{515e05ec-aece-47d7-98a6-5c582ba392fb}");

		/// <summary>
		/// Switch simulation mode command for the selected application.
		/// </summary>
		public static readonly Guid SwitchSimulationModeSelectionCommandGuid = new Guid("{b74a8b9c-0335-4303-a2cc-27034ba12fb6}");

		/// <summary>
		/// Write values command.
		/// </summary>
		public static readonly Guid WriteValuesCommand = new Guid("{dcea4a16-b0ea-476b-9e44-1eb7569ca360}");

		/// <summary>
		/// Force values command.
		/// </summary>
		public static readonly Guid ForceValuesCommand = new Guid("{4344c8cf-1db3-4bf8-a609-6ac6f7c6aeaa}");

		/// <summary>
		/// Set active application command.
		/// </summary>
		public static readonly Guid OriginalSetActiveApplicationCommandGuid = new Guid("7e8c3a96-bbf1-441a-b6a2-aa0a08954a76");

		/// <summary>
		/// Disable command for selected devices.
		/// </summary>
		public static readonly Guid OriginalDisableDeviceCmd = new Guid("{53bb412d-8007-4439-9af9-5708da68aa48}");

		/// <summary>
		/// Replaces OriginalStartCodeGeneration command.
		/// </summary>
		public static readonly Guid CustomizedGenerateCodeGuid = new Guid("{e55d15db-2792-495b-a4ea-a1f90740c4cd}");

		/// <summary>
		/// Import PLCOpenXML guid.
		/// </summary>
		public static readonly Guid ImportPLCopenXMLCommandGuid = new Guid("{9d207f52-78c1-4325-9e6a-1ba7cef5c42a}");

		/// <summary>
		/// Product library command guid.
		/// </summary>
		public static readonly Guid ProductLibraryCommandGuid = new Guid("{5dbced76-44c3-4238-b2ea-82c85092cd63}");
		/// <summary>
		/// Reset origin device command guid.
		/// </summary>
		public static readonly Guid ResetOriginDeviceCommandGuid = new Guid("{ec20a2f0-fa6f-488d-8b1b-3fe5fafac6b5}");

		/// <summary>
		/// Save current values to recipe command guid.
		/// </summary>
		public static readonly Guid SaveCurrentValuesToRecipeCommandGuid = new Guid("{88b99e55-2d0d-4385-8329-104da9403895}");

		/// <summary>
		/// Cluster command guid.
		/// </summary>
		public static readonly Guid ClusterCommandGuid = new Guid("{f3bd5205-2485-46ab-8336-d6ccbad6a960}");
	}
}
