using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
    /// <summary>
    /// Builds the data of a parameter record (SDO) from an object whose fields carry a
    /// <see cref="SubindexAttribute"/>: the fields in the order of their subindex, each in its own
    /// size, multi-byte numbers low byte first, byte arrays as they are.
    /// </summary>
    internal static class SDOBuilder
    {
        internal static byte[] CreateSdoData(object record)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            var fields = record.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(field => new { Field = field, Attribute = field.GetCustomAttribute<SubindexAttribute>() })
                .Where(entry => entry.Attribute != null)
                .OrderBy(entry => entry.Attribute.Subindex);
            foreach (var entry in fields)
            {
                object value = entry.Field.GetValue(record);
                if (value is byte[])
                {
                    writer.Write((byte[])value);
                }
                else if (value is byte)
                {
                    writer.Write((byte)value);
                }
                else if (value is ushort)
                {
                    writer.Write((ushort)value);
                }
                else if (value is uint)
                {
                    writer.Write((uint)value);
                }
                else if (value != null)
                {
                    throw new NotSupportedException("Field " + entry.Field.Name + " of type " + value.GetType().Name + " cannot be written to a parameter record");
                }
            }
            writer.Flush();
            return stream.ToArray();
        }
    }
}
