/*
 * Tests the text document's line model and its serialization. Insert turns CR LF and a lone CR
 * into LF and keeps per-line ids and tags, while removed lines lose their ids. BeforeSerialize
 * stores the text as a blob plus a line layout checked against that text, and AfterDeserialize
 * takes the ids back only when the check matches. Which project is primary decides how the layout
 * is kept, which the last two tests cover by setting and restoring the host's primary project.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using Xunit;

namespace Product.Tests
{
	public class TextDocumentTests
	{
		/// <summary>
		/// Collects the id of every line in order so that whole id lists can be compared; a line
		/// without an id reads as -1 here.
		/// </summary>
		private static long[] Ids(ITextDocument doc)
		{
			var ids = new long[doc.LineCount];
			for (int i = 0; i < ids.Length; i++)
				ids[i] = doc.GetLineId(i);
			return ids;
		}

		[Fact]
		public void InsertAndRemove_KeepLineOffsetsIdsAndTags()
		{
			var doc = TextDocumentHelpers.Create(Guid.NewGuid(), 1, TextDocumentUseCase.Implementation);
			int edits = 0;
			doc.TextDocumentEdited += (s, e) => edits++;

			doc.Insert(0, "ab\r\ncd\ref");
			Assert.Equal("ab\ncd\nef", doc.Text);
			Assert.Equal(3, doc.LineCount);
			Assert.Equal(new[] { 0, 3, 6 }, new[] { doc.GetLineStartOffset(0), doc.GetLineStartOffset(1), doc.GetLineStartOffset(2) });
			Assert.Equal("cd", doc.GetLineText(1));
			Assert.Equal(2, doc.FindLineByOffset(6));
			long[] ids = Ids(doc);
			// A distinct count of 3 shows that every line got its own id.
			Assert.Equal(3, new HashSet<long>(ids).Count);
			Assert.Equal(1, doc.FindLineById(ids[1]));

			var tag = HostObjectProxy<IArchivable>.Of(new Dictionary<string, object>());
			// The tag sits on the last line, "ef", so the checks below show that it follows the
			// line as the line moves.
			doc.SetLineTag(2, tag);
			// A break typed inside line 0 keeps its id; the new line after it gets a fresh one.
			doc.Insert(1, "X\nY");
			Assert.Equal(new[] { "aX", "Yb", "cd", "ef" }, new[] { doc.GetLineText(0), doc.GetLineText(1), doc.GetLineText(2), doc.GetLineText(3) });
			Assert.Equal(ids[0], doc.GetLineId(0));
			Assert.DoesNotContain(doc.GetLineId(1), ids);
			Assert.Equal(new[] { ids[1], ids[2] }, new[] { doc.GetLineId(2), doc.GetLineId(3) });
			Assert.Same(tag, doc.GetLineTag(3));
			Assert.Equal(3, doc.FindLineById(ids[2]));

			// Removing "cd\n" drops that line and shifts the later ones back.
			doc.Remove(doc.GetLineStartOffset(2), 3);
			Assert.Equal("aX\nYb\nef", doc.Text);
			Assert.Equal(ids[2], doc.GetLineId(2));
			Assert.Equal(8, doc.GetLineEndOffset(2) - 1);
			Assert.Same(tag, doc.GetLineTag(2));
			Assert.Equal(-1, doc.FindLineById(ids[1]));
			// Two inserts and one remove raised three edits; the count is taken before the failing
			// remove below.
			Assert.Equal(3, edits);
			// Offset 7 plus length 5 runs past the end of the 8-character text.
			Assert.Throws<ArgumentOutOfRangeException>(() => doc.Remove(7, 5));
		}

		[Fact]
		public void Serialization_StoresTheTextAsBlobAndTheLineLayoutAsCheckedJson()
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			projects.PrimaryProject = new HostProject { Handle = 41 };
			try
			{
				Guid objectGuid = Guid.NewGuid();
				var doc = TextDocumentHelpers.Create(objectGuid, 41, TextDocumentUseCase.Implementation);
				doc.Text = "x := 1;\ny := 2;";
				long[] ids = Ids(doc);
				var stored = (GenericObject2)doc;
				stored.BeforeSerialize();
				// The auxiliary entry is named after the object GUID with "_Impl_LineIds"
				// appended, under project handle 41.
				Assert.True(objectMgr.ExistsAuxiliaryFileEntry(41, objectGuid + "_Impl_LineIds"));
				var values = new Dictionary<string, object>();
				foreach (string name in stored.SerializableValueNames)
					values[name] = stored.GetSerializableValue(name, null, null);
				Assert.Equal("x := 1;\ny := 2;", values["TextBlobForSerialisation"]);

				var loaded = (GenericObject2)ComponentManager.Singleton.CreateInstance(TextDocumentHelpers.TextDocumentGuid);
				foreach (var pair in values)
					loaded.SetSerializableValue(pair.Key, pair.Value, null, null);
				loaded.AfterDeserialize();
				Assert.Equal("x := 1;\ny := 2;", ((ITextDocument)loaded).Text);
				Assert.Equal(ids, Ids((ITextDocument)loaded));

				// A layout whose hash belongs to other text is not taken: the lines get no ids.
				var changed = (GenericObject2)ComponentManager.Singleton.CreateInstance(TextDocumentHelpers.TextDocumentGuid);
				// Only the last digit differs from the stored text, which is enough for the layout
				// to be rejected.
				changed.SetSerializableValue("TextBlobForSerialisation", "x := 1;\ny := 3;", null, null);
				changed.SetSerializableValue("LineInfoPersistence", values["LineInfoPersistence"], null, null);
				changed.AfterDeserialize();
				Assert.Equal(new[] { -1L, -1L }, Ids((ITextDocument)changed));
			}
			finally
			{
				projects.PrimaryProject = null;
			}
		}

		[Fact]
		public void Serialization_OutsideThePrimaryProjectKeepsOnlyTheImplementationLayoutInMemory()
		{
			// Another project is the primary one, whatever projects earlier tests left open.
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject primary = projects.PrimaryProject;
			projects.PrimaryProject = new HostProject { Handle = 41 };
			try
			{
				var implementation = TextDocumentHelpers.Create(Guid.NewGuid(), 99, TextDocumentUseCase.Implementation);
				var declaration = TextDocumentHelpers.Create(Guid.NewGuid(), 99, TextDocumentUseCase.Declaration);
				foreach (var doc in new[] { implementation, declaration })
				{
					doc.Text = "a\nb";
					var stored = (GenericObject2)doc;
					stored.BeforeSerialize();
					var loaded = (GenericObject2)ComponentManager.Singleton.CreateInstance(TextDocumentHelpers.TextDocumentGuid);
					foreach (string name in stored.SerializableValueNames)
						loaded.SetSerializableValue(name, stored.GetSerializableValue(name, null, null), null, null);
					loaded.AfterDeserialize();
					// With handle 99 outside primary project 41, only the implementation
					// document's ids survive the round trip; the declaration's lines come back as
					// -1.
					long[] expected = doc == implementation ? Ids(doc) : new[] { -1L, -1L };
					Assert.Equal(expected, Ids((ITextDocument)loaded));
				}
			}
			finally
			{
				projects.PrimaryProject = primary;
			}
		}
	}
}
