/*
 * Range checks, in bytes, that pick a branch encoding for a signed distance: unconditional 16-bit
 * branches reach -2048..2046, conditional 16-bit ones -256..254, and 32-bit conditional ones
 * -1048576..1048574.
 */
namespace PELTELOR.ElreVia.CodeCortexM3
{
    public static class BranchInstructionHelper
    {
        public static bool IsShortBranchPossible(Condition cond, int nDistance)
        {
            if (cond == Condition.AL)
            {
                if (nDistance < -2048 || nDistance > 2046)
                    return false;
            }
            else
            {
                if (nDistance < -256 || nDistance > 254)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Unconditional branches are never rejected here; only a conditional branch outside
        /// -1048576..1048574 gets false.
        /// </summary>
        public static bool Is32BitBranchPossible(Condition cond, int nDistance)
        {
            if (cond != Condition.AL)
            {
                if (nDistance < -1048576 || nDistance > 1048574)
                    return false;
            }

            return true;
        }

        public static bool OutOfRangeOfBranch(int nDistance)
        {
            return nDistance < -16777216 || nDistance > 16777214;
        }

        public static bool OutOfRangeOfConditionalBranch(int nDistance)
        {
            return nDistance < -1048576 || nDistance > 1048574;
        }

        /// <summary>
        /// True only for a non-AL condition whose distance is beyond the 32-bit conditional range,
        /// e.g. 2000000; an unconditional branch always gets false.
        /// </summary>
        public static bool IsLongBranchNecessary(Condition cond, int nDistance)
        {
            if (cond != Condition.AL)
                if (OutOfRangeOfConditionalBranch(nDistance))
                    return true;

            return false;
        }
    }
}
