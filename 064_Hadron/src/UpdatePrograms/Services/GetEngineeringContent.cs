/*
 * Builds the declaration and body of a Structured Text program named EngineeringPrg that scales
 * raw inputs to engineering values along a straight line. Each binding declares two REAL
 * constants, LINEn_MF (slope) and LINEn_AF (offset), named after the binding's index. It also
 * contributes one assignment, Engineering := Input * MF + AF, wrapped in nested FOR loops for
 * arrays of up to three dimensions. Loop variables are declared only as deep as the deepest array.
 * The rank comes from the engineering array here, and lower-border offsets are parsed from each
 * border's text as a long.
 */
namespace Hadron.UpdatePrograms.Services;

using DeviceBinding;
using Hadron.Bindings;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

internal class GetEngineeringContent : IGetEngineeringContent
{
    public (string Interface, string Implementation) Execute(IEnumerable<ICpuEngineeringBinding> engineerings)
    {
        int count = 0;
        var stringBuilder_content = new StringBuilder();
        var stringBuilder_interface = new StringBuilder();
        stringBuilder_interface.AppendFormat(CultureInfo.InvariantCulture, "{0}\nPROGRAM {1}\r\nVAR", CodeBase.Customization.Oem.GetString("EngineeringPrgComment"), "EngineeringPrg");
        foreach (var engineering in engineerings)
        {
            // Slope = (EngMax - EngMin) / (InputMax - InputMin). The input span is subtracted in
            // C# and printed as one number, while the rest is left for the PLC to evaluate. Each
            // binding must also implement IDeviceIndexed, or the explicit cast throws
            // InvalidCastException.
            stringBuilder_interface.AppendFormat(CultureInfo.InvariantCulture, "\r\n\tLINE{0}_MF : REAL := (REAL#{1} - REAL#{2}) / REAL#{3};", ((IDeviceIndexed)engineering).Index, engineering.EngMax, engineering.EngMin, engineering.InputMax - engineering.InputMin);
            // The offset makes InputMin map exactly to EngMin. Example: input 4000..20000 and eng
            // 0..100 give span 16000, MF = 100/16000 = 0.00625 and AF = -(4000*100)/16000 + 0 =
            // -25, so 20000 * 0.00625 - 25 = 100.
            stringBuilder_interface.AppendFormat(CultureInfo.InvariantCulture, "\r\n\tLINE{0}_AF : REAL := - (REAL#{1} * (REAL#{2} - REAL#{3})) / REAL#{4} + REAL#{3};", ((IDeviceIndexed)engineering).Index, engineering.InputMin, engineering.EngMax, engineering.EngMin, engineering.InputMax - engineering.InputMin);
            // The engineering array's rank picks the case, and the input is indexed at the same
            // positions. The input must therefore have at least that many dimensions.
            var dimensionsCount = engineering.EngArrayDimensions.Count;
            // The deepest engineering array that gets loops decides which loop indices are declared later.
            if (dimensionsCount > count && dimensionsCount <= 3)
            {
                count = dimensionsCount;
            }
            switch (dimensionsCount)
            {
                case 0:
                    // Scalar example: Engineering Eng, Input Raw and index 2 give "Eng := Raw *
                    // LINE2_MF + LINE2_AF;".
                    stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, "{0} := {1} * LINE{2}_MF + LINE{2}_AF;\r\n", engineering.Engineering, engineering.Input, ((IDeviceIndexed)engineering).Index);
                    break;
                case 1:
                    // The input offset is the input's lower border minus the engineering array's,
                    // each parsed from its text. Borders must print as plain integers, or
                    // long.Parse throws FormatException. Example: eng [1..10] and input [0..9]
                    // give "Eng[I] := Raw[I + -1] * ...".
                    stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, "FOR I := {0} TO {1} DO\r\n\t{2}[I] := {3}[I + {4}] * LINE{5}_MF + LINE{5}_AF;\r\nEND_FOR;\r\n", engineering.EngArrayDimensions[0].LowerBorder, engineering.EngArrayDimensions[0].UpperBorder,
                                         engineering.Engineering, engineering.Input,
                                         long.Parse(engineering.InputArrayDimensions[0].LowerBorder.ToString(), CultureInfo.InvariantCulture) - long.Parse(engineering.EngArrayDimensions[0].LowerBorder.ToString(), CultureInfo.InvariantCulture), ((IDeviceIndexed)engineering).Index);
                    break;
                case 2:
                    stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, "FOR I := {0} TO {1} DO\r\n\tFOR J := {2} TO {3} DO\r\n\t\t{4}[I, J] := {5}[I + {6}, J + {7}] * LINE{8}_MF + LINE{8}_AF;\r\n\tEND_FOR;\r\nEND_FOR;\r\n", engineering.EngArrayDimensions[0].LowerBorder, engineering.EngArrayDimensions[0].UpperBorder, engineering.EngArrayDimensions[1].LowerBorder, engineering.EngArrayDimensions[1].UpperBorder,
                                         engineering.Engineering, engineering.Input,
                                         long.Parse(engineering.InputArrayDimensions[0].LowerBorder.ToString(), CultureInfo.InvariantCulture) - long.Parse(engineering.EngArrayDimensions[0].LowerBorder.ToString(), CultureInfo.InvariantCulture),
                                         long.Parse(engineering.InputArrayDimensions[1].LowerBorder.ToString(), CultureInfo.InvariantCulture) - long.Parse(engineering.EngArrayDimensions[1].LowerBorder.ToString(), CultureInfo.InvariantCulture), ((IDeviceIndexed)engineering).Index);
                    break;
                case 3:
                    stringBuilder_content.AppendFormat(CultureInfo.InvariantCulture, "FOR I := {0} TO {1} DO\r\n\tFOR J := {2} TO {3} DO\r\n\t\tFOR K := {4} TO {5} DO\r\n\t\t\t{6}[I, J, K] := {7}[I + {8}, J + {9}, K + {10}] * LINE{11}_MF + LINE{11}_AF;\r\n\t\tEND_FOR;\r\n\tEND_FOR;\r\nEND_FOR;\r\n", engineering.EngArrayDimensions[0].LowerBorder, engineering.EngArrayDimensions[0].UpperBorder,
                                         engineering.EngArrayDimensions[1].LowerBorder, engineering.EngArrayDimensions[1].UpperBorder, engineering.EngArrayDimensions[2].LowerBorder, engineering.EngArrayDimensions[2].UpperBorder, engineering.Engineering, engineering.Input,
                                         long.Parse(engineering.InputArrayDimensions[0].LowerBorder.ToString(), CultureInfo.InvariantCulture) - long.Parse(engineering.EngArrayDimensions[0].LowerBorder.ToString(), CultureInfo.InvariantCulture),
                                         long.Parse(engineering.InputArrayDimensions[1].LowerBorder.ToString(), CultureInfo.InvariantCulture) - long.Parse(engineering.EngArrayDimensions[1].LowerBorder.ToString(), CultureInfo.InvariantCulture),
                                         long.Parse(engineering.InputArrayDimensions[2].LowerBorder.ToString(), CultureInfo.InvariantCulture) - long.Parse(engineering.EngArrayDimensions[2].LowerBorder.ToString(), CultureInfo.InvariantCulture), ((IDeviceIndexed)engineering).Index);
                    break;
                // Arrays of more than three dimensions get no body line, though their MF and AF
                // constants were already declared above. Unlike the alarm program, no blank line
                // separates entries.
                default:
                    break;
            }
        }
        // Declares I, J and K as INT, up to the deepest rank seen. With only scalar bindings,
        // nothing is declared.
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
        stringBuilder_interface.Append("\r\nEND_VAR");
        var pstrProgramInterface = stringBuilder_interface.ToString();
        var pstrProgramContent = stringBuilder_content.ToString();
        return (pstrProgramInterface, pstrProgramContent);
    }
}
