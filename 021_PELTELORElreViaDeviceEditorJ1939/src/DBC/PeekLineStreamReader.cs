/*
 * A StreamReader that lets a parser look at the next line without consuming it. PeekLine reads
 * ahead into a queue, and ReadLine drains that queue before reading the stream again, trimming
 * each line when asked to. CurrentLine starts at -1 and counts ReadLine calls, so it is 0 after
 * the first read.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;
    using System.Text;

    internal class PeekLineStreamReader : StreamReader
    {
        private readonly bool _trimString;

        public PeekLineStreamReader(string filePath, bool trimString) : base(filePath, Encoding.Default)
        {
            _trimString = trimString;
        }

        private readonly Queue<string> _bufferedLines = new Queue<string>();
        public int CurrentLine = -1;

        public string PeekLine()
        {
            if (_bufferedLines.Count > 0)
                return _bufferedLines.First();

            var peekedString = _trimString ? base.ReadLine()?.Trim() : base.ReadLine();
            if (peekedString == null)
                return null;

            _bufferedLines.Enqueue(peekedString);
            return peekedString;
        }

        public override string ReadLine()
        {
            // Incremented even when the end of the stream yields null.
            CurrentLine++;
            if (_bufferedLines.Count > 0)
                return _bufferedLines.Dequeue();

            return _trimString ? base.ReadLine()?.Trim() : base.ReadLine();
        }
    }
}
