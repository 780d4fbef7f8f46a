/*
 * Exercises the scripting `system` driver from IronPython source run through a fresh executor. It
 * covers writing and reading script messages, answering prompts from the script's own
 * prompt_answers table, and switching how unanswered prompts reach the host. Both tests load
 * drivers before executing source, because the scripts rely on `system`, PromptResult and
 * PromptChoice. The host's message service is shared state. The second test queues answers there
 * and checks they were all consumed. The first checks that the service is the original one again
 * once the executor is disposed.
 */
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.Exceptions;
using Xunit;

namespace Product.Tests
{
	[Collection("ScriptEngine")]
	public class ScriptDriverSystemTests
	{
		// The engine's own message service, which the scripting one stands in front of while a script runs.
		private static HostMessageService HostMessages => (HostMessageService)ScriptHost.HostEngine.MessageService;

		[Fact]
		public void System_WritesMessagesAndAnswersPromptsFromThePreparedAnswers()
		{
			ScriptHost.Run(() =>
			{
				// Captured before the executor exists so the end of the test can prove that the
				// host's message service is the same object after dispose.
				IMessageService original = ScriptHost.HostEngine.MessageService;
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					// Drivers are loaded before any source runs, as the script below relies on
					// `system` and its prompt types.
					executor.LoadDrivers();
					executor.ExecuteSource(
						"system.write_message(Severity.Warning, 'written')\n" +
						"messages = list(system.get_messages())\n" +
						"system.prompt_answers['Continue'] = PromptResult.Yes\n" +
						"system.process_script_prompts = True\n" +
						"answer = system.ui.prompt('Continue?', PromptChoice.YesNo, PromptResult.No, message_key='Continue')\n");
					// get_messages returns only what this script wrote, so the list holds exactly
					// one item.
					Assert.Equal(new object[] { "written" }, executor.ScriptScope.GetVariable<System.Collections.Generic.IList<object>>("messages"));
					// The prompt's default is No, so Yes can only come from the prepared answer
					// stored under the key 'Continue'.
					Assert.Equal(PromptResult.Yes, executor.ScriptScope.GetVariable<PromptResult>("answer"));
				}
				// An answered prompt does not reach the host, so its text is absent from the
				// host's messages.
				Assert.DoesNotContain(HostMessages.Messages, m => m.Value == "Continue?");
				Assert.Same(original, ScriptHost.HostEngine.MessageService);
			});
		}

		[Fact]
		public void PromptHandling_ForwardsOnlyWhatItIsToldAndRejectsUnansweredSelections()
		{
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					// Two Cancel answers are queued for the host: one for the unknown prompt under
					// ForwardUnknownPrompts and one for the prompt under AlwaysForwardPrompts. The
					// queue must be empty afterwards, which shows nothing else was forwarded.
					HostMessages.PromptAnswers.Enqueue(PromptResult.Cancel);
					HostMessages.PromptAnswers.Enqueue(PromptResult.Cancel);
					executor.ExecuteSource(
						"system.process_script_prompts = True\n" +
						"system.prompt_answers['Known'] = PromptResult.Yes\n" +
						"system.prompt_answers['Pick'] = 'b'\n" +
						"def ask(key): return system.ui.prompt(key + '?', PromptChoice.YesNo, PromptResult.No, message_key=key)\n" +
						"suppressed = (ask('Known'), ask('Unknown'))\n" +
						"system.script_prompt_handling = ScriptPromptHandling.ForwardUnknownPrompts\n" +
						"unknown = (ask('Known'), ask('Unknown'))\n" +
						"system.script_prompt_handling = ScriptPromptHandling.AlwaysForwardPrompts\n" +
						"always = ask('Known')\n" +
						"system.script_prompt_handling = ScriptPromptHandling.SuppressPrompts\n" +
						"picked = system.ui.choose('Pick one', ['a', 'b'], message_key='Pick')[0]\n");
					IScriptScope scope = executor.ScriptScope;
					// Under the initial handling, the unanswered 'Unknown' prompt is not forwarded
					// and falls back to its default, No.
					Assert.Equal(new object[] { PromptResult.Yes, PromptResult.No }, scope.GetVariable<System.Collections.Generic.IList<object>>("suppressed"));
					Assert.Equal(new object[] { PromptResult.Yes, PromptResult.Cancel }, scope.GetVariable<System.Collections.Generic.IList<object>>("unknown"));
					Assert.Equal(PromptResult.Cancel, scope.GetVariable<PromptResult>("always"));
					// choose yields indexes; the prepared answer 'b' is at index 1 of ['a', 'b'].
					Assert.Equal(1, scope.GetVariable<int>("picked"));
					Assert.Empty(HostMessages.PromptAnswers);

					// The scope keeps SuppressPrompts from the previous source, and select_many
					// has no prepared answer under 'Which', so the call raises instead of
					// returning a default.
					var error = Assert.ThrowsAny<System.Exception>(() => executor.ExecuteSource("system.ui.select_many('Which?', PromptChoice.OKCancel, PromptResult.OK, ['a'], message_key='Which')\n"));
					Assert.IsType<ScriptingMissingPromptHandlingException>(error);
				}
			});
		}
	}
}
