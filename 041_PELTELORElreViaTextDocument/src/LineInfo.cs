/*
 * Tracks each line's end offset, numeric id and optional tag in parallel arrays guarded by one
 * lock. An end offset points just past the line's '\n', and the last line counts as if it had one,
 * so an empty text has one line ending at 1. Edits shift every later offset, so Insert and Remove
 * record that shift lazily as a gap: lines from _nGapLine on are stored without _nGapWidth,
 * GetLineEndOffset adds it, and MoveGap folds it into the stored values when the gap moves. Ids
 * come from an injected generator and are found through a cache.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.PlugInManagement;

namespace PELTELOR.ElreVia.TextDocument
{
    [TypeGuid("{6900BA2A-1594-40c5-A85E-C67342274D01}")]
    [StorageVersion("3.3.0.0")]
    public class LineInfo : GenericObject2
    {
        #region variables
        //member variables
        private int[] _endOffsets = new int[] {1};
        private long[] _lineIds = new long[] {ID_INVALID};
        private IArchivable[] _lineTags = new IArchivable[1];
        private int _nLineCount = 1;//counts line breaks + 1!
        /// <summary>
        /// -1 means no pending shift; otherwise lines at or after this index still lack _nGapWidth
        /// in _endOffsets.
        /// </summary>
        private int _nGapLine = -1;
        private int _nGapWidth = 0;

        /// <summary>
        /// Stays null until SetUniqueIdGenerator; Insert throws when asked to generate ids without
        /// it.
        /// </summary>
        private IUniqueIdGenerator _idGen = null;

        // caches
        private LDictionary<long, int> _cachedLineIds = null;

        private static readonly long ID_INVALID = -1L;
        #endregion

        #region lock collections
        private readonly object _lockCollections = new object();
        #endregion

        #region store versions of member fields
        /// <summary>
        /// Static and shared by all instances. Maps a line-info storage name to serialized JSON
        /// that TextDocument could not write to an auxiliary file; an entry is removed once it is
        /// read back.
        /// </summary>
        internal static readonly IDictionary<string, string> VolatileLineInfos = new Dictionary<string, string>();

        /// <summary>
        /// Snapshots the ids, end offsets, line count and gap state under the lock; tags are not
        /// part of the snapshot.
        /// </summary>
        internal JsonLineInfo GetCurrent()
        {
            var i = new JsonLineInfo();

            lock (_lockCollections)
            {
                i.LineIds = _lineIds;
                i.LineCount = _nLineCount;
                i.EndOffsets = _endOffsets;
                i.GapLine = _nGapLine;
                i.GapWidth = _nGapWidth;

                return i;
            }
        }

        internal void UpdateInfo(JsonLineInfo info)
        {
            lock (_lockCollections)
            {
                _lineIds = info.LineIds;
                _nLineCount = info.LineCount;
                _endOffsets = info.EndOffsets;
                _nGapLine = info.GapLine;
                _nGapWidth = info.GapWidth;

                _cachedLineIds = null;
                // Tags are not restored, so every line starts with a null tag in an array with
                // spare room, sized like the growth in Insert.
                _lineTags = new IArchivable[2 * (info.LineCount + 1)];
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Also walks all lines, so the generator learns every existing id and missing or repeated
        /// ids are replaced.
        /// </summary>
        public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
        {
            if (idGen == null)
                throw new ArgumentNullException("idGen");

            _idGen = idGen;
            AssureIdConsistency();
        }

        private void AssureIdConsistency()
        {
            Debug.Assert(_idGen != null);

            lock (_lockCollections)
            {
                // First pass: lines without an id get a new one, and existing ids are reported to
                // the generator through Use.
                for (var i = 0; i < this.LineCount; i++)
                {
                    var id = GetLineId(i);

                    if (id == ID_INVALID)
                    {
                        SetLineId(i, _idGen.GetNext(true));
                    }
                    else
                    {
                        _idGen.Use(id);
                    }
                }

                // Second pass: a line whose id already appeared on an earlier line gets fresh ids
                // until one is unused, so the first occurrence keeps the original id.
                var ids = new LHashSet<long>();
                for (var i = 0; i < this.LineCount; i++)
                {
                    var id = GetLineId(i);
                    if (ids.Contains(id))
                    {
                        id = _idGen.GetNext(true);
                        while (ids.Contains(id))
                        {
                            id = _idGen.GetNext(true);
                        }
                        SetLineId(i, id);
                    }
                    ids.Add(id);
                }
                _cachedLineIds = null;
            }
        }

        public int LineCount
        {
            get
            {
                return _nLineCount;
            }
        }

        /// <summary>
        /// Binary search for the first line whose end offset exceeds nOffset, i.e. the line
        /// containing that offset. For "ab\ncd" (end offsets 3 and 6), offset 3 leaves two
        /// candidates: end[0] = 3 &lt;= 3 and end[1] = 6 &gt; 3, so 1 is returned. An offset equal
        /// to the text length lands on the last line, because that line's end offset is length + 1.
        /// </summary>
        public int FindLineByOffset(int nOffset)
        {
            int nStartIndex = 0;
            int nEndIndex = _nLineCount - 1;
            int nDiff;
            int nSplit;

            while (true)
            {
                nDiff = nEndIndex - nStartIndex;//invariant: nEndIndex >= nStartIndex
                if (nDiff == 0)
                    return (this.GetLineEndOffset(nStartIndex) <= nOffset) ?
                        nStartIndex + 1 : nStartIndex;
                if (nDiff == 1)
                    return (this.GetLineEndOffset(nStartIndex) <= nOffset) ?
                        ((this.GetLineEndOffset(nEndIndex) <= nOffset) ? nEndIndex + 1 : nEndIndex) : nStartIndex;

                nSplit = (nStartIndex + nEndIndex) / 2;

                int val = this.GetLineEndOffset(nSplit);

                // An exact hit means nOffset is the first character after that line's '\n', so the
                // answer is the next line.
                if (val == nOffset)
                {
                    return nSplit + 1;
                }
                else if (val < nOffset)
                {
                    nStartIndex = nSplit + 1;
                }
                else
                {
                    nEndIndex = nSplit - 1;
                }
            }
        }

        public int GetLineEndOffset(int nLine)
        {
            lock (_lockCollections)
            {
                // Lines before the gap line are stored exactly; later ones still need the pending
                // shift added.
                if (_nGapLine == -1 || nLine < _nGapLine)
                    return _endOffsets[nLine];
                return _endOffsets[nLine] + _nGapWidth;
            }
        }

        public long GetLineId(int nLine)
        {
            long ret;

            lock (_lockCollections)
            {
                ret = _lineIds[nLine];
            }

            return ret;
        }

        public IArchivable GetLineTag(int nLine)
        {
            IArchivable ret;

            lock (_lockCollections)
            {
                ret = _lineTags[nLine];
            }

            return ret;
        }

        public void SetLineTag(int nLine, IArchivable tag)
        {
            // Applies the pending shift to lines up to nLine and moves the gap just behind it
            // before writing.
            if (_nGapLine != -1 && nLine >= _nGapLine)
                MoveGap(nLine + 1, 0);
            
            lock (_lockCollections)
            {
                _lineTags[nLine] = tag;
            }
        }

        internal void SetLineId(int nLine, long nId)
        {
            if (_nGapLine != -1 && nLine >= _nGapLine)
                MoveGap(nLine + 1, 0);
            
            lock (_lockCollections)
            {
                _lineIds[nLine] = nId;
                _cachedLineIds = null;//invalidate cache
            }
        }

        public int FindLineById(long nId)
        {
            lock (_lockCollections)
            {
                if (_cachedLineIds != null && _cachedLineIds.ContainsKey(nId))
                {
                    return _cachedLineIds[nId];
                }

                // A cache miss rebuilds the whole id-to-line map while scanning. Repeated lookups
                // then stay cheap until the next id change or gap move. With duplicate ids, both
                // the map and the result hold the last matching line, and -1 means not found.
                _cachedLineIds = new LDictionary<long, int>();
                var retVal = -1;

                for (var i = 0; i < _nLineCount; i++)
                {
                    _cachedLineIds[_lineIds[i]] = i;
                    if (_lineIds[i] == nId)
                    {
                        retVal = i;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// nOffset is where the text went in, nLength is its length, and endOffsets holds the
        /// positions of each '\n' relative to the inserted text. The gap is flushed first so that
        /// shifting and reading neighbours see real offsets. Afterwards MoveGap(lineOffset,
        /// nLength) lazily moves every following line, including the remainder of the split line,
        /// by nLength.
        /// </summary>
        public void Insert(int nStartLine, int nOffset, int nNumLines, int nLength, IList<int> endOffsets, bool bGenerateLineIds)
        {
            int lineOffset = nStartLine + nNumLines;
            if (bGenerateLineIds && _idGen == null)
                throw new InvalidOperationException("Unique ID generator not available.");

            MoveGap(-1, 0);

            lock (_lockCollections)
            {
                if (nNumLines > 0)
                {
                    _nLineCount += nNumLines;

                    // Each array grows to twice the new count plus two whenever it has no slot
                    // left past the last line.
                    if (_endOffsets.Length <= _nLineCount)
                    {
                        int[] newEndOffsets = new int[2 * (_nLineCount + 1)];
                        Array.Copy(_endOffsets, 0, newEndOffsets, 0, _endOffsets.Length);
                        _endOffsets = newEndOffsets;
                    }
                    if (_lineIds.Length <= _nLineCount)
                    {
                        long[] newLineIds = new long[2 * (_nLineCount + 1)];
                        Array.Copy(_lineIds, 0, newLineIds, 0, _lineIds.Length);
                        _lineIds = newLineIds;
                    }
                    if (_lineTags.Length <= _nLineCount)
                    {
                        IArchivable[] newLineTags = new IArchivable[2 * (_nLineCount + 1)];
                        Array.Copy(_lineTags, 0, newLineTags, 0, _lineTags.Length);
                        _lineTags = newLineTags;
                    }

                    // Opens nNumLines slots at nStartLine; the source slots keep their old values
                    // until they are overwritten below.
                    Array.Copy(_endOffsets, nStartLine, _endOffsets, lineOffset,
                        _nLineCount - lineOffset);
                    Array.Copy(_lineIds, nStartLine, _lineIds, lineOffset,
                        _nLineCount - lineOffset);
                    Array.Copy(_lineTags, nStartLine, _lineTags, lineOffset,
                        _nLineCount - lineOffset);

                    for (int i = 0; i < nNumLines; i++)
                    {
                        var newLine = ID_INVALID;
                        if (bGenerateLineIds)
                        {
                            Debug.Assert(_idGen != null);
                            newLine = _idGen.GetNext(true);
                        }
                        // "In place" means a single line break inserted inside a line rather than
                        // at its start. The line keeps its id and tag, and the new id goes to the
                        // line after it. E.g. ids [A, B]: a '\n' inside B gives [A, B, new], while
                        // "x\n" at B's start gives [A, new, B].
                        var bInPlace = (nNumLines == 1) &&
                            (nStartLine == 0 ? nOffset != 0 : nOffset != _endOffsets[nStartLine - 1]);
                        // Absolute end offset. For "x\ny" inserted at offset 4, the '\n' at
                        // relative position 1 makes this line end at 4 + 1 + 1 = 6.
                        _endOffsets[nStartLine + i] = nOffset + endOffsets[i] + 1;
                        if (bInPlace)
                        {
                            _lineIds[nStartLine + i + 1] = newLine;
                            _lineTags[nStartLine + i + 1] = null;
                        }
                        else
                        {
                            _lineIds[nStartLine + i] = newLine;
                            _lineTags[nStartLine + i] = null;
                        }
                    }
                }
                else
                {
                    // Text without line breaks only gives the touched line an id when it has none
                    // and ids are requested.
                    if (GetLineId(nStartLine) == ID_INVALID && bGenerateLineIds)
                    {
                        Debug.Assert(_idGen != null);
                        _lineIds[nStartLine] = _idGen.GetNext(true);
                    }
                }
            }

            MoveGap(lineOffset, nLength);
        }

        /// <summary>
        /// nOffset and nLength describe the deleted text, and nNumLines counts its '\n' characters.
        /// Line nStartLine takes the end offset of the old line where the deletion stopped, and the
        /// final MoveGap lowers that line and every later one by nLength.
        /// </summary>
        public void Remove(int nStartLine, int nOffset, int nNumLines, int nLength)
        {
            lock (_lockCollections)
            {
                int nLineEnd = nStartLine + nNumLines;

                if (nNumLines > 0)
                {
                    MoveGap(-1, 0);
                    _nLineCount -= nNumLines;
                    // In place means the deletion starts inside a line: that line keeps its id and
                    // tag, and the ids of the lines it absorbs are dropped. A deletion starting at
                    // a line start drops the removed lines' ids instead, and the line where the
                    // deletion ends moves up with its own id.
                    bool bInPlace = (nNumLines == 1) &&
                        (nStartLine == 0 ? nOffset != 0 : nOffset != _endOffsets[nStartLine - 1]);

                    Array.Copy(_endOffsets, nLineEnd, _endOffsets, nStartLine, _nLineCount - nStartLine);
                    if (bInPlace)
                    {
                        Array.Copy(_lineIds, nLineEnd + 1, _lineIds, nStartLine + 1, _nLineCount - nStartLine);
                        Array.Copy(_lineTags, nLineEnd + 1, _lineTags, nStartLine + 1, _nLineCount - nStartLine);
                    }
                    else
                    {
                        Array.Copy(_lineIds, nLineEnd, _lineIds, nStartLine, _nLineCount - nStartLine);
                        Array.Copy(_lineTags, nLineEnd, _lineTags, nStartLine, _nLineCount - nStartLine);
                    }
                }
            }

            MoveGap(nStartLine, -nLength);
        }

        /// <summary>
        /// Folds the current shift into the stored offsets between the old and the new gap line. It
        /// then sets the gap so that lines from nNewGapLine on carry the accumulated shift.
        /// nNewGapLine -1 flushes everything, and a gap at LineCount affects no line, so it is
        /// recorded as -1.
        /// </summary>
        private void MoveGap(int nNewGapLine, int nNewGapWidth)
        {
            lock (_lockCollections)
            {
                // invalidate cache
                _cachedLineIds = null;

                if (_nGapLine == -1)
                    _nGapWidth = nNewGapWidth;
                else if (nNewGapLine == -1)
                {
                    for (int i = _nGapLine; i < _nLineCount; i++)
                        _endOffsets[i] = GetLineEndOffset(i);
                    _nGapWidth = nNewGapWidth;
                }
                else if (nNewGapLine < _nGapLine)
                {
                    for (int i = nNewGapLine; i < _nGapLine; i++)
                        _endOffsets[i] = GetLineEndOffset(i) - _nGapWidth;
                    _nGapWidth += nNewGapWidth;
                }
                else
                {
                    // Moving forward or staying put: these lines leave the shifted range, so the
                    // shift is applied to them now and the widths add up.
                    for (int i = _nGapLine; i < nNewGapLine; i++)
                        _endOffsets[i] = GetLineEndOffset(i);
                    _nGapWidth += nNewGapWidth;
                }

                if (nNewGapLine == _nLineCount)
                    _nGapLine = -1;
                else
                    _nGapLine = nNewGapLine;
            }
        }
        #endregion
    }
}
