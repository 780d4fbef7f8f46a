/*
 * Maps code offsets of a compiled application back to the program unit that contains them, and
 * defines several commands that act on the active application. SortedSignatureList resolves an
 * application name to a compile-context GUID. It then builds a list keyed by each compiled unit's
 * start offset. Lookups find the last start at or below a given offset and report either the
 * distance into that unit or its qualified name. The five command classes share one pattern: they
 * are hidden in context menus, enabled only while an active application exists, accept no batch
 * arguments, and hand the work to CommandHelper or the language model manager.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using AP = PELTELOR.ElreVia.CodeSpy.APEnvironment;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	public class SortedSignatureList
	{
		/// <summary>
		/// Accepts "Name" or "Prefix.Name". Two dot-separated parts become the two lookup
		/// arguments, and one part is passed with an empty second argument. Any other count, such
		/// as "a.b.c", skips the lookup and returns Guid.Empty. A null name throws from Split.
		/// </summary>
		public static Guid GuidFromAppname(string stApp)
		{
			string[] strings = stApp.Split('.');
			Guid glApplication = Guid.Empty;
			if (strings.Length == 2)
			{
				glApplication = AP.LanguageModelMgr.GetCompileContextGuidByName(strings[0], strings[1]);
			}
			else if (strings.Length == 1)
			{
				glApplication = AP.LanguageModelMgr.GetCompileContextGuidByName(strings[0], "");
			}
			return glApplication;
		}

		/// <summary>
		/// Keys are start offsets. SortedList keeps them ascending, and FindByOffset depends on
		/// that order. Each value is the ISignature whose code begins at that offset.
		/// </summary>
		SortedList _slSignatures = new SortedList(); // (codeOffset, ISignature)
		private Guid _appGuid;
		/// <summary>
		/// Set by FillList. It stays null when no compile context exists, and the list is then
		/// empty as well, so GetNameByOffset never dereferences it in that case.
		/// </summary>
		private ICompileContext _comcon;

		/// <summary>
		/// The list is filled only here, so a later recompilation is seen only by a new instance.
		/// </summary>
		public SortedSignatureList(string stApp)
		{
			_appGuid = GuidFromAppname(stApp);
            FillList();
		}

		/// <summary>
		/// Returns how far iOffset lies past the start of the unit containing it. For example,
		/// entries at 100, 200 and 300 with iOffset 250 give 250 - 200 = 50. An offset below the
		/// first entry, or an empty list, gives -1. Beyond the last entry the last unit is still
		/// used, because code size is not checked here.
		/// </summary>
		public int GetCodeOffsetByOffset(int iOffset)
		{
		    int index = FindByOffset(iOffset);
			if (index != -1)
			{
				Debug.Assert(index < _slSignatures.Count);
				return iOffset - (int)_slSignatures.GetKey(index);
			}
			return -1;
		}
		/// <summary>
		/// Builds a display name for the unit containing iOffset, or returns String.Empty when no
		/// entry starts at or below it.
		/// </summary>
		public string GetNameByOffset(int iOffset)
		{
		    int index = FindByOffset(iOffset);
			if (index != -1)
			{
				Debug.Assert(index < _slSignatures.Count);
			    ISignature isTemp = (ISignature)_slSignatures.GetByIndex(index);
				Debug.Assert(isTemp != null);
                Debug.Assert(_comcon != null);
			    string org = isTemp.OrgName;
                // A unit from a library is shown as OrgName@LibraryPath.
                if (!String.IsNullOrEmpty(isTemp.LibraryPath))
			    {
			        org = String.Format("{0}@{1}", isTemp.OrgName, isTemp.LibraryPath);
			    }
                // A unit with a parent is prefixed with the parent's OrgName, giving for example
                // FB.M or FB.M@lib. The parent is looked up in the compile context, not in this
                // list.
                if (isTemp.ParentObjectGuid != Guid.Empty)
                    return String.Format("{0}.{1}", _comcon.GetSignature(isTemp.ParentObjectGuid).OrgName, org);
                else return org;
			}
			return String.Empty;
		}

		public Guid ApplicationGuid
		{
			get
			{
				return _appGuid;
			}
		}

		/// <summary>
		/// Scans the keys linearly in ascending order, recording each key's position. It stops at
		/// the first key above iOffset and steps back one, landing on the last key at or below
		/// iOffset. With keys 100, 200 and 300, an iOffset of 250 yields 1. An iOffset of 50 yields
		/// -1 (0, stepped back). An iOffset of 400 runs through the whole list and yields 2. An
		/// empty list leaves -1.
		/// </summary>
		private int FindByOffset(int iOffset)
		{
			int index = -1;
			foreach (int key in _slSignatures.Keys)
			{
				index = _slSignatures.IndexOfKey(key);
				if (key > iOffset)
				{
					index--;
					break;
				}
			}
			if (index < _slSignatures.Count)
			{
				return index;
			}
			return -1;
		}

        /// <summary>
        /// Adds one entry per signature whose compiled POU has code, keyed by the code's location
        /// offset, then does the same for its sub-signatures. Main signatures are added even when
        /// their code size is zero. SortedList.Add throws ArgumentException on a repeated key.
        /// </summary>
        private void FillList()
        {
            _comcon = AP.LanguageModelMgr.GetCompileContext(_appGuid);
            // Without a compile context, every lookup later returns -1 or String.Empty.
            if (_comcon == null)
            {
                return;
            }
            foreach (ISignature sigMain in _comcon.AllSignatures)
            {
                ICompiledPOU cpouMain = _comcon.GetCompiledPOUById(sigMain.Id);
                if (cpouMain != null && cpouMain.CompiledCode != null)
                {
                    _slSignatures.Add(cpouMain.CompiledCode.Location.Offset, sigMain);
                }

                foreach (ISignature sigSub in sigMain.SubSignatures)
                {
                    ICompiledPOU cpouSubPast = _comcon.GetCompiledPOUById(sigSub.Id);
                    // A sub-signature without code may share its offset with another POU, so it
                    // gets no entry; the duplicate key would abort the fill.
                    if (cpouSubPast != null && cpouSubPast.CompiledCode != null && cpouSubPast.CompiledCode.CodeSize != 0)
                    {
                        _slSignatures.Add(cpouSubPast.CompiledCode.Location.Offset, sigSub);
                    }
                }

            }
        }

	}

	internal class Strings
	{
	}

	/// <summary>
	/// Command to compile an application
	/// </summary>
	[TypeGuidAttribute("{78005826-E279-4A76-B9C0-6B00372A9EC3}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
	public class OnlineChangeForActiveApplicationCommand : PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region IStandardCommand Members

		/// <summary>
		/// The command holds no state, so nothing needs to be set up or released when it joins or
		/// leaves the UI.
		/// </summary>
		public void AddedToUI()
		{
			// NOP
		}

		public void RemovedFromUI()
		{
			// NOP
		}

		/// <summary>
		/// Create batch command arguments.
		/// </summary>
		/// <returns>Arguments as array of strings.</returns>
		public string[] CreateBatchArguments()
		{
			// The command takes no arguments, so an empty array is what ExecuteBatch accepts.
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		/// <summary>
		/// Both icons resolve to null, so the command is shown without an image.
		/// </summary>
		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return "NUR FÜR MICH: ZUM ONLINE CHANGE CODE GENERIEREN OHNE TARGET"; }
		}

		/// <summary>
		/// Available in menus and toolbars, but never in a context menu.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string Name
		{
			get { return "TODO: CHANGE ONLINE"; }
		}

		/// <summary>
		/// ExecuteBatch reads ActiveApplicationGuid without checking it, so it relies on this
		/// state.
		/// </summary>
		public bool Enabled
		{
			get { return CommandHelper.ActiveApplicationGuid != System.Guid.Empty; }
		}

		/// <summary>
		/// Generates code for the active application with both flags set. The next command makes
		/// the same call with the second flag cleared, after clearing the download context.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException(nameof(arguments));
			if (arguments.Length != 0)
				throw new PELTELOR.ElreVia.Core.Commands.BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			// Debug.Assert checks only in debug builds; release builds continue with whatever
			// application is active.
			Debug.Assert(CommandHelper.ApplicationName != CommandHelper.NoActiveApplication);
			CommandHelper.GenerateCode(CommandHelper.ActiveApplicationGuid, true, true);
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// A fixed category GUID, unlike the other commands here, which use
		/// CommandHelper.BuildCommandCategory.
		/// </summary>
		public Guid Category
		{
			get { return new Guid("{414200CE-C35B-4217-93A1-2D86F73732B0}"); }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Identifies the command in batch mode and is also passed to the too-many-arguments
		/// exception.
		/// </summary>
		private static readonly string[] BATCH_COMMAND  = new string[] { "project", "onlinechangeactiveapp" };

		#endregion IStandardCommand Members
	}

	/// <summary>
	/// Command to compile an application
	/// </summary>
	[TypeGuidAttribute("{9CF89AD8-A309-4BA2-B868-933B641946E0}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
	public class GenerateCodeForActiveApplicationCommand : PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region IStandardCommand Members

		public void AddedToUI()
		{
			// NOP
		}

		public void RemovedFromUI()
		{
			// NOP
		}

		/// <summary>
		/// Create batch command arguments.
		/// </summary>
		/// <returns>Arguments as array of strings.</returns>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return "NUR FÜR MICH: ZUM ÜBERSETZEN OHNE TARGET UND ZUM GENERIEREN VON INFO FÜR DEN LMBROWSER"; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string Name
		{
			get { return "TODO: GENERIERE CODE MIT DISASSEMBLY"; }
		}

		public bool Enabled
		{
			get { return CommandHelper.ActiveApplicationGuid != System.Guid.Empty; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new PELTELOR.ElreVia.Core.Commands.BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			// Clearing comes before GenerateCode, so generation runs without the download context
			// that was stored before.
			AP.LanguageModelMgr.ClearDownloadContext(CommandHelper.ActiveApplicationGuid);
			Debug.Assert(CommandHelper.ApplicationName != CommandHelper.NoActiveApplication);
			// Same call as the online change command except for the second argument.
			CommandHelper.GenerateCode(CommandHelper.ActiveApplicationGuid, false, true);
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// The category <em>Build commands</em>.
		/// </summary>
		public Guid Category
		{
			// Groups the command with the build commands.
			get { return CommandHelper.BuildCommandCategory; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		private static readonly string[] BATCH_COMMAND  = new string[] { "project", "generatecodeactiveapp" };

		#endregion IStandardCommand Members
	}

	[TypeGuidAttribute("{8A25C86B-9C5A-4528-B216-1992B4F87D24}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
	public class UpdateDownloadContext : PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region IStandardCommand Members

		public void AddedToUI()
		{
			// NOP
		}

		public void RemovedFromUI()
		{
			// NOP
		}

		/// <summary>
		/// Create batch command arguments.
		/// </summary>
		/// <returns>Arguments as array of strings.</returns>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return "NUR FÜR MICH: ZUM SCHREIBEN DES DOWNLOADCONTEXTS AUF PLATTE"; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string Name
		{
			get { return "UPDATE DOWNLOAD CONTEXT"; }
		}

		public bool Enabled
		{
			get { return CommandHelper.ActiveApplicationGuid != System.Guid.Empty; }
		}

		/// <summary>
		/// Any exception, including invalid arguments, is passed on to the caller.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new PELTELOR.ElreVia.Core.Commands.BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			// The whole job is delegated to the language model manager through SystemInstances. No
			// assert on the active application is made first, unlike the other commands.
			PELTELOR.ElreVia.Core.SystemInstances.LanguageModelMgr.UpdateDownloadContext(CommandHelper.ActiveApplicationGuid);
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// The category <em>Build commands</em>.
		/// </summary>
		public Guid Category
		{
			get { return CommandHelper.BuildCommandCategory; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		private static readonly string[] BATCH_COMMAND  = new string[] { "project", "updatedownloadcontext" };

		#endregion IStandardCommand Members
	}

	[TypeGuidAttribute("{4DBABD5C-AECA-4C07-93D0-D2E21732DC08}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
	public class DumpXMLCodeForActiveApplicationCommand : PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region IStandardCommand Members

		public void AddedToUI()
		{
			// NOP
		}

		public void RemovedFromUI()
		{
			// NOP
		}

		/// <summary>
		/// Create batch command arguments.
		/// </summary>
		/// <returns>Arguments as array of strings.</returns>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return "XMLCode für Modultests"; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string Name
		{
			get { return "Generate XML Code of active application"; }
		}

		public bool Enabled
		{
			get { return CommandHelper.ActiveApplicationGuid != System.Guid.Empty; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new PELTELOR.ElreVia.Core.Commands.BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			Debug.Assert(CommandHelper.ApplicationName != CommandHelper.NoActiveApplication);
		    // Clipboard.SetText throws ArgumentNullException for a null or empty string and needs
		    // an STA thread. An empty dump, or a call from a worker thread, therefore fails here.
		    Clipboard.SetText(CommandHelper.DumpXMLCode(CommandHelper.ActiveApplicationGuid));
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// The category <em>Build commands</em>.
		/// </summary>
		public Guid Category
		{
			get { return CommandHelper.BuildCommandCategory; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// Registered under "browser" rather than "project", as is the unit test command below.
		/// </summary>
		private static readonly string[] BATCH_COMMAND  = new string[] { "browser", "dumpXML" };

		#endregion IStandardCommand Members
	}

	[TypeGuidAttribute("{BDA505E2-ED4D-4DF6-B1F5-4470693E09C9}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
	public class CreateUnitTestForActiveApplicationCommand : PELTELOR.ElreVia.Core.Commands.IStandardCommand
	{
		#region IStandardCommand Members

		public void AddedToUI()
		{
			// NOP
		}

		public void RemovedFromUI()
		{
			// NOP
		}

		/// <summary>
		/// Create batch command arguments.
		/// </summary>
		/// <returns>Arguments as array of strings.</returns>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		public string Description
		{
			get { return "Generiere Unittest"; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string Name
		{
			get { return "Generate Unit Test using XML Code of active application"; }
		}

		public bool Enabled
		{
			get { return CommandHelper.ActiveApplicationGuid != System.Guid.Empty; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new PELTELOR.ElreVia.Core.Commands.BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			Debug.Assert(CommandHelper.ApplicationName != CommandHelper.NoActiveApplication);
            // Building the test is left entirely to CommandHelper; nothing is returned or shown
            // here.
            CommandHelper.generateUnitTest(CommandHelper.ActiveApplicationGuid);
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		/// <summary>
		/// The category <em>Build commands</em>.
		/// </summary>
		public Guid Category
		{
			get { return CommandHelper.BuildCommandCategory; }
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		private static readonly string[] BATCH_COMMAND = new string[] { "browser", "createUnitTest" };

		#endregion IStandardCommand Members
	}


}
