/*
 * Gathers configuration, diagnostics and per-input settings for one datalogger, and derives the
 * file header and input count that CodeGenerator reads by property name.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace DataloggerWizard
{
	public class DataloggerParameters
	{
		public ConfigurationParameters ConfigurationParameters { get; set; }

		public DiagnosticsParameters DiagnosticsParameters { get; set; }

		public string FileHeader
		{
			get
			{
                // Example: headers "T", "", "P" without CommaDelimiter give "T;;P". Empty headers
                // still take a slot, and the trailing separator is removed.
                bool anyHeader = this.InputsParameters.Any((InputParameters input) => !string.IsNullOrEmpty(input.Header));
                string result;
				if (anyHeader)
				{
					StringBuilder stringBuilder = new StringBuilder();
					char separator = (this.ConfigurationParameters.CommaDelimiter ? ',' : ';');
					foreach (InputParameters inputParameters in InputsParameters)
					{
						stringBuilder.Append(inputParameters.Header);
						stringBuilder.Append(separator);
					}
					stringBuilder.Remove(stringBuilder.Length - 1, 1);
					result = stringBuilder.ToString();
				}
				else
				{
					result = string.Empty;
				}
				return result;
			}
		}

		public int InputCount
		{
			get
			{
				return this.InputsParameters.Count;
			}
		}

		/// <summary>
		/// This starts empty. Being internal, it is not found by the reflection in CodeGenerator,
		/// which sees only public properties.
		/// </summary>
		internal List<InputParameters> InputsParameters { get; set; } = new List<InputParameters>();
	}
}
