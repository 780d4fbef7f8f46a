namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Dispatch ids of the script members: BaseId marks the interface, the members follow it.
	/// </summary>
	public enum ProjectDispatchId
	{
		BaseId = 0x1000,
		close,
		save,
		save_as,
		save_archive,
		save_archive_to_b,
		save_archive_to_c,
		save_archive_to_d,
		save_archive_to_f,
		save_archive_to_g,
		save_archive_to_h,
		save_archive_to_i,
		save_archive_to_j,
		project_path,
		project_primary,
		project_library,
		project_settings,
		project_user_management,
		project_get_project_info,
		project_has_project_info,
		project_check_all_pou,
		project_clean_all,
		project_generate_runtime_system_files,
		project_save_as_compiled_library,
		active_application_get,
		active_application_set,
		create_folder,
		create_folder_nostructuredview,
		document,
		export_doc_new,
		export_xml,
		export_xml2,
		export_xml2_as_plaintext,
		export_xml_all_params,
		import_xml,
		import_xml2,
		import_xml3,
		import_xml4,
		nativeexport,
		nativeimport,
		finish_load_project,
		login_for_project,
		logout_from_project,
	}

	/// <summary>
	/// Dispatch ids of the script members: BaseId marks the interface, the members follow it.
	/// </summary>
	public enum ProjectsDispatchId
	{
		BaseId = 0x1100,
		all_projects,
		convert,
		convert_guid,
		create,
		open,
		open_archive,
		open_archive_categories,
		open_archive_encryption_session,
		open_archive_updateflags,
		open_archive_updateflags_filereader,
		open_encryption_session,
		open_updateflags,
		primary_project,
		project_by_path,
	}

	/// <summary>
	/// Dispatch ids of the script members: BaseId marks the interface, the members follow it.
	/// </summary>
	public enum CmdInterfaceDispatchId
	{
		BaseId = 0x1200,
		application_reset,
		application_start,
		application_stop,
		create_boot_application,
		force_prepared_values,
		login_application,
		logout_application,
		project_dirty,
		source_download,
		unforce_all_values,
		write_prepared_values,
	}

	/// <summary>
	/// Dispatch ids of the script members: BaseId marks the interface, the members follow it.
	/// </summary>
	public enum OnlineApplicationDispatchId
	{
		BaseId = 0x1300,
		application,
		get_online_device,
	}

	/// <summary>
	/// Dispatch ids of the script members: BaseId marks the interface, the members follow it.
	/// </summary>
	public enum OnlineDeviceDispatchId
	{
		BaseId = 0x1400,
		connected,
		current_logged_on_username,
		device,
		reset_origin,
		shared_connected,
	}

	/// <summary>
	/// Dispatch ids of the script members: BaseId marks the interface, the members follow it.
	/// </summary>
	public enum RepositorySourceDispatchId
	{
		BaseId = 0x1500,
		IsInternal,
		SourceLocation,
		SourceName,
	}

	/// <summary>
	/// Dispatch ids of the script members: BaseId marks the interface, the members follow it.
	/// </summary>
	public enum RepositorySourceListDispatchId
	{
		BaseId = 0x1600,
		Add,
		GetAt,
		GetAt2,
		Move,
		Remove,
	}

	/// <summary>
	/// Dispatch ids of the script members: BaseId marks the interface, the members follow it.
	/// </summary>
	public enum DataElementDispatchIds
	{
		BaseId = 0x1700,
	}

	/// <summary>
	/// Dispatch ids of the script members: BaseId marks the interface, the members follow it.
	/// </summary>
	public enum RecipeRangeElementDispatchIds
	{
		BaseId = 0x1800,
		MinValue,
		MaxValue,
	}
}
