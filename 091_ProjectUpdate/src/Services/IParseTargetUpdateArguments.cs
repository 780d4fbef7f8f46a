namespace ProjectUpdate.Services
{
    /// <summary>
    /// Defines operations to parse the target update <see cref="string"/> arguments.
    /// </summary>
    public interface IParseTargetUpdateArguments
    {
        /// <summary>
        /// Executes the logic to parse the target update <see cref="string"/> arguments.
        /// </summary>
        /// <param name="updateArguments">The string array of arguments to parse.</param>
        void Execute(string[] updateArguments);
    }
}
