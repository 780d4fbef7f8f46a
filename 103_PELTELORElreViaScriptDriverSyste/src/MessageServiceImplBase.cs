/*
 * Base for the system script message services. It reads the running script's prompt handling flags
 * from the shared MessageServiceHandler, looks up the answer a script prepared for a message key
 * in Handler.Dictionary, and turns that answer into a PromptResult, a selection array or an option
 * index. It also writes prompts to the executor's script messages. The members are protected, so
 * derived services choose when to use a prepared answer and which Log method to call. An answer of
 * the wrong shape makes the matching TryGet method return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using Lib = PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	/// <summary>
	/// The part that all script message services share: the prompt handling flags of the running script, the
	/// answers it prepared in "system.prompt_answers" (keyed by the message key) and the logging of prompts.
	/// </summary>
	/// <remarks>
	/// An answer is a PromptResult; for a multiple selection a tuple of the PromptResult and the selected items
	/// (or a PromptChoiceFilter); for a choice from options the index, the option text or a MultipleChoiceSelector;
	/// for custom controls a tuple of the PromptResult and a PromptCustomControlValueProvider.
	/// </remarks>
	internal abstract class MessageServiceImplBase
	{
		protected readonly MessageServiceHandler Handler;

		protected MessageServiceImplBase(MessageServiceHandler handler)
		{
			Handler = handler;
		}

		/// <summary>
		/// Each flag is tested on its own with HasFlag, so one handling value may set several of
		/// them; the value is read anew on every access.
		/// </summary>
		protected bool AlwaysForwardPrompts
		{
			get { return Handler.ScriptPromptHandling.HasFlag(Lib.ScriptPromptHandling.AlwaysForwardPrompts); }
		}

		protected bool ForwardUnknownPrompts
		{
			get { return Handler.ScriptPromptHandling.HasFlag(Lib.ScriptPromptHandling.ForwardUnknownPrompts); }
		}

		protected bool LogPrompts
		{
			get { return Handler.ScriptPromptHandling.HasFlag(Lib.ScriptPromptHandling.LogPrompts); }
		}

		#region Prepared answers

		/// <summary>
		/// A null key never matches, so prompts without a message key get no prepared answer.
		/// </summary>
		private bool TryGetAnswer(string stMessageKey, out object answer)
		{
			answer = null;
			return stMessageKey != null && Handler.Dictionary.TryGetValue(stMessageKey, out answer);
		}

		/// <summary>
		/// A non-empty list stands for its first item, and anything else stands for itself.
		/// Example: a list [r, items] with r a PromptResult gives r and true; an empty list or a
		/// plain string gives the default result and false.
		/// </summary>
		private static bool TryGetResult(object answer, out PromptResult promptResult)
		{
			var list = answer as IList<object>;
			object value = list != null && list.Count > 0 ? list[0] : answer;
			promptResult = value is PromptResult ? (PromptResult)value : default(PromptResult);
			return value is PromptResult;
		}

		/// <summary>
		/// Accepts both a bare result and a list headed by one, so an answer prepared for a
		/// selection prompt also answers a plain prompt with the same key.
		/// </summary>
		protected bool TryGetPromptResult(string stMessageKey, out PromptResult promptResult)
		{
			object answer;
			promptResult = default(PromptResult);
			return TryGetAnswer(stMessageKey, out answer) && TryGetResult(answer, out promptResult);
		}

		protected bool TryGetPromptResultAndChoice(string stMessageKey, object[] items, out PromptResult promptResult, out bool[] selection)
		{
			object answer;
			promptResult = default(PromptResult);
			selection = null;
			var list = TryGetAnswer(stMessageKey, out answer) ? answer as IList<object> : null;
			// Needs at least two entries, the first of them a PromptResult; the list itself goes
			// to TryGetResult, which reads its first item.
			if (list == null || list.Count < 2 || !TryGetResult(list, out promptResult))
				return false;

			var filter = list[1] as Lib.PromptChoiceFilter;
			// A string in the second slot is not an IEnumerable<object>, because string enumerates
			// value-type chars, so it is rejected unless it is wrapped in a list.
			var chosen = list[1] as IEnumerable<object>;
			if (filter == null && chosen == null)
				return false;
			// The filter gets each item's string form. Otherwise an item is selected when a chosen
			// value equals the item or its string form. Example: items {1, "b"} with chosen ["1"]
			// give [true, false].
			selection = items.Select(item => filter != null
				? filter(Convert.ToString(item))
				: chosen.Any(c => Equals(c, item) || Equals(c, Convert.ToString(item)))).ToArray();
			return true;
		}

		/// <summary>
		/// An int is taken as the index without a range check. A string becomes its position in
		/// options, -1 if absent, and still counts as found. A MultipleChoiceSelector is called
		/// with the options and its return value used. Any other type gives false and -1.
		/// </summary>
		protected bool TryGetChoice(string stMessageKey, string[] options, out int selectedIndex)
		{
			object answer;
			selectedIndex = -1;
			if (!TryGetAnswer(stMessageKey, out answer))
				return false;
			if (answer is int)
				selectedIndex = (int)answer;
			else if (answer is string)
				selectedIndex = Array.IndexOf(options, (string)answer);
			else if (answer is Lib.MultipleChoiceSelector)
				selectedIndex = ((Lib.MultipleChoiceSelector)answer)(options);
			else
				return false;
			return true;
		}

		protected bool TryGetPromptResultAndCustomControlSelection(string stMessageKey, ref ICustomControlProvider controlProvider, out PromptResult promptResult)
		{
			object answer;
			promptResult = default(PromptResult);
			var list = TryGetAnswer(stMessageKey, out answer) ? answer as IList<object> : null;
			// Checks the count, then the type of the second entry, then the first entry's result,
			// stopping at the first failure.
			return list != null && list.Count >= 2 && list[1] is Lib.PromptCustomControlValueProvider && TryGetResult(list, out promptResult);
		}

		#endregion

		#region Logging

		private void Log(Severity severity, string stText)
		{
			Handler.Executor.AddScriptMessage(severity, stText);
		}

		/// <summary>
		/// Writes only when Handler.LogPromptDetails is set, independent of the LogPrompts flag,
		/// and appends the current stack trace so the log shows which code raised the prompt.
		/// </summary>
		private void LogDetails(string stMessage, string stMessageKey, string stPrompt)
		{
			if (Handler.LogPromptDetails)
				Log(Severity.Information, string.Format("Prompt \"{0}\" (key {1}): {2}{3}{4}", stMessage, stMessageKey, stPrompt, Environment.NewLine, Environment.StackTrace));
		}

		protected void LogPromptDetails(string stMessage, string stMessageKey, PromptChoice choice, PromptResult defaultResult, string stStoredResultKey)
		{
			LogDetails(stMessage, stMessageKey, string.Format("{0}, default {1}, stored result key {2}", choice, defaultResult, stStoredResultKey));
		}

		protected void LogPromptDetailsWithSelectMany(string stMessage, string stMessageKey, object[] items, PromptChoice choice, PromptResult defaultResult)
		{
			LogDetails(stMessage, stMessageKey, string.Format("{0}, default {1}, items {2}", choice, defaultResult, string.Join(", ", items)));
		}

		protected void LogPromptDetailsWithSelectSingle(string stMessage, string stMessageKey, string[] options, int nInitialSelection)
		{
			LogDetails(stMessage, stMessageKey, string.Format("options {0}, initial selection {1}", string.Join(", ", options), nInitialSelection));
		}

		protected void LogPromptDetailsWithCustomControl(string stMessage, string stMessageKey, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult)
		{
			LogDetails(stMessage, stMessageKey, string.Format("{0}, default {1}, custom controls {2}", choice, defaultResult, controlProvider));
		}

		protected void LogHandledPrompt(Severity severity, string stMessage, PromptResult promptResult)
		{
			Log(severity, string.Format("{0} => {1}", stMessage, promptResult));
		}

		protected void LogHandledPromptWithSelectMany(Severity severity, string stMessage, object[] items, bool[] selection, PromptResult promptResult)
		{
			// Lists only the items whose selection entry is true, matched by position, so
			// selection needs at least as many entries as items.
			Log(severity, string.Format("{0} => {1}: {2}", stMessage, promptResult, string.Join(", ", items.Where((item, i) => selection[i]))));
		}

		protected void LogHandledPromptWithSelectSingle(Severity severity, string stMessage, string[] options, int selectedIndex)
		{
			// Shows the option text for a valid index and the plain number otherwise, for example
			// -1 for an unmatched option.
			Log(severity, string.Format("{0} => {1}", stMessage, selectedIndex >= 0 && selectedIndex < options.Length ? options[selectedIndex] : selectedIndex.ToString()));
		}

		/// <summary>
		/// Writes the same "message =&gt; result" line as LogHandledPrompt.
		/// </summary>
		protected void LogHandledPromptWithCustomControl(Severity severity, string stMessage, ICustomControlProvider controlProvider, PromptResult promptResult)
		{
			LogHandledPrompt(severity, stMessage, promptResult);
		}

		#endregion
	}
}
