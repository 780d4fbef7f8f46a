/*
 * Wraps the optional OEM kind-of-task setting, turning its text into KindOfTask values, supplying
 * a default and validating candidates. Unlike the numeric wrapper it has no ranges, and empty
 * accepted-values text expands to five fixed kinds. When the element is absent, HasValue is false
 * and validation accepts anything.
 */
using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.TaskConfig;
using CodeBase.Customization.Serializable;
using CodeBase.Helper;

namespace CodeBase.Customization
{
    public class TaskType : ITaskValue<KindOfTask>
    {
        private OemValue _taskType;

        private SplittedOemValues _acceptedValues;

        public TaskType(OemValue value)
        {
            // A missing element becomes an empty OemValue, whose empty Value then selects the full
            // list of kinds in ValidValues.
            if (value == null)
            {
                HasValue = false;
                value = new OemValue();
            }
            else
            {
                HasValue = true;
            }

            _taskType = value;
            _acceptedValues = new SplittedOemValues(_taskType.Value);
        }

        public KindOfTask DefaultValue
        {
            get
            {
                // If readonly, return the first valid value.
                if (this.IsReadOnly)
                {
                    return ValidValues[0];
                }

                // The Default attribute comes first, then the first valid value.
                // default(KindOfTask) is reached only when the text is non-empty yet yields no
                // values.
                if (!string.IsNullOrEmpty(_taskType.Default))
                {
                    return Convert(_taskType.Default);
                }

                if (this.ValidValues.Length > 0)
                {
                    return ValidValues[0];
                }

                return default(KindOfTask);
            }
        }

        public KindOfTask[] ValidValues
        {
            get
            {
                // Empty text lists these five kinds rather than none, so the defaults and
                // validation still have choices.
                if (string.IsNullOrEmpty(_taskType.Value))
                {
                    return new[]
                    {
                        KindOfTask.Cyclic,
                        KindOfTask.Event,
                        KindOfTask.Free,
                        KindOfTask.External,
                        KindOfTask.SoftMotion
                    };
                }

                return this._acceptedValues.Values.Select(av => this.Convert(av)).ToArray();
            }
        }

        public bool IsReadOnly => _acceptedValues.IsReadOnly;

        public bool HasValue { get; private set; }

        public KindOfTask Convert(string value)
        {
            // Parsing is case-insensitive, and Enum.TryParse also accepts numeric strings. Null or
            // unknown names throw ArgumentException.
            if (!Enum.TryParse(value, true, out KindOfTask result))
            {
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The kind of task {0} not exists.",
                        value));
            }

            return result;
        }

        public bool ValidadeValue(string value)
        {
            if (!HasValue)
            {
                return true;
            }

            // A name that fails to parse is reported as invalid instead of propagating the
            // exception.
            try
            {
                var ktask = Convert(value);
                return ValidadeValue(ktask);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public bool ValidadeValue(KindOfTask value)
        {
            if (!HasValue)
            {
                return true;
            }

            // This is a plain membership test. With empty OEM text, any of the five listed kinds
            // passes.
            return ValidValues.Contains(value);
        }
    }
}
