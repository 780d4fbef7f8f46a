/*
 * Builds source positions that point at an object and defaults to position -1 with zero offset and
 * length, so Create(ref) alone yields position -1, offset 0 and length 0 for that object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CdsObjectsHelper.Messages
{
    [TypeGuid("{A453F2E5-523C-4A0D-9F8C-BF00B59F3578}")]
    internal class SourcePositionFactory : ISourcePositionFactory
    {
        public const long DefaultPosition = -1;
        public const short DefaultPositionOffset = 0;
        public const short DefaultLength = 0;

        public ISourcePosition Create(
            CodeObject.ObjectRef objectRef,
            long position = DefaultPosition,
            short positionOffset = DefaultPositionOffset,
            short length = DefaultLength)
        {
            return new SourcePosition(objectRef, position, positionOffset, length);
        }
    }
}
