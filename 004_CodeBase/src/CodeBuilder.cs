using PELTELOR.ElreVia.Core.LanguageModel;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeBase
{
  public static class CodeBuilder
  {
		public static readonly string AttributeHide = Attribute("hide");
	  public static readonly string AttributeLinkalways = Attribute("linkalways");
	  public static readonly string AttributeInitOnOnlChange = Attribute("init_on_onlchange");
	  public static readonly string AttributeNoOnlineChange = Attribute("no_online_change");
	  public static readonly string AttributeQualifiedOnly = Attribute("qualified_only");

    public static string Attribute(string name)
    {
      return "{attribute '" + name + "'}";
    }

    /// <summary>
    /// The value goes through ToString, which is why the flag helpers below cast their enums to int
    /// first. For example, a flags value of 5 gives {attribute 'signature_flag' := '5'}.
    /// </summary>
    public static string Attribute(string name, object value)
    {
      return "{attribute '" + name + "' := '" + value.ToString() + "'}";
    }

    public static string AttributeSignature(SignatureFlag flags)
    {
      return Attribute("signature_flag", (int)flags);
    }

    public static string AttributePou(CompiledPOUFlags flags)
    {
      return Attribute("pou_flag", (int)flags);
    }

    public static string DeclareVariables(VarFlag varFlag, params string[] variables)
    {
      variables.RequireArgNotNull(nameof(variables));
      string varDecl = string.Join(" ", GetVariables());
      // These three arguments bind to the object overload of JoinLines, so the indented sequence
      // is flattened in place. Local with Constant and "x : INT;" gives "VAR CONSTANT", the
      // indented line and "END_VAR".
      return JoinLines(
        varDecl,
        Indent(variables),
        "END_VAR");

      IEnumerable<string> GetVariables()
      {
        bool acceptConstant = false;

        // The checks run in this order and the first set flag wins, so Local combined with Input
        // yields VAR. A value with none of these five flags throws.
        if ( IsTrue(VarFlag.Local) )
        {
          acceptConstant = true;
          yield return "VAR";
        }
        else if ( IsTrue(VarFlag.Input) )
        {
          yield return "VAR_INPUT";
        }
        else if ( IsTrue(VarFlag.Output) )
        {
          yield return "VAR_OUTPUT";
        }
        else if ( IsTrue(VarFlag.InOut) )
        {
          yield return "VAR_IN_OUT";
        }
        else if ( IsTrue(VarFlag.GlobalExternal) )
        {
          acceptConstant = true;
          yield return "VAR_GLOBAL";
        }
        else
        {
          throw new ArgumentException($"The argument doesn't expected the value '{varFlag}'", nameof(varFlag));
        }

        // Only VAR and VAR_GLOBAL accept CONSTANT, and the error message shows the value with the
        // Constant bit removed. Because this is an iterator, its exceptions surface while
        // string.Join enumerates it, which is still inside DeclareVariables.
        if ( IsTrue(VarFlag.Constant) )
        {
          if ( acceptConstant )
          {
            yield return "CONSTANT";
          }
          else
          {
            VarFlag flag = VarFlag.Constant;
            VarFlag valueForFlag = varFlag & ~flag;
            throw new ArgumentException($"The argument doesn't expected '{flag}' to value '{valueForFlag}'", nameof(varFlag));
          }
        }
      }

      bool IsTrue(VarFlag flag)
      {
        return (varFlag & flag) != 0;
      }
    }

    public static string DeclareFunctionBlockHeader(string name, params string[] implements)
    {
      name.RequireArgNotNullOrWhiteSpace(nameof(name));
      implements.RequireArgNotNull(nameof(implements));
      // For name FB and interfaces I1 and I2 this gives "FUNCTION_BLOCK FB IMPLEMENTS I1, I2"; an
      // empty array adds nothing.
      string implementsStr = implements.Length == 0 ? string.Empty : " IMPLEMENTS " + string.Join(", ", implements);
      return "FUNCTION_BLOCK " + name + implementsStr;
    }

    public static string DeclareMethodHeader(string name, string returnsType = null)
    {
      name.RequireArgNotNullOrWhiteSpace(nameof(name));
      // A null or blank return type omits the suffix; "M" with "INT" gives "METHOD M : INT".
      string returns = string.IsNullOrWhiteSpace(returnsType) ? string.Empty : " : " + returnsType;
      return "METHOD " + name + returns;
    }

    public static string JoinLines(params string[] lines)
    {
      return JoinLines((IEnumerable<string>)lines);
    }

    public static string JoinLines(IEnumerable<string> lines)
    {
      return string.Join("\n", lines);
    }

    public static string JoinLines(params object[] lines)
    {
      return JoinLines((IEnumerable<object>)lines);
    }

    public static string JoinLines(IEnumerable<object> lines)
    {
      return JoinLines(FlatLines(lines));
    }

    public static IEnumerable<string> Indent(params string[] lines)
    {
      return Indent((IEnumerable<string>)lines);
    }

    public static IEnumerable<string> Indent(IEnumerable<string> lines)
    {
      return lines.Select(l => "    " + l);
    }

    public static IEnumerable<string> FlatLines(IEnumerable<object> lines)
    {
      foreach ( var l in lines )
      {
        switch ( l )
        {
          case string s:
            yield return s;
            break;

          // Strings are matched first and yielded whole. Other nested sequences, including
          // IEnumerable<string>, are flattened recursively, and null items match no case and are
          // dropped.
          case IEnumerable<object> childs:
            foreach( string cl in FlatLines(childs) ) yield return cl;
            break;

          case object other:
            yield return other.ToString();
            break;
        }
      }
    }
  }
}
