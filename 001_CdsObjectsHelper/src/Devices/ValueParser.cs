namespace CdsObjectsHelper.Devices
{
    using PELTELOR.ElreVia.Core.Components;
    using CdsObjectsHelper.Devices.Values;
    using CommunityToolkit.Diagnostics;
    using System;

    /// <summary>
    /// Low level value converter.
    /// </summary>
    [TypeGuid("{223c3af3-8348-41b0-a247-8c55d8fc13be}")]
    public class ValueParser : IValueParser
    {
        /// <summary>
        /// Each parse asks the manager for the converter of the target type, so converters plugged
        /// in for int or bool replace the built-in parsing here.
        /// </summary>
        private readonly IValueManager valueManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueParser"/> class.
        /// </summary>
        public ValueParser()
            : this(CdsObjectsHelper.AP.Deps.ValueManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueParser"/> class.
        /// </summary>
        /// <param name="valueManager">Value manager.</param>
        public ValueParser(IValueManager valueManager)
        {
            Guard.IsNotNull(valueManager, nameof(valueManager));

            this.valueManager = valueManager;
        }

        /// <summary>
        /// Try parse String into 32 bit signed integer.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="result">The converted value or default(int) in case of failure.</param>
        /// <returns><c>true</c> if s was converted successfully; otherwise, <c>false</c>.</returns>
        public bool TryParseInt32(string value, out int result)
        {
            // Throws InvalidOperationException if no converter is registered for int, instead of
            // returning false.
            return this.valueManager.GetConverter<int>().TryParse(value, out result);
        }

        /// <summary>
        /// Try parse String into boolean.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <param name="result">The converted value or default(boolean) in case of failure.</param>
        /// <returns><c>true</c> if s was converted successfully; otherwise, <c>false</c>.</returns>
        public bool TryParseBool(string value, out bool result)
        {
            return this.valueManager.GetConverter<bool>().TryParse(value, out result);
        }
    }
}
