namespace Crash
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// The product's settings for the crash handling, set once at start-up.
    /// </summary>
    public static class CrashCustom
    {
        private static readonly List<Type> _exceptionsToShowAsMessage = new ();

        /// <summary>
        /// Gets or sets the product name shown in the dialog and the exception file.
        /// </summary>
        public static string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the logo shown in the dialog.
        /// </summary>
        public static Image ProductLogo { get; set; }

        /// <summary>
        /// Gets or sets the support link opened from the dialog.
        /// </summary>
        public static string SupportContact { get; set; }

        /// <summary>
        /// Gets or sets the provider of the product's extra files.
        /// </summary>
        public static ICrashExtraFiles CrashExtraFiles { get; set; }

        /// <summary>
        /// Gets or sets the executable started when the user asks for a restart.
        /// </summary>
        public static string ApplicationPath { get; set; }

        /// <summary>
        /// Exceptions of this type, or of a type derived from it, are shown as a plain message
        /// instead of the crash dialog.
        /// </summary>
        public static void AddExceptionToShowAsMessage(Type exceptionType)
        {
            if (exceptionType == null)
            {
                throw new ArgumentNullException(nameof(exceptionType));
            }

            _exceptionsToShowAsMessage.Add(exceptionType);
        }

        internal static bool IsExceptionToShowAsMessage(Exception exception)
            => _exceptionsToShowAsMessage.Any(type => type.IsInstanceOfType(exception));
    }
}
