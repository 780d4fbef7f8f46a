using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
    /// <summary>
    /// Gives a field's position (subindex) in a parameter record.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class SubindexAttribute : Attribute
    {
        private readonly int subindex;

        public SubindexAttribute(int subindex)
        {
            this.subindex = subindex;
        }

        public int Subindex
        {
            get { return subindex; }
        }
    }
}
