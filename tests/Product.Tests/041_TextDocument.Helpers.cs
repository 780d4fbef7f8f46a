using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace Product.Tests
{
	// An object of the host's that only answers the property values it is given; it stays whole
	// when the host interface gains members (the proxy is 097's LmObject).
	public static class HostObjectProxy<T>
	{
		public static T Of(IDictionary<string, object> values) => LmObject.Of<T>(values);
	}

	// The id generator that the owning object hands to its text document.
	public class CountingIdGenerator : IUniqueIdGenerator
	{
		private readonly HashSet<long> _used = new HashSet<long>();
		private long _next = 100;

		public long GetNext(bool bUse)
		{
			while (_used.Contains(_next))
				_next++;
			if (bUse)
				_used.Add(_next);
			return _next;
		}

		public void Use(long nId) => _used.Add(nId);
	}

	public static class TextDocumentHelpers
	{
		public static readonly Guid TextDocumentGuid = new Guid("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}");

		// Creates the text document by its type guid and initializes it as its owning object does.
		public static ITextDocument3 Create(Guid objectGuid, int nProjectHandle, TextDocumentUseCase useCase)
		{
			var doc = ComponentManager.Singleton.CreateInstance<ITextDocument3>(TextDocumentGuid);
			var meta = HostObjectProxy<IMetaObject>.Of(new Dictionary<string, object> { ["ObjectGuid"] = objectGuid, ["ProjectHandle"] = nProjectHandle });
			var owner = HostObjectProxy<IObject>.Of(new Dictionary<string, object> { ["MetaObject"] = meta, ["UniqueIdGenerator"] = new CountingIdGenerator() });
			doc.Initialize(new TextDocumentInitializationContext(owner, useCase));
			return doc;
		}
	}
}
