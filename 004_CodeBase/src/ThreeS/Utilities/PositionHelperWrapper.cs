namespace CodeBase.ThreeS.Utilities
{
    using NetExtensions;
    using System;

    /// <summary>
    /// Wrapper that exposes the IPositionHelper methods.
    /// </summary>
    public static class PositionHelperWrapper
    {
        /// <summary>
        /// IPositionHelper instance that is a result of an IoC.
        /// </summary>
        private static IPositionHelper positionHelper;

        /// <summary>
        /// Sets the IPositionHelper that is a result of an IoC.
        /// </summary>
        /// <param name="positionHelper">The position helper.</param>
        public static void SetPositionHelper(IPositionHelper positionHelper)
        {
            Contracts.RequireArgNotNull(positionHelper, "positionHelper");

            // The helper can be set only once. Any call before it is set fails with a null
            // reference.
            if (PositionHelperWrapper.positionHelper != null)
            {
                throw new InvalidOperationException("'The position helper already was set.");
            }

            PositionHelperWrapper.positionHelper = positionHelper;
        }

        /// <summary>
        /// Combines two parts of a 5 hex position into one value.
        /// </summary>
        /// <param name="positionId">The position identifier.</param>
        /// <param name="positionOffset">The position offset.</param>
        /// <returns>A combined value.</returns>
        public static long CombinePosition(long positionId, short positionOffset)
        {
            // The call goes to the helper injected at startup.
            return positionHelper.CombinePosition(positionId, positionOffset);
        }

        /// <summary>
        /// Splits a position into its position identifier and position offset parts.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="positionId">The position identifier.</param>
        /// <param name="positionOffset">The position offset.</param>
        public static void SplitPosition(long position, out long positionId, out short positionOffset)
        {
            positionHelper.SplitPosition(position, out positionId, out positionOffset);
        }
    }
}
