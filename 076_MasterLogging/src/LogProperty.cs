using NetExtensions;

namespace MasterLogging
{
    /// <summary>
    /// One named value of a log entry; a ("name", value) tuple converts to it.
    /// </summary>
    public readonly struct LogProperty
    {
        public LogProperty(string name, object value)
        {
            Contracts.RequireArgNotNull(name, nameof(name));
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; }

        public object Value { get; }

        public static implicit operator LogProperty((string name, object value) property)
        {
            return new LogProperty(property.name, property.value);
        }
    }
}
