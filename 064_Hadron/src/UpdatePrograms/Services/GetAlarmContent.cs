/*
 * Builds the two text halves of a Structured Text program named AlarmPrg from alarm bindings: a
 * declaration and a body. Each binding becomes one comparison assignment. A scalar input gives a
 * single statement, and an array input of up to three dimensions gives nested FOR loops over the
 * alarm array's bounds. Index offsets line the input and setpoint arrays up with the alarm array.
 * The declaration gets the loop variables I, J and K only as deep as the deepest loop emitted, and
 * the pair is returned as (interface, implementation).
 */
namespace Hadron.UpdatePrograms.Services;

using Hadron.Bindings;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

internal class GetAlarmContent : IGetAlarmContent
{
    public (string Interface, string Implementation) Execute(IEnumerable<ICpuAlarmsBinding> alarms)
    {
        int count = 0;
        var stringBuilder_interface = new StringBuilder();
        var stringBuilder_content = new StringBuilder();
        // The header is an OEM string resource fetched by key, then PROGRAM AlarmPrg and an open
        // VAR block that the loop declarations and END_VAR complete later. The first break after
        // the comment is a bare \n, while every later break is \r\n.
        stringBuilder_interface.AppendFormat(CultureInfo.InvariantCulture, "{0}\nPROGRAM {1}\r\nVAR", CodeBase.Customization.Oem.GetString("AlarmPrgComment"), "AlarmPrg");
        foreach (var alarm in alarms)
        {
            // yValue becomes the operator placed between input and setpoint. GreaterThan gives ">"
            // and LessThan gives "<".
            var yValue = string.Empty;
            var pstrTemplate = string.Empty;
            if ((int)alarm.AlarmType == (int)AlarmTypeEnum.GreaterThan)
            {
                yValue += ">";
            }
            else if (alarm.AlarmType == AlarmTypeEnum.LessThan)
            {
                yValue += "<";
            }
            // The number of input dimensions picks the case, but each case also indexes
            // AlarmArrayDimensions by the same positions. The alarm binding must therefore have at
            // least as many dimensions as its input.
            var dimensionsCount = alarm.InputArrayDimensions.Count;
            // Tracks the highest dimension count across all alarms that produce code, so the declaration
            // later gets enough loop indices (I, J, K) for the deepest loop.
            if (dimensionsCount > count && dimensionsCount <= 3)
            {
                count = dimensionsCount;
            }
            switch (dimensionsCount)
            {
                case 0:
                    // Scalar example: alarm A, input X, setpoint 10 and GreaterThan give "A := X >
                    // 10;".
                    stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, "{0} := {1} {2} {3};\r\n", alarm.Alarm, alarm.Input, yValue, alarm.Setpoint);
                    break;
                case 1:
                    pstrTemplate = "FOR I := {0} TO {1} DO\r\n\t{2}[I] := {3}[I + {4}] {5} ";
                    stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, pstrTemplate, alarm.AlarmArrayDimensions[0].LowerBorder, alarm.AlarmArrayDimensions[0].UpperBorder, alarm.Alarm, alarm.Input,
                        ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.InputArrayDimensions[0].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[0].LowerBorder).LongValue, yValue);
                    // A setpoint array of the same rank is indexed with its own offset from the
                    // alarm's lower border. A scalar setpoint (count 0) is compared against every
                    // element. Each branch also writes the closing END_FOR.
                    if (alarm.SetpointArrayDimensions.Count == 1)
                    {
                        pstrTemplate = "{0}[I + {1}];\r\nEND_FOR;\r\n";
                        stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, pstrTemplate, alarm.Setpoint, (((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.SetpointArrayDimensions[0].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[0].LowerBorder).LongValue));
                    }
                    else if (alarm.SetpointArrayDimensions.Count == 0)
                    {
                        pstrTemplate = "{0};\r\nEND_FOR;\r\n";
                        stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, pstrTemplate, alarm.Setpoint);
                    }
                    break;
                case 2:
                    pstrTemplate = "FOR I := {0} TO {1} DO\r\n\tFOR J :={2} TO {3} DO\r\n\t\t{4}[I, J] := {5}[I + {6}, J + {7}] {8} ";
                    stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, pstrTemplate, alarm.AlarmArrayDimensions[0].LowerBorder, alarm.AlarmArrayDimensions[0].UpperBorder,
                        alarm.AlarmArrayDimensions[1].LowerBorder, alarm.AlarmArrayDimensions[1].UpperBorder, alarm.Alarm, alarm.Input, ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.InputArrayDimensions[0].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[0].LowerBorder).LongValue,
                        ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.InputArrayDimensions[1].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[1].LowerBorder).LongValue, yValue);
                    if (alarm.SetpointArrayDimensions.Count == 2)
                    {
                        // Example: setpoint [0..1, 0..1] and alarm [1..2, 1..2] give "S[I + -1, J
                        // + -1];" before the two END_FOR lines.
                        pstrTemplate = "{0}[I + {1}, J + {2}];\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
                        stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, pstrTemplate, alarm.Setpoint, (((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.SetpointArrayDimensions[0].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[0].LowerBorder).LongValue), (((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.SetpointArrayDimensions[1].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[1].LowerBorder).LongValue));
                    }
                    else if (alarm.SetpointArrayDimensions.Count == 0)
                    {
                        pstrTemplate = "{0};\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
                        stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, pstrTemplate, alarm.Setpoint);
                    }
                    break;
                case 3:
                    // Three dimensions add K over the alarm's third dimension and a third input
                    // offset. Otherwise this follows the same pattern as the smaller ranks.
                    pstrTemplate = "FOR I := {0} TO {1} DO\r\n\tFOR J := {2} TO {3} DO\r\n\t\tFOR K := {4} TO {5} DO\r\n\t\t\t{6}[I, J, K] := {7}[I + {8}, J + {9}, K + {10}] {11} ";
                    stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, pstrTemplate, alarm.AlarmArrayDimensions[0].LowerBorder, alarm.AlarmArrayDimensions[0].UpperBorder,
                        alarm.AlarmArrayDimensions[1].LowerBorder, alarm.AlarmArrayDimensions[1].UpperBorder, alarm.AlarmArrayDimensions[2].LowerBorder, alarm.AlarmArrayDimensions[2].UpperBorder, alarm.Alarm, alarm.Input,
                        ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.InputArrayDimensions[0].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[0].LowerBorder).LongValue, ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.InputArrayDimensions[1].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[1].LowerBorder).LongValue,
                        ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.InputArrayDimensions[2].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[2].LowerBorder).LongValue, yValue);
                    if (alarm.SetpointArrayDimensions.Count == 3)
                    {
                        pstrTemplate = "{0}[I + {1}, J + {2}, K + {3}];\r\n\t\tEND_FOR;\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
                        stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, pstrTemplate, alarm.Setpoint, ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.SetpointArrayDimensions[0].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[0].LowerBorder).LongValue,
                            ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.SetpointArrayDimensions[1].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[1].LowerBorder).LongValue, ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.SetpointArrayDimensions[2].LowerBorder).LongValue - ((PELTELOR.ElreVia.Core.LanguageModel.ILiteralExpression)alarm.AlarmArrayDimensions[2].LowerBorder).LongValue);
                    }
                    else if (alarm.SetpointArrayDimensions.Count == 0)
                    {
                        pstrTemplate = "{0};\r\n\t\tEND_FOR;\r\n\tEND_FOR;\r\nEND_FOR;\r\n";
                        stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, pstrTemplate, alarm.Setpoint);
                    }
                    break;
                // An input with more than three dimensions emits no code, and the guard above
                // keeps such an alarm from raising count.
                default:
                    break;
            }
            // A blank line follows every alarm, including one whose case emitted nothing.
            stringBuilder_content.Append("\r\n");
        }
        switch (count)
        {
            case 1:
                stringBuilder_interface.Append("\r\n\tI : INT;");
                break;
            case 2:
                stringBuilder_interface.Append("\r\n\tI : INT;\r\n\tJ : INT;");
                break;
            case 3:
                stringBuilder_interface.Append("\r\n\tI : INT;\r\n\tJ : INT;\r\n\tK : INT;");
                break;
            default:
                break;
        }
        stringBuilder_interface.AppendFormat(CultureInfo.InvariantCulture, "\r\nEND_VAR", "AlarmPrg");
        var pstrProgramInterface = stringBuilder_interface.ToString();
        var pstrProgramContent = stringBuilder_content.ToString();
        return (pstrProgramInterface, pstrProgramContent);
    }
}
