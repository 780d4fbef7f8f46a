/*
 * Stores a first and a last variable name given at construction and exposes both read-only,
 * without checking or comparing them.
 */
namespace PELTELOR.ElreVia.Redundancy
{
    internal class RedundancyArea
    {
        private string _stFirstVariable = string.Empty;
        private string _stLastVariable = string.Empty;

        /// <summary>
        /// Arguments are stored as given, so passing null replaces the empty-string defaults.
        /// </summary>
        internal RedundancyArea(string stFirstVariable, string stLastVariable)
        {
            _stFirstVariable = stFirstVariable;
            _stLastVariable = stLastVariable;
        }

        internal string FirstVariable => _stFirstVariable;

        internal string LastVariable => _stLastVariable;

    }
}
