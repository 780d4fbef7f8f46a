using System;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.PlugInManagement;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.TextDocument
{
    [TypeGuid("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}")]
    [StorageVersion("3.3.0.0")]
    public class TextDocument : GenericObject2, ITextDocument3
    {
        private readonly Content _content = new Content();
        /// <summary>
        /// Reused by InternalInsert to collect the positions of '\n' in the inserted text.
        /// </summary>
        private readonly LList<int> _tempList = new LList<int>();

        const string AUXFILE_POSTFIX_DECLARATION = "_Decl_LineIds";
        const string AUXFILE_POSTFIX_IMPLEMENTATION = "_Impl_LineIds";
        private readonly object _lockVolatileLineInfos = new object();
        /// <summary>
        /// Identifies the plugin whose version constraint in the project profile decides the
        /// serialization format.
        /// </summary>
        private readonly Guid GUID_OUR_PLUGIN = new Guid("{06876139-91D7-4c06-91CC-A27B856619C5}");
        private readonly Version VERSION_3_5_18_0 = new Version(3, 5, 18, 0);

        [DefaultSerialization("TextBlobForSerialisation")]
        [StorageVersion("3.5.18.0")]
        [DefaultDuplication(DuplicationMethod.CloneReference)]
        [StorageDefaultValue(null)]
        private string _textBlobForSerialisation;

        /// <summary>
        /// Holds only the auxiliary storage name, not the line data itself.
        /// </summary>
        [DefaultSerialization("LineInfoPersistence")]
        [StorageVersion("3.5.18.0")]
        [DefaultDuplication(DuplicationMethod.CloneReference)]
        [StorageDefaultValue(null)]
        private string _lineInfoStorage;

        private LineInfo _lineInfo;

        public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
        {
            LineInfo.SetUniqueIdGenerator(idGen);
        }

        #region ITextDocument methods
        /// <summary>
        /// Registers the owner's id generator with LineInfo, which also fills in missing line ids
        /// and replaces duplicates.
        /// </summary>
        public void Initialize(TextDocumentInitializationContext initializationContext)
        {
            OwnerObject = initializationContext.OwnerObject;
            UseCase = initializationContext.UseCase;
            LineInfo.SetUniqueIdGenerator(OwnerObject.UniqueIdGenerator);
        }

        private IObject OwnerObject { get; set; }

        private TextDocumentUseCase UseCase { get; set; }

        const string SERIALISATION_TEXT_BLOB = "TextBlobForSerialisation";
        const string SERIALISATION_LINE_INFO_PERSISTENCE = "LineInfoPersistence";

        /// <summary>
        /// Created lazily; UpdateAllText can also swap in a fresh instance.
        /// </summary>
        private LineInfo LineInfo
        {
            get
            {
                if (_lineInfo == null)
                {
                    _lineInfo = new LineInfo();
                }

                return _lineInfo;
            }
        }

        /// <summary>
        /// Returns only the legacy TextLines value when a primary project exists, its profile can
        /// be read, and the resolved plugin version is below 3.5.18.0. Otherwise it returns the
        /// blob and the storage name.
        /// </summary>
        public override string[] SerializableValueNames
        {
            get
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.GetProfile(out var profile, out var _))
                {
                    if (this.GetTargetVersion(profile) < VERSION_3_5_18_0)
                        return new string[] { SERIALIZATION_TEXT_LINES };
                }
                return new[] { SERIALISATION_TEXT_BLOB, SERIALISATION_LINE_INFO_PERSISTENCE };
            }
        }

        /// <summary>
        /// Starts from 3.5.18.0. An exact constraint yields its own version, and any other
        /// constraint is resolved against the plugin versions in the plugin cache. With no
        /// constraint or no cached versions, the default stands.
        /// </summary>
        public Version GetTargetVersion(Profile profile)
        {
            var result = VERSION_3_5_18_0;

            VersionConstraint opConstraint = profile.GetVersionConstraint(this.GUID_OUR_PLUGIN);
            ExactVersionConstraint exactVersionConstraint = opConstraint as ExactVersionConstraint;
            if (exactVersionConstraint != null)
            {
                result = exactVersionConstraint.Version;
            }
            else if (opConstraint != null)
            {
                var availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(this.GUID_OUR_PLUGIN);
                if (availableVersions != null)
                {
                    result = opConstraint.FindVersionFast(availableVersions);
                }
            }

            return result;
        }

        public override void BeforeSerialize()
        {
            base.BeforeSerialize();
            _textBlobForSerialisation = Text;

            // Without an owner object guid there is no storage name, so only the text blob is
            // prepared and _lineInfoStorage keeps its previous value.
            if (OwnerObject == null|| OwnerObject.MetaObject == null || OwnerObject.MetaObject.ObjectGuid == Guid.Empty)
            {
                return;
            }
            _lineInfoStorage = CreateLineInfoStorageFileName(OwnerObject.MetaObject.ObjectGuid, this.UseCase);

            try
            {
                JsonLineInfo toveryMuchMem = LineInfo.GetCurrent();
                // The hash ties the stored line info to this exact text.
                toveryMuchMem.Hash = JsonLineInfo.ComputeHash(_textBlobForSerialisation);
                string value = JsonConvert.SerializeObject(toveryMuchMem);

                // Auxiliary files are written only for objects of the primary project.
                // Implementation documents elsewhere park the JSON in LineInfo.VolatileLineInfos
                // under the same name; declaration documents there store none.
                if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == OwnerObject.MetaObject.ProjectHandle)
                {
                    using (var stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(value)))
                    {
                        APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, _lineInfoStorage, stream);
                    }
                }
                else if (this.UseCase == TextDocumentUseCase.Implementation)
                {
                    lock (_lockVolatileLineInfos)
                        LineInfo.VolatileLineInfos[_lineInfoStorage] = value;
                }
            } catch (Exception e)
            {
                // Failures only reach debug output, and the blob set above is still serialized.
                Debug.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Any use case other than Declaration gets the implementation suffix.
        /// </summary>
        private string CreateLineInfoStorageFileName(Guid objectGuid, TextDocumentUseCase useCase)
        {
            if (useCase == TextDocumentUseCase.Declaration)
            {
                return objectGuid.ToString() + AUXFILE_POSTFIX_DECLARATION;
            }
            // assume: if (useCase == TextDocumentUseCase.Implementation)
            return objectGuid.ToString() + AUXFILE_POSTFIX_IMPLEMENTATION;
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            UpdateAllText();
        }

        public override void AfterClone()
        {
            base.AfterClone();
            UpdateAllText();
        }

        private void UpdateAllText()
        {
            // Runs only when a text blob was deserialized or cloned, and clears the blob
            // afterwards so the text is rebuilt once.
            try
            {
                if (_textBlobForSerialisation != null)
                {
                    // Clear resets only the characters; the branches below decide what happens to
                    // the line info.
                    Clear();
                    JsonLineInfo toveryMuchMem;
                    lock (_lockVolatileLineInfos)
                    {
                        // Line info found for this name and text replaces the current one. The
                        // text then goes into the buffer alone, because offsets and ids are
                        // already known.
                        if (JsonLineInfo.TryReadingLineInfoFromStorage(_lineInfoStorage, _textBlobForSerialisation, out toveryMuchMem))
                        {
                            LineInfo.UpdateInfo(toveryMuchMem);
                            InternalInsert(0, _textBlobForSerialisation, false, false);
                        }
                        else if (_lineInfoStorage != null && LineInfo.VolatileLineInfos.ContainsKey(_lineInfoStorage) && !string.IsNullOrEmpty(LineInfo.VolatileLineInfos[_lineInfoStorage]))
                        {
                            // A parked volatile entry is used the same way, then removed so only
                            // one document consumes it.
                            LineInfo.UpdateInfo(JsonConvert.DeserializeObject<JsonLineInfo>(LineInfo.VolatileLineInfos[_lineInfoStorage]));
                            InternalInsert(0, _textBlobForSerialisation, false, false);
                            // if called once - it's OK
                            LineInfo.VolatileLineInfos.Remove(_lineInfoStorage);
                        }
                        else
                        {
                            // With neither source available, line offsets are recomputed from the
                            // text and no line ids are generated.
                            _lineInfo = new LineInfo();
                            InternalInsert(0, _textBlobForSerialisation, false);
                        }
                    }    
                    _textBlobForSerialisation = null;
                }
            }
            catch(Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Generates ids for new lines, and raises TextDocumentEdited even when stText is empty and
        /// nothing changed.
        /// </summary>
        public void Insert(int nOffset, string stText)
        {
            InternalInsert(nOffset, stText, true);
            this.OnTextDocumentEdited(EventArgs.Empty);
        }

        public void AppendEmptyLine(long nLineId)
        {
            // Appending '\n' at the end splits the last line in place, so the generated id lands
            // on the new empty last line and is then replaced by nLineId.
            this.Insert(this.Length, "\n");
            this.LineInfo.SetLineId(this.LineCount - 1, nLineId);
        }

        /// <summary>
        /// Drops the characters only; LineInfo is left untouched.
        /// </summary>
        private void Clear()
        {
            _content.SetContent(new Char[1024], 0);
            _tempList.Clear();
        }

        /// <summary>
        /// When insertLineInfo is false, only the character buffer is filled, for callers that have
        /// already restored the line info.
        /// </summary>
        private void InternalInsert(int nOffset, string stText, bool bGenerateLineIds, bool insertLineInfo = true)
        {
            int nLength;
            int nStartLine;
            int nNumLines;
            int i;

            if (stText == null)
                throw new ArgumentNullException("stText");

            if (nOffset < 0 || nOffset > _content.Length)
                throw new ArgumentOutOfRangeException("nOffset");

            // Carriage returns are normalized to '\n' with CRLF handled first, so "\r\n" becomes
            // one line break rather than two; nLength is measured after this.
            stText = stText.Replace("\r\n", "\n");
            stText = stText.Replace("\r", "\n");

            nLength = stText.Length;

            if (nLength == 0)
                return;

            this._content.Insert(nOffset, stText);
            _tempList.Clear();
            for (i = 0; i < nLength; i++)
                if (stText[i] == '\n')
                    _tempList.Add(i);

            nStartLine = LineInfo.FindLineByOffset(nOffset);
            nNumLines = _tempList.Count;
            if (insertLineInfo) 
                LineInfo.Insert(nStartLine, nOffset, nNumLines, nLength, _tempList, bGenerateLineIds);
        }

        public int Length
        {
            get
            {
                return this._content.Length;
            }
        }

        public string GetLineText(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            return this.GetText(this.GetLineStartOffset(nLine), this.GetLineLength(nLine));
        }

        public int GetLineEndOffset(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            return LineInfo.GetLineEndOffset(nLine);
        }

        public void Remove(int nOffset, int nLength)
        {
            int nStartLine;
            string str;
            int nNumLines = 0;

            if (nOffset < 0 || nLength < 0 || nOffset + nLength > this._content.Length)
                throw new ArgumentOutOfRangeException("nOffset, nLength");

            if (nLength == 0)
                return;

            // The start line and the removed text are read before the buffer changes; the number
            // of '\n' in that text is the number of lines that disappear.
            nStartLine = LineInfo.FindLineByOffset(nOffset);
            str = this._content.GetText(nOffset, nLength);

            for (int i = 0; i < nLength; i++)
                if (str[i] == '\n')
                    nNumLines++;

            this._content.Remove(nOffset, nLength);
            LineInfo.Remove(nStartLine, nOffset, nNumLines, nLength);
            this.OnTextDocumentEdited(EventArgs.Empty);
        }

        public int FindLineByOffset(int nOffset)
        {
            if (nOffset < 0 || nOffset > Length)
                throw new ArgumentOutOfRangeException("nOffset");

            return LineInfo.FindLineByOffset(nOffset);
        }

        public int GetLineStartOffset(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            if (nLine == 0)
                return 0;

            // A line starts where the previous line's end offset points, just past its '\n'.
            return LineInfo.GetLineEndOffset(nLine - 1);
        }

        public string GetText(int nOffset, int nLength)
        {
            if (nOffset < 0 || nLength < 0 || nOffset + nLength > this._content.Length)
                throw new ArgumentOutOfRangeException("nOffset, nLength");

            return this._content.GetText(nOffset, nLength);
        }

        public int GetLineLength(int nLine)
        {
            return this.GetLineEndOffset(nLine) - this.GetLineStartOffset(nLine) - 1;
        }

        public string Text
        {
            get 
            { 
                return this.GetText(0, this.Length); 
            }
            set
            {
                // Removes everything, then inserts with new line ids, so listeners see one or two
                // edit events.
                this.Remove(0, this.Length);
                this.Insert(0, value);
            }
        }

        public int LineCount
        {
            get
            {
                return LineInfo.LineCount;
            }
        }

        public int FindLineById(long nLineId)
        {
            return LineInfo.FindLineById(nLineId);
        }

        public IArchivable GetLineTag(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            return LineInfo.GetLineTag(nLine);
        }

        public void SetLineTag(int nLine, IArchivable value)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            LineInfo.SetLineTag(nLine, value);
        }

        public long GetLineId(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            return LineInfo.GetLineId(nLine);
        }

        const string SERIALIZATION_TEXT_LINES = "TextLines";

        [DefaultSerialization(SERIALIZATION_TEXT_LINES)]
        [StorageVersion("3.3.0.0-3.5.17.999")]
        [DefaultDuplication(DuplicationMethod.CloneReference)]
        [StorageDefaultValue(null)]
        public TextLine[] TextLines
        {
            get
            {
                var nLines = LineCount;
                var textLines = new TextLine[nLines];

                for (int i = 0; i < nLines; i++)
                {
                    textLines[i] = new TextLine();
                    textLines[i]._nId = GetLineId(i);
                    textLines[i]._tag = GetLineTag(i);
                    // GetLineText already excludes the line break; the trim strips any CR or LF
                    // left at the ends.
                    textLines[i]._stText = GetLineText(i).Trim(new char[] { '\r', '\n' });
                }

                return textLines;                
            }
            set
            {
                // Clearing leaves a single empty line. Each appended entry then becomes line i, so
                // its stored id and tag can be set right after it is appended.
                Text = string.Empty;

                if (value != null)
                {
                    for (var i = 0; i < value.Length; i++)
                    {
                        AppendLine(value[i]._stText, (i == (value.Length - 1)));
                        SetLineId(i, value[i]._nId);
                        SetLineTag(i, value[i]._tag);
                    }
                }
            }
        }

        private void AppendLine(string stText, bool bLastLine)
        {
            // CR and LF inside an entry become '_', so one entry yields exactly one line; every
            // line but the last gets a trailing '\n'. No ids are generated here, since the caller
            // sets them.
            stText = stText.Trim(new char[]{'\r', '\n'});
            stText = stText.Replace('\r', '_');
            stText = stText.Replace('\n', '_');
            if(!bLastLine)
                stText += '\n';

            InternalInsert(Length, stText, false);
        }
        #endregion

        public void SetLineId(int nLine, long nId)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            LineInfo.SetLineId(nLine, nId);
        }

        protected virtual void OnTextDocumentEdited(EventArgs e)
        {
            if (this.TextDocumentEdited != null)
                this.TextDocumentEdited(this, e);
        }

        public event EventHandler TextDocumentEdited;
    }

    /// <summary>
    /// Serialized record of one line for the legacy TextLines format: its id, its tag, and its text
    /// without the line break.
    /// </summary>
    [TypeGuid("{A5DE0B0B-1CB5-4913-AC21-9D70293EC00D}")]
    [StorageVersion("3.3.0.0")]
    public class TextLine : GenericObject2
    {
        [DefaultSerialization("Id")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public long _nId;

        [DefaultSerialization("Tag")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CloneReference)]
        public IArchivable _tag;

        [DefaultSerialization("Text")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        public string _stText;
    }
}
