/*
 * Exception type for mapping evaluation failures, with a second constructor that formats its
 * message using the current culture.
 */
using System;
using System.Globalization;

namespace DeviceBinding.Mappings.Evaluation
{
    internal class EvaluationException : Exception
    {
        public EvaluationException(string message)
            : base(message)
        {
        }

        public EvaluationException(string format, params object[] args)
            : this(string.Format(CultureInfo.CurrentCulture, format, args))
        {
        }
    }
}
