/*
 * Declares a delegate that tests one character and returns a bool. Also lists the token kinds a
 * GSD text is split into: whitespace, line ends, keywords and symbols.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Extensibility;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorProfibus.Config;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>Definition Token delimiter</summary>
    internal delegate bool CheckCharDelegate(Char c);

    /// <summary>Token types</summary>
    internal enum GsdTokenType
    {
        Whitespace,
        EndOfLine,
        Keyword,
        Symbol,
    }
}
