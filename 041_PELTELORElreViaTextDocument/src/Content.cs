/*
 * Stores a document's characters as a gap buffer: one char array with an unused stretch between
 * _nGapStart and _nGapEnd kept at the last edit point. Logical offsets skip the gap. Insert and
 * Remove first slide the gap to the edit offset, and GetText maps logical ranges onto the parts
 * before and after it.
 */
using System;

namespace PELTELOR.ElreVia.TextDocument
{
    class Content
    {
        private int _nGapStart = 0;
        private int _nGapEnd = 0;
        private int _nLength = 0;
        private char[] _text = new char[1024];

        public int Length
        {
            get
            {
                return _nLength;
            }
        }

        public string GetText(int nStart, int nLength)
        {
            // Ranges wholly after the gap are shifted by its width. E.g. with "abc" before a
            // 4-wide gap and "def" after it, GetText(4, 2) reads from index 8 and yields "ef"; a
            // range that spans the gap is joined from both sides.
            if (nStart >= _nGapStart)
                return new string(_text, nStart + _nGapEnd - _nGapStart, nLength);
            else if (nStart + nLength <= _nGapStart)
                return new string(_text, nStart, nLength);
            else
                return (new string(_text, nStart, _nGapStart - nStart) + new string(_text, _nGapEnd, nStart + nLength - _nGapStart));
        }

        public void Insert(int nStart, string stText)
        {
            int nLength = stText.Length;

            MoveGapStart(nStart);
            
            if (_nGapEnd - _nGapStart < nLength)
            {
                // Growing leaves a fresh 1024-char gap behind the inserted text, so the gap width
                // becomes nLength + 1024. The initial gap has zero width, so the first non-empty
                // insert takes this path.
                EnsureCapacity(_nLength + nLength + 1024);
                MoveGapEnd(nStart + nLength + 1024);
            }

            stText.CopyTo(0, _text, nStart, nLength);
            _nGapStart += nLength;
            _nLength += nLength;
        }

        public void SetContent(char[] text, int nLength)
        {
            _text = text;
            _nGapStart = 0;
            _nGapEnd = 0;
            _nLength = nLength;
        }

        public void Remove(int nStart, int nLength)
        {
            MoveGapStart(nStart);
            // Removal only widens the gap over the deleted characters; nothing is cleared.
            _nGapEnd += nLength;
            _nLength -= nLength;
        }

        private void MoveGapStart(int nNewStart)
        {
            // Keeps the gap width unchanged and moves the characters between the old and new
            // position across the gap.
            int nNewEnd = _nGapEnd + nNewStart - _nGapStart;

            if (nNewStart > _nGapStart)
                Array.Copy(_text, _nGapEnd, _text, _nGapStart, nNewStart - _nGapStart);
            else if (nNewStart < _nGapStart)
                Array.Copy(_text, nNewStart, _text, nNewEnd, _nGapStart - nNewStart);

            _nGapStart = nNewStart;
            _nGapEnd = nNewEnd;
        }

        private void MoveGapEnd(int nNewEnd)
        {
            Array.Copy(_text, _nGapEnd, _text, nNewEnd, _nLength - _nGapStart);
            _nGapEnd = nNewEnd;
        }

        private void EnsureCapacity(int nCapacity)
        {
            if (nCapacity >= _text.Length)
            {
                char[] text = new char[2 * nCapacity];
                Array.Copy(_text, 0, text, 0, _nLength + _nGapEnd - _nGapStart);
                _text = text;
            }
        }
    }
}
