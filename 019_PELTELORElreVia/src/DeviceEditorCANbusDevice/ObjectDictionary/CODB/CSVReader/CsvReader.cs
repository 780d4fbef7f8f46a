using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB.CSVReader
{
    /// <summary>
    /// Reads a CiA object database file record by record. Fields are separated by ';' (a field
    /// may hold a ',' list); a field in double quotes may hold ';' and doubled quotes. Empty lines
    /// are skipped.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private readonly TextReader _reader;

        public CsvReader(string stFilePath)
        {
            _reader = new StreamReader(stFilePath, Encoding.Default, true);
            Fields = new string[0];
        }

        /// <summary>
        /// When true, spaces around each field are removed.
        /// </summary>
        public bool TrimColumns { get; set; }

        public string[] Fields { get; private set; }

        public int FieldCount
        {
            get { return Fields.Length; }
        }

        /// <summary>
        /// Reads the next non-empty record into Fields; false at the end of the file.
        /// </summary>
        public bool ReadNextRecord()
        {
            string line;
            do
            {
                line = _reader.ReadLine();
                if (line == null)
                    return false;
            }
            while (line.Trim().Length == 0);

            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool bQuoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"')
                {
                    if (bQuoted && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                        bQuoted = !bQuoted;
                }
                else if (c == ';' && !bQuoted)
                {
                    fields.Add(TrimColumns ? field.ToString().Trim() : field.ToString());
                    field.Length = 0;
                }
                else
                    field.Append(c);
            }
            fields.Add(TrimColumns ? field.ToString().Trim() : field.ToString());
            Fields = fields.ToArray();
            return true;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
