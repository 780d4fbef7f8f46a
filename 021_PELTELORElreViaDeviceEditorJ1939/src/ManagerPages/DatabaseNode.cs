/*
 * Wraps a database file path for the list box. Two nodes are equal when their paths match exactly.
 * The display name is the file name without extension, followed by the Default text when the node
 * is marked default.
 */
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages
{
    public sealed class DatabaseNode
    {
        public DatabaseNode(string filePath)
        {
            FilePath = filePath;
        }

        public string DisplayName => IsDefaultDatabase
            ? $"{Path.GetFileNameWithoutExtension(FilePath)} {Strings.Default}"
            : Path.GetFileNameWithoutExtension(FilePath);

        public bool IsDefaultDatabase { get; set; }
        public string FilePath { get; }

        public override bool Equals(object obj)
        {
            var p = obj as DatabaseNode;
            // Inside the class, p.Equals(this) resolves to the private DatabaseNode overload, so
            // nodes compare by FilePath; null and other types give false.
            return p?.Equals(this) == true;
        }

        bool Equals(DatabaseNode other)
        {
            return FilePath == other.FilePath;
        }

        public override int GetHashCode()
        {
            return FilePath?.GetHashCode() ?? 0;
        }
    }
}
