using PELTELOR.ElreVia.Core.Options;

namespace CodeBase.Helper
{
    /// <summary>
    /// Helper methods useful when dealing with the ELREVIA Package Manager (and the installed
    /// packages).
    /// </summary>
    public static class PackageManagerHelper
    {
        /// <summary>
        /// This is the option subkey under the current user root that holds the reminder flag.
        /// </summary>
        private const string RatingSchedulerKeyName = "{717FF764-BC0D-4052-A7CF-BF5059A78206}";
        private const string SuppressRatingReminderValueName = "SuppressRatingReminderDialog";

        /// <summary>
        /// The key is resolved once, when the class is first touched. So AP.Deps.OptionStorage must
        /// be ready before any member here is used, and this may create the subkey as a side
        /// effect.
        /// </summary>
        private static IOptionKey ratingSchedulerKey = GetRatingSchedulerKey();

        /// <summary>
        /// <para>
        /// When set to <c>true</c>, prevents the magical rating window from open when the user
        /// clicks on "yes" in the message box that would normally ask if the installed package
        /// actually did solve his problem. When set to false, that rating window is opened.
        /// </para>
        /// <para>
        /// When set to the default value of <c>false</c>, we are able to consider every time the
        /// magical window is open as a <em>skip</em> event and also the only time when we are able
        /// to consider it as an install (if the user selects "yes" for the window asking if the
        /// window should be relaunched).
        /// </para>
        /// </summary>
        public static bool SuppressRatingReminder
        {
            // A missing value, or one that is not a bool, reads as false, so the default is to
            // show the dialog. The type check makes the cast safe.
            get => ratingSchedulerKey.HasValue(SuppressRatingReminderValueName, typeof(bool)) && (bool)ratingSchedulerKey[SuppressRatingReminderValueName];
            // The value is stored as a bool, which the getter's typeof(bool) check needs in order
            // to read it back.
            set => ratingSchedulerKey[SuppressRatingReminderValueName] = value;
        }

        /// <summary>
        /// A convenience method to help setting
        /// <see cref="SuppressRatingReminder"/> with a true value.
        /// </summary>
        public static void SuppressProductRatingWindow()
        {
            SuppressRatingReminder = true;
        }

        private static IOptionKey GetRatingSchedulerKey()
        {
            var currentUserKey = AP.Deps.OptionStorage.GetRootKey(OptionRoot.CurrentUser);
            // Opening a missing subkey is avoided by creating it first, so the cached key is set
            // once created.
            if (!currentUserKey.HasSubKey(RatingSchedulerKeyName))
            {
                // The subkey does not always exist.
                return currentUserKey.CreateSubKey(RatingSchedulerKeyName);
            }

            return currentUserKey.OpenSubKey(RatingSchedulerKeyName);
        }
    }
}
