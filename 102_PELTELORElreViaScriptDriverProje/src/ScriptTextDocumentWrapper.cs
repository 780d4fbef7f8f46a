/*
 * Gives script code a text document view over a project object and goes back to the object manager
 * on every access. ReadonlyScriptTextDocumentSource checks access, fetches the object for reading
 * and applies its getter, and refuses every write with ObjectReadOnlyException.
 * DefaultScriptTextDocumentSource adds a write cycle: FetchWriteable takes the object for
 * modification after the generated-object protectors agree, and ReleaseWriteable hands it back
 * with or without commit, one cycle at a time. ScriptTextDocument maps the script-facing read and
 * edit calls onto a source, running each edit in its own fetch, change and release cycle.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	internal class ReadonlyScriptTextDocumentSource : IScriptTextDocumentSource
	{
		/// <summary>
		/// Maps the fetched object to one of its text documents.
		/// </summary>
		internal readonly TextDocumentGetter Getter;
		/// <summary>
		/// Its handle and guid are used to look the object up again on each fetch; the object also
		/// appears in error messages.
		/// </summary>
		internal readonly IScriptObject BaseObject;

		public ReadonlyScriptTextDocumentSource(
			IScriptObject baseObject,
			TextDocumentGetter getter)
		{
			Trace.Assert(getter != null);
			Trace.Assert(baseObject != null);
			Getter = getter;
			BaseObject = baseObject;
		}

		/// <summary>
		/// CheckObjectAccess reports a denial by returning an exception rather than throwing it;
		/// null means access is allowed.
		/// </summary>
		protected void CheckReadPermissions()
		{
			var ex = APEnvironment.Engine.CheckObjectAccess(BaseObject.handle, BaseObject.guid, 0);
			if (ex != null)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Every call repeats the permission check and calls GetObjectToRead afresh, so each read
		/// sees the object as it is at that moment.
		/// </summary>
		public PELTELOR.ElreVia.TextDocument.ITextDocument FetchReadable()
		{
			CheckReadPermissions();
			IObject bo = APEnvironment.ObjectMgr.GetObjectToRead(
				BaseObject.handle,
				BaseObject.guid).Object;
			return Getter(bo);
		}

		/// <summary>
		/// Always throws; the name in the exception is null when no meta object stub is found.
		/// </summary>
		public virtual PELTELOR.ElreVia.TextDocument.ITextDocument FetchWriteable()
		{
			string foName = 
				APEnvironment.ObjectMgr.GetMetaObjectStub(BaseObject.handle, BaseObject.guid)?.Name;
			throw new ObjectReadOnlyException(BaseObject.handle, BaseObject.guid, foName);
		}

		public virtual void ReleaseWriteable(bool bCommit)
		{
			string foName =
				APEnvironment.ObjectMgr.GetMetaObjectStub(BaseObject.handle, BaseObject.guid)?.Name;
			throw new ObjectReadOnlyException(BaseObject.handle, BaseObject.guid, foName);
		}
	}

	/// <summary>
	/// Adds writing. _writeable is non-null exactly while a FetchWriteable has not yet been matched
	/// by a ReleaseWriteable.
	/// </summary>
	internal class DefaultScriptTextDocumentSource : ReadonlyScriptTextDocumentSource
	{
		private IMetaObject _writeable;

		public DefaultScriptTextDocumentSource(
			IScriptObject baseObject,
			TextDocumentGetter getter)
			: base(baseObject, getter)
		{
		}


		/// <summary>
		/// The order is permission check, nesting check, protector veto, and only then
		/// GetObjectToModify, so any refusal leaves _writeable null with nothing opened.
		/// </summary>
		public override PELTELOR.ElreVia.TextDocument.ITextDocument FetchWriteable()
		{
			CheckReadPermissions();

			if (_writeable != null)
			{
				throw new InvalidOperationException("GetWriteable() is not nestable!");
			}
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(
				BaseObject.handle, BaseObject.guid);

			// notifie die Generated Object Protectors
			if (mo.Object is IGenerateableObject)
			{
				// One event args object is shared by all protectors in turn; the first one that
				// sets Exception stops the loop, and that exception is thrown.
				MetaObjectCancelEventArgs cnclArgs = new MetaObjectCancelEventArgs(mo);
				foreach(IGeneratedObjectProtector gop in APEnvironment.GeneratedObjectProtectors)
				{
					gop.CheckPermissionToModify(this, cnclArgs);
					if(cnclArgs.Exception != null)
					{
						throw cnclArgs.Exception;
					}
				}
			}

			_writeable = APEnvironment.ObjectMgr.GetObjectToModify(BaseObject.handle, BaseObject.guid);
			IObject o = _writeable.Object;

			return Getter(o);
		}

		/// <summary>
		/// The finally clears _writeable even when SetObject throws, so the source can be fetched
		/// for writing again afterwards.
		/// </summary>
		public override void ReleaseWriteable(bool bCommit)
		{
			if(_writeable == null)
			{
				throw new InvalidOperationException(
					"Trying to release a non-writeable object");
			}

			try
			{
				APEnvironment.ObjectMgr.SetObject(_writeable, bCommit, this);
			}
			finally
			{
				_writeable = null;
			}
		}

		/// <summary>
		/// If a writeable object was never released, the finalizer only queues an error report on
		/// the primary thread; the object itself is not handed back.
		/// </summary>
		~DefaultScriptTextDocumentSource()
		{
			if (_writeable != null)
			{
				// cannot finish gracefully!
				APEnvironment.Engine.InvokeInPrimaryThread(
					new Action(DanglingWriteable), null, false);
			}
		}

		private void DanglingWriteable()
		{
			APEnvironment.MessageService.Error(
				"ScriptDriverProjects: Writeable Text Object was not released: "
				+ BaseObject,
				"DefaultScriptTextDocumentSource.DanglingWriteable",
				this, BaseObject, _writeable, Getter
				);
		}

	}

	/// <summary>
	/// Caches no document: every property and method calls Readable() or opens a new
	/// WriteableWrapper, so each call fetches afresh from the source.
	/// </summary>
	public class ScriptTextDocument : IScriptTextDocument
	{
		private readonly IScriptTextDocumentSource _source;

		internal ScriptTextDocument(IScriptTextDocumentSource source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}
			_source = source;
		}

		private WriteableWrapper Writeable()
		{
			return new WriteableWrapper(_source);
		}

		private PELTELOR.ElreVia.TextDocument.ITextDocument Readable()
		{
			return _source.FetchReadable();
		}


		public int length
		{
			get { return Readable().Length; }
		}

		public int linecount
		{
			get { return Readable().LineCount; }
		}

		public string text
		{
			get { return Readable().Text; }
		}

		/// <summary>
		/// Replaces the whole text in one write cycle.
		/// </summary>
		public void replace(string new_text)
		{
			using (WriteableWrapper wd = Writeable())
			{
				wd.Document.Text = new_text;
				wd.Commit();
			}
		}

		public string get_line(int lineno)
		{
			return Readable().GetLineText(lineno);
		}

		public string get_text(int offset, int length)
		{
			return Readable().GetText(offset, length);
		}

		/// <summary>
		/// The offset is the line's start plus lineoffset; a line starting at 40 with lineoffset 5
		/// is read from offset 45.
		/// </summary>
		public string get_text(int lineno, int lineoffset, int length)
		{
			var doc = Readable();
			int offset = doc.GetLineStartOffset(lineno) + lineoffset;

			return doc.GetText(offset, length);
		}

		/// <summary>
		/// Removes the line's current length at its start offset and inserts the new text at that
		/// same offset.
		/// </summary>
		public void replace_line(int lineno, string line)
		{
			using (WriteableWrapper wd = Writeable())
			{
				int offset = wd.Document.GetLineStartOffset(lineno);
				int length = wd.Document.GetLineLength(lineno);

				wd.Document.Remove(offset, length);
				wd.Document.Insert(offset, line);

				wd.Commit();
			}
		}

		public void append(string text)
		{
			using (WriteableWrapper wd = Writeable())
			{
				// Inserting at the current length puts the text after the last character.
				int offset = wd.Document.Length;
				wd.Document.Insert(offset, text);

				wd.Commit();
			}
		}

		public void insert(int offset, string text)
		{
			using (WriteableWrapper wd = Writeable())
			{
				wd.Document.Insert(offset, text);

				wd.Commit();
			}
		}

		public void insert(int lineno, int lineoffset, string text)
		{
			using (WriteableWrapper wd = Writeable())
			{
				int offset = wd.Document.GetLineStartOffset(lineno) + lineoffset;

				wd.Document.Insert(offset, text);

				wd.Commit();
			}
		}

		public void remove(int offset, int length)
		{
			using (WriteableWrapper wd = Writeable())
			{

				wd.Document.Remove(offset, length);

				wd.Commit();
			}
		}

		public void remove(int lineno, int lineoffset, int length)
		{
			using (WriteableWrapper wd = Writeable())
			{
				int offset = wd.Document.GetLineStartOffset(lineno) + lineoffset;

				wd.Document.Remove(offset, length);

				wd.Commit();
			}
		}

		/// <summary>
		/// Removes, then inserts at the same offset. On "abcdef", replace(2, 2, "XY") removes "cd"
		/// to give "abef", then yields "abXYef".
		/// </summary>
		public void replace(int offset, int length, string newtext)
		{
			using (WriteableWrapper wd = Writeable())
			{
				wd.Document.Remove(offset, length);
				wd.Document.Insert(offset, newtext);

				wd.Commit();
			}
		}

		public void replace(int lineno, int lineoffset, int length, string newtext)
		{
			using (WriteableWrapper wd = Writeable())
			{
				int offset = wd.Document.GetLineStartOffset(lineno) + lineoffset;

				wd.Document.Remove(offset, length);
				wd.Document.Insert(offset, newtext);

				wd.Commit();
			}
		}


		/// <summary>
		/// Holds one write cycle. Document fetches the writeable document from the source on first
		/// use, Commit releases it with commit and Dispose without; when no document is held,
		/// releasing does nothing.
		/// </summary>
		private struct WriteableWrapper : IDisposable
		{
			private PELTELOR.ElreVia.TextDocument.ITextDocument _document;
			private readonly IScriptTextDocumentSource _source;

			internal WriteableWrapper(IScriptTextDocumentSource source)
			{
				_source = source;
				_document = null;
			}

			internal PELTELOR.ElreVia.TextDocument.ITextDocument Document
			{
				get
				{
					if (_document == null)
					{
						_document = _source.FetchWriteable();
					}
					return _document;
				}
			}

			internal void Commit()
			{
				Release(true);
			}

			public void Dispose()
			{
				Release(false);
			}

			/// <summary>
			/// The finally drops the document reference even if ReleaseWriteable throws.
			/// </summary>
			private void Release(bool bCommit)
			{
				if (_document != null)
				{
					try
					{
						_source.ReleaseWriteable(bCommit);
					}
					finally
					{
						_document = null;
					}
				}
			}
		}
	}
}
