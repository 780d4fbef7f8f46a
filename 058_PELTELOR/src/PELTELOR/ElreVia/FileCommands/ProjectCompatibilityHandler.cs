/*
 * Answers the object manager's compatibility events, raised when a project's stored profile
 * differs from the running one. The handlers choose between upgrading the profile, undoing the
 * operation, doing nothing, prompting, or closing the project. OEM customization values under
 * "FileCommands" can override each behavior and message, with built-in defaults otherwise. Hooking
 * takes two steps: once all system instances exist it waits for engine initialization, and only
 * then subscribes to the object manager. Two static dictionaries keyed by project handle stop
 * repeated prompts for the same project.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FileCommands.Properties;

using System.Collections.Generic;

namespace PELTELOR.ElreVia.FileCommands
{
	[ TypeGuid( "{8D4F60BD-5E7C-4202-B215-5AA195CC20D4}" ) ]
	[ SystemInterface( "PELTELOR.ElreVia.FileCommands.ProjectCompatibilityHandler" ) ]
	public class ProjectCompatibilityHandler :
		ISystemInstanceRequiresInitialization
	{
		public void OnAllSystemInstancesAvailable()
		{
			// The object manager handlers are attached only after the engine has initialized.
			APEnvironment.Engine.Initialized += new EngineStateHandler( OnEngineInitialized );
		}

		/// <summary>
		/// The object manager is cast to IObjectManager7 and IObjectManager9 to reach events that
		/// the base interface lacks.
		/// </summary>
		private void OnEngineInitialized()
		{
			( ( IObjectManager7 ) APEnvironment.ObjectMgr ).LossOfDataWarning +=
				new System.EventHandler<LossOfDataWarningEventArgs>( OnLossOfDataWarning );
			( ( IObjectManager7 ) APEnvironment.ObjectMgr ).UnserializableDataError +=
				new System.EventHandler<UnserializableDataErrorEventArgs>( OnUnserializableDataError );
			( ( IObjectManager9 ) APEnvironment.ObjectMgr ).UnknownDataWarning +=
				new System.EventHandler<UnknownDataWarningEventArgs>( OnUnknownDataWarning );
		}

		/// <summary>
		/// Newer event args (LossOfDataWarningEventArgs2) allow a cancel that undoes the operation.
		/// Older args only allow upgrade or nothing, so each kind reads its own OEM keys and
		/// defaults.
		/// </summary>
		private static void OnLossOfDataWarning( object sender, LossOfDataWarningEventArgs e )
		{
			Profile upgradeProfile;
			string oldProfileName;
			( ( IObjectManager7 ) APEnvironment.ObjectMgr ).GetProfile( e.ProjectHandle, out upgradeProfile, out oldProfileName );
			Profile profilePrompted;
			s_upgradeProfilePrompted.TryGetValue( e.ProjectHandle, out profilePrompted );
			// Skips the warning when this project was already handled for the same upgrade
			// profile, so a repeated event gives no second prompt.
			if ( profilePrompted != null && Equals( upgradeProfile, profilePrompted ) )
			{
				return;
			}
			// Recorded before any prompt, so the project counts as handled whatever the user
			// answers, unless it cancels.
			s_upgradeProfilePrompted[ e.ProjectHandle ] = upgradeProfile;

			int iLossOfDataWarningBehavior;
			if ( e is LossOfDataWarningEventArgs2 )
			{
				if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "LossOfDataWarningBehavior2" ) )
				{
					iLossOfDataWarningBehavior = APEnvironment.Engine.OEMCustomization.GetIntValue( "FileCommands", "LossOfDataWarningBehavior2" );
				} else
				{
					// Behaviors for the newer args are 0 nothing, 1 silent upgrade, 2 cancel, and
					// 3 or any other value prompt.
					iLossOfDataWarningBehavior = 3; // By default: Show a dialog
				}

				switch ( iLossOfDataWarningBehavior )
				{
					case 0: // Nothing
						break;
					case 1: // Silent upgrade
						e.SetUpgradeProfile();
						break;
					case 2: // Cancel operation
						( ( LossOfDataWarningEventArgs2 ) e ).SetUndoOperation();
						// Cancel removes the record, so a later warning for this project is
						// prompted again.
						s_upgradeProfilePrompted.Remove( e.ProjectHandle );
						break;
					case 3: // Prompt
					default:
						{
							string stMessage;
							if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "LossOfDataWarningText2" ) )
							{
								stMessage =
									APEnvironment.Engine.OEMCustomization.GetStringValue( "FileCommands", "LossOfDataWarningText2" );
							} else
							{
								stMessage =
									string.Format( Resources.PromptUpgrade_LossOfDataWarning2, oldProfileName, APEnvironment.ProfileName );
							}

							// Yes is the default choice, and any result other than Cancel or No
							// upgrades the profile.
							switch ( APEnvironment.MessageService.Prompt( stMessage, PromptChoice.YesNoCancel, PromptResult.Yes, "LossOfDataWarning2", oldProfileName, APEnvironment.ProfileName ) )
							{
								case PromptResult.Yes:
								default:
									e.SetUpgradeProfile();
									break;
								case PromptResult.Cancel:
									( ( LossOfDataWarningEventArgs2 ) e ).SetUndoOperation();
									s_upgradeProfilePrompted.Remove( e.ProjectHandle );
									break;
								case PromptResult.No:
									break;
							}
							break;
						}
				}
			} else
			{
				if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "LossOfDataWarningBehavior" ) )
				{
					iLossOfDataWarningBehavior = APEnvironment.Engine.OEMCustomization.GetIntValue( "FileCommands", "LossOfDataWarningBehavior" );
				} else
				{
					// Behaviors for the older args are 0 nothing, 1 silent upgrade, and 2 or any
					// other value prompt. Only Yes upgrades.
					iLossOfDataWarningBehavior = 2; // By default: Prompt
				}

				switch ( iLossOfDataWarningBehavior )
				{
					case 0: // Nothing
						break;
					case 1: // Silent upgrade
						e.SetUpgradeProfile();
						break;
					case 2: // Prompt
					default:
						{
							string stMessage;
							if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "LossOfDataWarningText" ) )
							{
								stMessage =
									APEnvironment.Engine.OEMCustomization.GetStringValue( "FileCommands", "LossOfDataWarningText" );
							} else
							{
								stMessage =
									string.Format( Resources.PromptUpgrade_LossOfDataWarning, oldProfileName, APEnvironment.ProfileName );
							}

							if ( APEnvironment.MessageService.Prompt( stMessage,
								PromptChoice.YesNo, PromptResult.Yes, "LossOfDataWarning",
								oldProfileName, APEnvironment.ProfileName ) == PromptResult.Yes )
							{
								e.SetUpgradeProfile();
							}
							break;
						}
				}
			}
		}

		/// <summary>
		/// Not deduplicated, so every event is handled again. Newer args can undo the operation;
		/// older args always end in an upgrade.
		/// </summary>
		private static void OnUnserializableDataError( object sender, UnserializableDataErrorEventArgs e )
		{
			Profile upgradeProfile;
			string oldProfileName;
			( ( IObjectManager7 ) APEnvironment.ObjectMgr ).GetProfile( e.ProjectHandle, out upgradeProfile, out oldProfileName );

			int iUnserializableDataErrorBehavior;
			if ( e is UnserializableDataErrorEventArgs2 )
			{
				if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "UnserializableDataErrorBehavior2" ) )
				{
					iUnserializableDataErrorBehavior = APEnvironment.Engine.OEMCustomization.GetIntValue( "FileCommands", "UnserializableDataErrorBehavior2" );
				} else
				{
					iUnserializableDataErrorBehavior = 2; // By default: Prompt
				}

				switch ( iUnserializableDataErrorBehavior )
				{
					// For the newer args, any value other than 0, 1 or 2 takes no action.
					default:
						break;
					case 0: // Silent upgrade
						e.SetUpgradeProfile();
						break;
					case 1: // Cancel operation
						( ( UnserializableDataErrorEventArgs2 ) e ).SetUndoOperation();
						break;
					case 2: // Prompt
						{
							string stMessage;
							if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "UnserializableDataErrorText2" ) )
							{
								stMessage =
									APEnvironment.Engine.OEMCustomization.GetStringValue( "FileCommands", "UnserializableDataErrorText2" );
							} else
							{
								stMessage =
									string.Format( Resources.PromptUpgrade_UnserializableDataError2, oldProfileName, APEnvironment.ProfileName );
							}

							PromptResult rsPrompt = APEnvironment.MessageService.Prompt( stMessage, PromptChoice.OkCancel, PromptResult.Ok, "UnserializableDataError2", oldProfileName, APEnvironment.ProfileName );
							// Anything but Ok, including a dismissed prompt, undoes the operation.
							if ( rsPrompt == PromptResult.Ok )
							{
								e.SetUpgradeProfile();
							} else
							{
								( ( UnserializableDataErrorEventArgs2 ) e ).SetUndoOperation();
							}
							break;
						}
				}
			} else
			{
				if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "UnserializableDataErrorBehavior" ) )
				{
					iUnserializableDataErrorBehavior = APEnvironment.Engine.OEMCustomization.GetIntValue( "FileCommands", "UnserializableDataErrorBehavior" );
				} else
				{
					iUnserializableDataErrorBehavior = 1; // By default: Show a message
				}

				// For the older args, 1 (the default) shows a warning and any other value shows
				// nothing. The profile is upgraded in either case.
				if ( iUnserializableDataErrorBehavior == 1 )
				{
					string stMessage;
					if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "UnserializableDataErrorText" ) )
					{
						stMessage =
							APEnvironment.Engine.OEMCustomization.GetStringValue( "FileCommands", "UnserializableDataErrorText" );
					} else
					{
						stMessage =
							string.Format( Resources.PromptUpgrade_UnserializableDataError, oldProfileName, APEnvironment.ProfileName );
					}

					APEnvironment.MessageService.Warning( stMessage, "UnserializableDataError", oldProfileName, APEnvironment.ProfileName );
				}

				//
				// Prompts are only supported in the new API:
				// -> do always upgrade profile
				//
				e.SetUpgradeProfile();
			}
		}

		private static void OnUnknownDataWarning( object sender, UnknownDataWarningEventArgs e )
		{
			// Each handle is marked on its first event, even when the checks below then return, so
			// a project is warned about at most once.
			if ( s_unknownDataWarningPrompted.ContainsKey( e.ProjectHandle ) )
			{
				return;
			}
			s_unknownDataWarningPrompted[ e.ProjectHandle ] = null;

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle( e.ProjectHandle );
			if ( project == null )
			{
				return;
			}

			// Only the primary project is ever warned; other projects are left open.
			if ( APEnvironment.Engine.Projects.PrimaryProject == null || APEnvironment.Engine.Projects.PrimaryProject.Handle != e.ProjectHandle )
			{
				return;
			}

			int iUnknownDataWarningBehavior;
			if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "UnknownDataWarningBehavior" ) )
			{
				iUnknownDataWarningBehavior = APEnvironment.Engine.OEMCustomization.GetIntValue( "FileCommands", "UnknownDataWarningBehavior" );
			} else
			{
				// Behavior 0 closes the project, 1 does nothing, 2 (the default) prompts, and
				// other values do nothing.
				iUnknownDataWarningBehavior = 2;
			}

			switch ( iUnknownDataWarningBehavior )
			{
				default:
					break;
				case 0:
					project.Close();
					break;
				case 1:
					// do nothing
					break;
				case 2:
					PromptUnknownData( project );
					break;
			}
		}

		private static void PromptUnknownData( IProject project )
		{
			string stMessage = string.Empty;
			if ( APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "UnknownDataWarningText" ) )
			{
				stMessage = APEnvironment.Engine.OEMCustomization.GetStringValue( "FileCommands", "UnknownDataWarningText" );
			} else
			{
				Profile fromProfile;
				string stFromProfileName = string.Empty;
				project.GetProfile( out fromProfile, out stFromProfileName );
				stMessage = string.Format( Resources.PromptLoad_UnknownDataWarning, System.IO.Path.GetFileName( project.Path ), stFromProfileName, APEnvironment.ProfileName );
			}

			// No is the default choice, and any answer other than Yes closes the project.
			PromptResult rsPrompt = APEnvironment.MessageService.Prompt( stMessage, PromptChoice.YesNo, PromptResult.No, "UnknownDataWarning", System.IO.Path.GetFileName( project.Path ) );
			if ( rsPrompt != PromptResult.Yes )
			{
				project.Close();
			}
		}

		/// <summary>
		/// Keyed by project handle. Entries here are only removed on cancel; the unknown-data
		/// dictionary stores null and is used only for its keys.
		/// </summary>
		private static Dictionary<int, Profile> s_upgradeProfilePrompted = new Dictionary<int, Profile>();
		private static Dictionary<int, object> s_unknownDataWarningPrompted = new Dictionary<int, object>();
	}
}
