/*
 * Tests the standard edit commands (undo, redo, cut, copy, paste, delete and select all), each
 * created by its fixed type GUID. The commands act on the focused control. A focused text box runs
 * them itself; otherwise the frame's active view takes them while the focus lies inside that
 * view's control. The tests show real forms and pump messages so that focus changes take effect,
 * and they share the host frame with other tests through the collection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.EditCommands;
using Xunit;

namespace Product.Tests
{
	[Collection("Host frame")]
	public class EditCommandsTests
	{
		static readonly Guid Undo = new Guid("9ECCAF22-3293-4165-943E-88C2C40B4A58");
		static readonly Guid Redo = new Guid("871B29A1-9E9F-47f9-A5CE-D56C40976743");
		static readonly Guid Cut = new Guid("586FB001-60CA-4dd1-A2F9-F9319EE13C95");
		static readonly Guid Copy = new Guid("E76B8E0B-9247-41e7-93D5-80FE36AF9449");
		static readonly Guid Paste = new Guid("73A7678B-2707-44f6-963B-8A4B3C05A331");
		static readonly Guid Delete = new Guid("C5AAECF0-F55A-4864-871E-4584D1CCC9AF");
		static readonly Guid SelectAll = new Guid("1C36CA5E-E26D-4edc-9AB7-C7D87690C328");

		/// <summary>
		/// Gives the host engine a command manager the first time it is read, so the category
		/// lookup below has a manager to ask.
		/// </summary>
		static HostEngine Engine
		{
			get
			{
				var engine = (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>();
				if (engine.CommandManager == null)
					engine.CommandManager = new HostCommandManager();
				return engine;
			}
		}

		static IStandardCommand Command(Guid guid) => ComponentManager.Singleton.CreateInstance<IStandardCommand>(guid);

		/// <summary>
		/// Puts the container on its top-level form, or on a new form, then shows and activates
		/// that form and focuses the given control. DoEvents lets the focus messages arrive before
		/// the commands read the focus. The caller disposes the returned form.
		/// </summary>
		static Form ShowFocused(Control focus, Control container)
		{
			var form = (Form)container.TopLevelControl ?? new Form();
			if (container != form)
				form.Controls.Add(container);
			form.Show();
			form.Activate();
			focus.Focus();
			Application.DoEvents();
			return form;
		}

		[Fact]
		public void Commands_AreFoundByTypeGuidWithTheirTextsAndRefuseArgumentsAndAMissingFrame()
		{
			Assert.Equal("Clipboard", ComponentManager.Singleton.CreateInstance<ICommandCategory>(EditClipboardCommandCategory.Guid).Text);
			IStandardCommand undo = Command(Undo);
			Assert.Equal(EditUndoRedoCommandCategory.Guid, undo.Category);
			Assert.Equal("Undo", undo.Name);
			Assert.Equal(16, undo.SmallIcon.Width);
			Assert.False(undo.IsVisible(true));
			Assert.Contains(Engine.CommandManager.GetCommands(EditClipboardCommandCategory.Guid), c => c is EditSelectAllCommand);

			Assert.Throws<BatchTooManyArgumentsException>(() => Command(Copy).ExecuteBatch(new[] { "x" }));
			// An empty argument list would need interaction, which batch execution refuses while
			// no frame is set.
			Assert.Throws<BatchInteractiveException>(() => Command(Copy).ExecuteBatch(new string[0]));
		}

		[Fact]
		public void FocusedTextBox_RunsTheCommandsItself()
		{
			var box = new TextBox { Text = "abc def" };
			// Other tests show windows too: the box takes the focus back before each command.
			Func<Guid, IStandardCommand> onBox = g => { box.Focus(); return Command(g); };
			using (Form form = ShowFocused(box, box))
			{
				box.Select(0, 0);
				// Nothing is selected yet, so cut has nothing to take.
				Assert.False(onBox(Cut).Enabled);
				// Paste is always enabled for a text box, so the clipboard commands show in its context menu.
				Assert.True(onBox(Cut).IsVisible(true));
				onBox(SelectAll).ExecuteBatch(new[] { "ignored while a text box has focus" });
				Assert.Equal(7, box.SelectionLength);
				Assert.True(onBox(Copy).Enabled);
				// Delete removes the whole selection made by select all, leaving the box empty.
				onBox(Delete).ExecuteBatch(new string[0]);
				Assert.Equal("", box.Text);
			}
		}

		[Fact]
		public void WithoutAFocusedEditor_TheFocusedActiveViewTakesTheCommand()
		{
			var frame = new HostFrame();
			var button = new Button();
			var outside = new Button();
			var panel = new Panel();
			panel.Controls.Add(button);
			frame.Form.Controls.Add(panel);
			frame.Form.Controls.Add(outside);
			var executed = new List<Guid>();
			frame.ActiveView = LmObject.Of<IView>(new Dictionary<string, object>
			{
				["Control"] = panel,
				["CanExecuteStandardCommand"] = (Func<Guid, bool>)(g => g == Copy),
				["ExecuteStandardCommand"] = (Action<Guid>)executed.Add,
			});
			using (ShowFocused(button, frame.Form))
			{
				Engine.Frame = frame;
				try
				{
					button.Focus();
					// Copy is the only GUID that the view's CanExecuteStandardCommand accepts, so
					// paste stays disabled.
					Assert.True(Command(Copy).Enabled);
					Assert.False(Command(Paste).Enabled);
					Assert.True(Command(Cut).IsVisible(true));
					Assert.False(Command(SelectAll).IsVisible(true));
					// Redo reaches the view's execute delegate even though the view enables only
					// copy.
					Command(Redo).ExecuteBatch(new string[0]);
					Assert.Equal(new[] { Redo }, executed);

					// The view takes commands only while its control holds the focus.
					outside.Focus();
					Command(Undo).ExecuteBatch(new string[0]);
					Assert.Single(executed);
				}
				finally
				{
					Engine.Frame = null;
				}
			}
		}
	}
}
