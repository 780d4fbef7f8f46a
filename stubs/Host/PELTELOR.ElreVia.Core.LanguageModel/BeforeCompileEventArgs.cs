// Stands in for the host framework's BeforeCompileEventArgs: it collects the messages that are added to it.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class BeforeCompileEventArgs : CompileEventArgs
	{
		private readonly System.Collections.Generic.List<PELTELOR.ElreVia.Core.Messages.IMessage> _messages = new System.Collections.Generic.List<PELTELOR.ElreVia.Core.Messages.IMessage>();

		public BeforeCompileEventArgs(Guid applicationGuid)
			: base(applicationGuid)
		{
		}

		public void AddMessage(PELTELOR.ElreVia.Core.Messages.IMessage message)
		{
			_messages.Add(message);
		}

		public PELTELOR.ElreVia.Core.Messages.IMessage[] Messages
		{
			get { return _messages.ToArray(); }
		}
	}
}
