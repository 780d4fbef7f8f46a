/*
 * Decides, for one type conversion expression on the Cortex-M3 back end, whether it must be done
 * by calling an external runtime routine, and if so which routine. NeedsExternalFunctionCall reads
 * the source and target type classes and walks nested switches: first on the source (STRING,
 * WSTRING or anything else), then on the target, and for numeric pairs on the source again. It
 * writes the routine name from CGConstants and an accompanying type class into its ref parameters.
 * Some results depend on state shared across the partial class: version flags choose between old
 * and new REAL formatting routines, and bFPU decides whether a floating-point conversion needs a
 * routine at all.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.CodeCortexM3
{
	/// <summary>
    /// Default code generation
	/// </summary>
	public partial class CodeCortexM3 : IRiscBackEnd13 
	{
        /// <summary>
        /// Returns true when a runtime routine is required. stFunctionName then holds its
        /// CGConstants name, and tcWithType holds the type class passed along with it: the
        /// non-string side, LWord for 64-bit time and date types, or None for dedicated routines.
        /// Returns false when the conversion needs no routine.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
        {
            TypeClass tcFrom = conv.From;
            TypeClass tcTo = conv.To;
            // Identical source and target classes exit before the outputs are reset, so in this
            // case both ref parameters keep whatever values the caller passed in.
            if (tcFrom == tcTo)
            {
                return false; // no conversion at all --> do not call external routine
            }

            // Every later path starts from these reset values, so a false result below always
            // leaves stFunctionName empty and tcWithType None. Dedicated routines such as
            // string_to_real32 also leave tcWithType None.
            stFunctionName = string.Empty;
            tcWithType = TypeClass.None;

            // The outer switch only singles out the two string kinds as sources. Every other
            // source falls to the default branch, where the target type decides.
            switch (tcFrom)
            {
                // A STRING source always needs a routine, because the STRING to STRING case
                // already returned false above. For example, STRING to LTIME yields
                // string_to_any64 with tcWithType LTime, while REAL and LREAL targets get
                // dedicated routines with tcWithType None.
                case TypeClass.String:
                    switch (tcTo)
                    {
                        case TypeClass.Real:
                            stFunctionName = CGConstants.string_to_real32;
                            return true;
                        case TypeClass.LReal:
                            stFunctionName = CGConstants.string_to_real64;
                            return true;
                        case TypeClass.WString:
                            stFunctionName = CGConstants.string_to_wstring;
                            return true;
                        // These seven 64-bit classes recur throughout the method and select the
                        // any64 routines. Their order inside the case list does not matter.
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                        case TypeClass.LDate:
                        case TypeClass.LDateAndTime:
                        case TypeClass.LTimeOfDay:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any64;
                            return true;
                        // Any target class not listed above lands here and is converted by the
                        // 32-bit generic routine, with the target passed as tcWithType.
                        default: // All other alignment 32 types
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.string_to_any32;
                            return true;
                    }
                // Mirrors the STRING branch for WSTRING sources, using the wstring_ routines.
                // WString to String gets its own dedicated routine.
                case TypeClass.WString:
                    switch (tcTo)
                    {
                        case TypeClass.Real:
                            stFunctionName = CGConstants.wstring_to_real32;
                            return true;
                        case TypeClass.LReal:
                            stFunctionName = CGConstants.wstring_to_real64;
                            return true;
                        case TypeClass.String:
                            stFunctionName = CGConstants.wstring_to_string;
                            return true;
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                        case TypeClass.LDate:
                        case TypeClass.LDateAndTime:
                        case TypeClass.LTimeOfDay:
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any64;
                            return true;
                        default: // All other alignment 32 types
                            tcWithType = tcTo;
                            stFunctionName = CGConstants.wstring_to_any32;
                            return true;
                    }
                // The source is neither STRING nor WSTRING, so the target decides: conversion to
                // either string kind always needs a routine, and numeric-to-numeric pairs only
                // sometimes do.
                default:
                    switch (tcTo)
                    {
                        // Conversion to STRING always returns true. In this branch tcWithType is
                        // the source class, because the source is the non-string side.
                        case TypeClass.String:
                            switch (tcFrom)
                            {
                                case TypeClass.Real:
                                    tcWithType = tcFrom;
                                    // The condition reduces to "either flag is set": with V35000
                                    // set it is true at once, and with V35000 clear it equals
                                    // V34570. The new REAL formatting routine is chosen in both
                                    // cases.
                                    if (bVersionGreaterEqualV35000 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
                                    {
                                        stFunctionName = CGConstants.new_real32_to_string;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_to_string;
                                    }
                                    return true;
                                case TypeClass.LReal:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_string;
                                    return true;
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                case TypeClass.LDate:
                                case TypeClass.LDateAndTime:
                                case TypeClass.LTimeOfDay:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_string;
                                    return true;
                                default: // All other alignment 32 types
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_string;
                                    return true;
                            }
                        // Same layout as the STRING target branch. Here the REAL source picks the
                        // new routine from the V35400 flag alone.
                        case TypeClass.WString:
                            switch (tcFrom)
                            {
                                case TypeClass.Real:
                                    tcWithType = tcFrom;
                                    if (bVersionGreaterEqualV35400)
                                    {
                                        stFunctionName = CGConstants.new_real32_to_wstring;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_to_wstring;
                                    }
                                    return true;
                                case TypeClass.LReal:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.real64_to_wstring;
                                    return true;
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                case TypeClass.LDate:
                                case TypeClass.LDateAndTime:
                                case TypeClass.LTimeOfDay:
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any64_to_wstring;
                                    return true;
                                default: // All other alignment 32 types
                                    tcWithType = tcFrom;
                                    stFunctionName = CGConstants.any32_to_wstring;
                                    return true;
                            }
                        // Both sides are non-string. Whether a routine is needed depends on the
                        // real types involved and on bFPU.
                        default:
                            switch (tcFrom)
                            {
                                // Conversions from REAL to 64-bit targets always use
                                // real32_to_any64. Other targets need a routine only when bFPU
                                // reports no hardware support.
                                case TypeClass.Real:
                                    switch (tcTo)
                                    {
                                        case TypeClass.LTime:
                                        case TypeClass.LDate:
                                        case TypeClass.LDateAndTime:
                                        case TypeClass.LTimeOfDay:
                                            // The four 64-bit time and date targets pass LWord
                                            // rather than their own class. LWord, LInt and ULInt,
                                            // in the next case, pass themselves.
                                            tcWithType = TypeClass.LWord;
                                            stFunctionName = CGConstants.real32_to_any64;
                                            return true;
                                        case TypeClass.LWord:
                                        case TypeClass.LInt:
                                        case TypeClass.ULInt:
                                            tcWithType = tcTo;
                                            stFunctionName = CGConstants.real32_to_any64;
                                            return true;
                                        // REAL to LREAL is widened inline when bFPU(LReal) is
                                        // true. Otherwise real32_to_real64 is called, with
                                        // tcWithType left None.
                                        case TypeClass.LReal:
                                            if (!bFPU(TypeClass.LReal))
                                            {
                                                stFunctionName = CGConstants.real32_to_real64;
                                                return true;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        default: // All other alignment 32 types
                                            // For the remaining 32-bit targets, the check is on
                                            // REAL hardware support.
                                            if (!bFPU(TypeClass.Real))
                                            {
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.real32_to_any32;
                                                return true;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                   }
                                // LREAL source: the 64-bit integer and time targets always need a
                                // routine, and the real and 32-bit targets depend on bFPU(LReal).
                                case TypeClass.LReal:
                                    switch (tcTo)
                                    {
                                        case TypeClass.Real:
                                            // Narrowing to REAL is gated on LREAL hardware
                                            // support, not on REAL support. A routine is needed
                                            // only when bFPU(LReal) is false.
                                            if (!bFPU(TypeClass.LReal))
                                            {
                                                stFunctionName = CGConstants.real64_to_real32;
                                                return true;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        case TypeClass.LTime:
                                        case TypeClass.LDate:
                                        case TypeClass.LDateAndTime:
                                        case TypeClass.LTimeOfDay:
                                            tcWithType = TypeClass.LWord;
                                            stFunctionName = CGConstants.real64_to_any64;
                                            return true;
                                        case TypeClass.LWord:
                                        case TypeClass.LInt:
                                        case TypeClass.ULInt:
                                            tcWithType = tcTo;
                                            stFunctionName = CGConstants.real64_to_any64;
                                            return true;
                                        // The remaining 32-bit targets also test bFPU(LReal). For
                                        // example, LREAL to a 32-bit integer returns false when
                                        // the LREAL hardware is reported present.
                                        default: // All other alignment 32 types
                                            if (!bFPU(TypeClass.LReal))
                                            {
                                                tcWithType = tcTo;
                                                stFunctionName = CGConstants.real64_to_any32;
                                                return true;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                    }
                                // The source is neither a string nor a real type. Only a real
                                // target, or the single TimeOfDay case below, can require a
                                // routine here.
                                default: // All other alignment 32 types
                                    switch (tcTo)
                                    {
                                        // Conversion to REAL: 64-bit sources always use
                                        // any64_to_real32, and time and date sources pass LWord as
                                        // tcWithType, matching the reverse direction above.
                                        case TypeClass.Real:
                                            switch (tcFrom)
                                            {
                                                case TypeClass.LTime:
                                                case TypeClass.LDate:
                                                case TypeClass.LDateAndTime:
                                                case TypeClass.LTimeOfDay:
                                                    tcWithType = TypeClass.LWord;
                                                    stFunctionName = CGConstants.any64_to_real32;
                                                    return true;
                                                case TypeClass.LWord:
                                                case TypeClass.LInt:
                                                case TypeClass.ULInt:
                                                    tcWithType = tcFrom;
                                                    stFunctionName = CGConstants.any64_to_real32;
                                                    return true;
                                                // A 32-bit source converts to REAL inline when
                                                // bFPU(Real) is true, and needs any32_to_real32
                                                // otherwise.
                                                default: // All other alignment 32 types
                                                    if (!bFPU(TypeClass.Real))
                                                    {
                                                        tcWithType = tcFrom;
                                                        stFunctionName = CGConstants.any32_to_real32;
                                                        return true;
                                                    }
                                                    else
                                                    {
                                                        return false;
                                                    }
                                            }
                                        // Conversion to LREAL follows the same pattern, but 32-bit
                                        // sources are gated on bFPU(LReal).
                                        case TypeClass.LReal:
                                            switch (tcFrom)
                                            {
                                                case TypeClass.LTime:
                                                case TypeClass.LDate:
                                                case TypeClass.LDateAndTime:
                                                case TypeClass.LTimeOfDay:
                                                    tcWithType = TypeClass.LWord;
                                                    stFunctionName = CGConstants.any64_to_real64;
                                                    return true;
                                                case TypeClass.LWord:
                                                case TypeClass.LInt:
                                                case TypeClass.ULInt:
                                                    tcWithType = tcFrom;
                                                    stFunctionName = CGConstants.any64_to_real64;
                                                    return true;
                                                default: // All other alignment 32 types
                                                    if (!bFPU(TypeClass.LReal))
                                                    {
                                                        tcWithType = tcFrom;
                                                        stFunctionName = CGConstants.any32_to_real64;
                                                        return true;
                                                    }
                                                    else
                                                    {
                                                        return false;
                                                    }
                                            }
                                        // Integer, time and date pairs with no real or string side
                                        // are handled inline, except one case. LWord, LInt, ULInt
                                        // or LTime converted to TimeOfDay calls int64_to_any32
                                        // with TimeOfDay as tcWithType.
                                        default:
                                            switch (tcFrom)
                                            {
                                                case TypeClass.LWord:
                                                case TypeClass.LInt:
                                                case TypeClass.ULInt:
                                                case TypeClass.LTime:
                                                    if (tcTo == TypeClass.TimeOfDay)
                                                    {
                                                        tcWithType = tcTo;
                                                        stFunctionName = CGConstants.int64_to_any32;
                                                        return true;
                                                    }
                                                    // Any other target for these four sources breaks out
                                                    // of the inner switch and reaches the false return
                                                    // below.
                                                    break;
                                            }
                                            // Covers every remaining non-real, non-string pair.
                                            // For example, LDate to TimeOfDay returns false
                                            // because LDate is not in the list above, and so does
                                            // LInt to LWord.
                                            return false; // no overload function necessary
                                    }
                            }
                    }
            }
        }
                    
    }
}
