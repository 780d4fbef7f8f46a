/*
 * Checks the snippet the provider builds from a text document. Lines that start outside a comment
 * get a {p id} marker carrying the document's line id, and the line ending depends on the compiler
 * version. The shared compiler version is restored in finally.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.STSnippetProvider;
using PELTELOR.ElreVia.TextDocument;
using Xunit;

namespace Product.Tests
{
	public class STSnippetProviderTests
	{
		[Fact]
		public void Snippet_MarksEachLineOutsideCommentsWithItsIdAndEndsLinesByCompilerVersion()
		{
			var provider = ComponentManager.Singleton.CreateInstance<ISTSnippetProvider>(new Guid("{A74FEBE2-C68C-48be-868E-A2DBD099AD27}"));
			// The second line continues the comment opened on the first, so it carries no marker.
			var versions = (HostCompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager6>();
			var scanner = HostObjectProxy<IScanner>.Of(new Dictionary<string, object>());
			var doc = TextDocumentHelpers.Create(Guid.NewGuid(), 1, TextDocumentUseCase.Implementation);
			// The 'x(*' sits inside a string literal, so it opens no comment, and the third line
			// is marked again.
			doc.Text = "a := 1; (* open\nstill *) b := 'x(*';\nc := 3;";
			long id0 = doc.GetLineId(0), id2 = doc.GetLineId(2);
			Version old = versions.CompilerVersion;
			try
			{
				versions.CompilerVersion = new Version(3, 5, 17, 0);
				Assert.Equal($"{{p {id0}}}a := 1; (* open\nstill *) b := 'x(*';\n{{p {id2}}}c := 3;\n", provider.GetLanguageModelSnippet(doc, scanner));

				versions.CompilerVersion = new Version(3, 5, 16, 90);
				string nl = Environment.NewLine;
				Assert.Equal($"{{p {id0}}}a := 1; (* open{nl}still *) b := 'x(*';{nl}{{p {id2}}}c := 3;{nl}", provider.GetLanguageModelSnippet(doc, scanner));
			}
			finally
			{
				versions.CompilerVersion = old;
			}
		}
	}
}
