/*
 * Records a source location inside a code object: the object's project handle and GUID, a position
 * with an offset and a length, and a combined position value. Instances compare and hash by value.
 */
using PELTELOR.ElreVia.Core.CodeModel.Hierarchy;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;

namespace CdsObjectsHelper.Messages {

    internal class SourcePosition : ISourcePosition, IEquatable<SourcePosition> {

        public SourcePosition(CodeObject.ObjectRef objectRef, long position, short positionOffset, short length) {
            ProjectHandle = objectRef.ProjectHandle;
            ObjectGuid = objectRef.ObjectGuid;
            Position = position;
            PositionOffset = positionOffset;
            Length = length;
            // The combined value is computed once here, and equality and hashing use it instead of
            // Position and PositionOffset separately.
            PositionCombination = PositionHelper.CombinePosition(position, positionOffset);
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public long Position { get; }

        public short PositionOffset { get; }

        public long PositionCombination { get; }

        public short Length { get; }

        public bool Equals(SourcePosition other) {
            if (other == null) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            // Position and PositionOffset are compared only through PositionCombination, so two
            // pairs that combine to the same value count as equal.
            return ProjectHandle == other.ProjectHandle &&
                ObjectGuid == other.ObjectGuid &&
                PositionCombination == other.PositionCombination &&
                Length == other.Length;
        }

        public override bool Equals(object obj) {
            // A null argument, or an object that is not a SourcePosition, casts to null and
            // returns false.
            return Equals(obj as SourcePosition);
        }

        public override int GetHashCode() {
            // Hashes exactly the four fields that Equals compares, so equal instances get equal
            // hashes.
            return (ProjectHandle, ObjectGuid, PositionCombination, Length).GetHashCode();
        }

    }
}
