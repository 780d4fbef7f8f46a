namespace CodeBase.Customization
{
    /// <summary>
    /// Represents a parameter that will be configured by the wizard in OEM, i.e. all OEM task configuration's parameters
    /// are managed by <see cref="ITaskValue{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of the Value.</typeparam>
    public interface ITaskValue<T>
    {
        /// <summary>
        /// Default value for this parameter.
        /// </summary>
        T DefaultValue { get; }

        /// <summary>
        /// All possible values that this parameter can assume.
        /// </summary>
        T[] ValidValues { get; }

        /// <summary>
        /// If the value assumed by this parameter is configurable, <code>False</code> if cannot be modified.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Indicates if the ValueTask has a value or if it is empty.
        /// </summary>
        bool HasValue { get; }

        /// <summary>
        /// Converts the string to a valid value for this parameter.
        /// </summary>
        /// <param name="value">The value to be converted, it has to be a value in <see cref="ValidValues"/>.</param>
        /// <returns>A valid value for this parameter</returns>
        T Convert(string value);

        /// <summary>
        /// Validades if the value is a valid for this parameter. <see cref="ValidValues"/>
        /// </summary>
        /// <param name="value">The value to be converted, it has to be a value in <see cref="ValidValues"/>.</param>
        /// <returns>True if the value is valid, otherwise False.</returns>
        bool ValidadeValue(string value);

        /// <summary>
        /// Validades if the value is a valid for this parameter. <see cref="ValidValues"/>
        /// </summary>
        /// <param name="value">The value to be converted, it has to be a value in <see cref="ValidValues"/>.</param>
        /// <returns>True if the value is valid, otherwise False.</returns>
        bool ValidadeValue(T value);
    }
}
