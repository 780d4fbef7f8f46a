using NetExtensions;
using Evsatro.Resources;
using Evsatro.Utilities;

namespace MasterTool
{
    /// <summary>
    /// Provides a factory for splash implementations with common images and texts.
    /// </summary>
    public class CommonSplashFactory : ISplashFactory
    {
        /// <summary>
        /// Null options are rejected here, so every splash form created later shares this same
        /// non-null options instance.
        /// </summary>
        public CommonSplashFactory(SplashOptions options)
        {
            Contracts.RequireArgNotNull(options, nameof(options));
            this.options = options;
        }

        #region ISplashFactory Members

        /// <summary>
        /// Creates a splash form (factory method).
        /// </summary>
        /// <returns>A new splash provider.</returns>
        public ISplash CreateSplash()
        {
            return new SplashForm(options);
        }
        #endregion

        #region Implementation

        readonly SplashOptions options;

        #endregion
    }
}
