/*
 * Turns a compiled or precompiled POU signature into highlighted Structured Text code lines for a
 * detail view. The declaration header and variable sections come first, then the implementation
 * generated from the parse tree, optionally mixed with disassembly. BuildSTCode calls
 * ProcessDeclaration and ProcessImplementation, joins their lines and passes them through
 * CleanUpCodeLines, which splits multi-line comment tokens into separate lines. Both halves fill
 * one EEditorPosition flag set through a ref parameter, recording which kinds of extra detail
 * exist even when the display options hide them. The implementation half also returns a
 * statement-to-line map, and both results are kept in fields exposed by the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CodeSpy.Disassembler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
  internal partial class STCodeController
  {
    /// <summary>
    /// Flag set filled by BuildSTCode. It tells which kinds of extra detail the signature has,
    /// including those hidden by the current display options, and is read through
    /// FoundAdditionalInfo.
    /// </summary>
    private EEditorPosition                               _eFoundAdditionalInfo              = 0;
    private STWriterHelper                                _stwriter                          = new STWriterHelper();
    private ESTDisplayOptions                             _eDisplayOptions                   = 0;
    private DisassemblerCreateParams                      _disassemblerCreateParams          = null;
    /// <summary>
    /// Struct initializers with this many components or more are written one component per line;
    /// e.g. a struct literal with 5 members breaks, one with 4 stays on the variable's line.
    /// </summary>
    private const int                                     iStructInitElementsLinebreaks      = 5;
    /// <summary>
    /// Statement-to-line map filled by ProcessImplementation; it stays null until BuildSTCode has
    /// run.
    /// </summary>
    private Dictionary<int, int>                          _htStatementsWithInstructionOffsets= null;
    private PELTELOR.ElreVia.Core.LanguageModel.ILMPouSet          _lmPouSet                          = null;
    private PELTELOR.ElreVia.Core.LanguageModel.ISignature         _signature                         = null;
    private PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU       _cpou                              = null;

    /// <summary>
    /// Only stores its arguments; no code is produced until BuildSTCode is called. cpou may be
    /// null, in which case ProcessImplementation looks the compiled POU up from the POU set.
    /// </summary>
    internal STCodeController(PELTELOR.ElreVia.Core.LanguageModel.ILMPouSet lmPouSet, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, ESTDisplayOptions eDisplayOptions, PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou, DisassemblerCreateParams disassemblerCreateParams)
    {
      _lmPouSet                   = lmPouSet;
      _signature                  = signature;
      _eDisplayOptions            = eDisplayOptions;
      _cpou                       = cpou;
      _disassemblerCreateParams   = disassemblerCreateParams;
    }

    #region [Methods]
    internal List<STCodeLine> BuildSTCode()
    {
      // The declaration must run first: ProcessDeclaration resets the flag set, and
      // ProcessImplementation then adds to it through the same ref field.
      List<STCodeLine> slcodelines = ProcessDeclaration(_signature, _lmPouSet, _eDisplayOptions, ref _eFoundAdditionalInfo);
      // The line values in the offset map count only implementation lines, not the declaration
      // lines placed in front of them here.
      List<STCodeLine> slcodelines2 = ProcessImplementation(_lmPouSet, _signature, _cpou, _disassemblerCreateParams, _eDisplayOptions, ref _eFoundAdditionalInfo, out _htStatementsWithInstructionOffsets);
      return CleanUpCodeLines(STWriterHelper.ApppendCodeLines(slcodelines, slcodelines2));
    }

    /// <summary>
    /// Returns true as soon as any element, at any depth of nested array or multi-index
    /// initializers, is a structure initializer. E.g. for [[1,2],[(a:=1)]] the first inner array
    /// yields false, so the scan goes on, and the second yields true. Scalar-only initializers and
    /// null return false.
    /// </summary>
    private static bool IsStructArrayInitialization(IArrayInitialization arrayinit)
    {
      bool isStructArrayInit = false;

      if (arrayinit != null)
      {
        // Search for struct initializations within array initialization
        IList<IExpression> initValues = arrayinit.InitValues;
        for (int i = 0; i < initValues.Count; ++i)
        {
          IStructureInitialization structarray = initValues[i] as IStructureInitialization;
          IArrayInitialization arrayarray = initValues[i] as IArrayInitialization;
          IMultipleIndexInitialization multdimarray = initValues[i] as IMultipleIndexInitialization;

          if (structarray != null)
          {
            return true;
          }
          else if (arrayarray != null)
          {
            // A nested array without structs leaves the flag false and the loop moves on; a true
            // result is returned by the check below.
            isStructArrayInit = IsStructArrayInitialization(arrayarray);
          }
          else if (multdimarray != null)
          {
            // A multi-index element such as 3((a:=1)) carries its real value in Value, which is
            // checked the same way as a direct element.
            IArrayInitialization nestedMultDimArrayInit = multdimarray.Value as IArrayInitialization;

            if (multdimarray.Value is IStructureInitialization)
            {
              return true;
            }
            else if (nestedMultDimArrayInit != null)
            {
              isStructArrayInit = IsStructArrayInitialization(nestedMultDimArrayInit);
            }
          }

          if (isStructArrayInit)
          {
            return isStructArrayInit;
          }
        }
      }
      return isStructArrayInit;
    }

    private static EEditorPosition AddFlag(EEditorPosition flagSet, EEditorPosition flagToAdd)
    {
      flagSet = flagSet | flagToAdd;
      return flagSet;
    }

    /// <summary>
    /// Clears the bits only when all of them are set, so removing a flag that isn't present returns
    /// the set unchanged.
    /// </summary>
    private static EEditorPosition RemoveFlag(EEditorPosition flagSet, EEditorPosition flagToRemove)
    {
      if (flagSet.HasFlag(flagToRemove))
      {
        flagSet = flagSet & ~flagToRemove;
      }
      return flagSet;
    }

    /// <summary>
    /// Writes the declaration part: attributes and comments, the POU header line, then each
    /// non-empty variable section with its variables, closed by END_VAR. Every optional annotation
    /// sets its EEditorPosition flag when the data exists. It is written only when the matching
    /// ESTDisplayOptions bit is set. foundAdditionalInfo is reset at the start, so it reflects only
    /// this signature.
    /// </summary>
    internal static List<STCodeLine> ProcessDeclaration(ISignature signature, ILMPouSet lmPouSet, ESTDisplayOptions displayOptions, ref EEditorPosition foundAdditionalInfo)
    {
      STWriterHelper stwriter = new STWriterHelper();
      foundAdditionalInfo = EEditorPosition.Undefined;
      bool bAddCrossreferences = false;

      // The scanner is used only to turn Operator values into their keyword text.
      IScanner scanner = APEnvironment.LMServiceProvider.CreatorService.CreateScanner("", false, false, false, false);
      // The POU set is probed for the precompile and compiled-application interfaces; either may
      // be null, and the helpers below then write nothing for them.
      ILMPreCompileSet precom = lmPouSet as ILMPreCompileSet;
      ILMCompiledApplicationSet compiledApplSet = lmPouSet as ILMCompiledApplicationSet;
      ILMCompiledApplicationTypification compiledApplTypification = APEnvironment.LMServiceProvider.CompileService.GetTypificator(lmPouSet.ApplicationGuid);
      string[] stAttributes = signature.Attributes;

      //attribute and comments
      ProcessAttributesComments(stwriter, stAttributes, signature);

      //ID and Size
      ProcessIDSize(stwriter, scanner, signature, displayOptions, ref foundAdditionalInfo);
      // A property's type is taken from its first output, giving e.g. "PROPERTY Speed : INT".
      if (signature.POUType == Operator.PROPERTY && signature.Outputs.Length > 0)
      {
        stwriter.AddToken(":", ESTOptions.Operator);
        stwriter.AddToken(" ");
        stwriter.AddToken(signature.Outputs[0].Type.ToString(), ESTOptions.Keyword);
      }

      //signature which includes name and in/out assignements
      ProcessSignature(stwriter, signature, displayOptions, ref foundAdditionalInfo);

      stwriter.NewLine();

      // Indexes 0 to 7 select the variable sections in ProcessOperators; for global, access and
      // configuration lists that method sets i to 7, so the loop body runs once.
      for (int i = 0; i < 8; i++)
      {
        IVariable[] vars = ProcessOperators(ref i, stwriter, scanner, signature);

        if (vars.Length > 0)
        {
          // Only for this signature are variable names read as encoded function-pointer ids by
          // ProcessFunctionPointer.
          bool bIsImplicitDefs = signature.Name == "IMPLICIT__DEFINITIONS";

          foreach (IVariable var in vars)
          {
            //variable and its attribute and flags
            ProcessAttributes(stwriter, var);
            //variable name
            stwriter.AddToken("\t");
            // Names with a double underscore are shown with the Implicit style.
            if (var.OrgName.Contains("__"))
            {
              stwriter.AddToken(var.OrgName, ESTOptions.Implicit);
            }
            else
            {
              stwriter.AddToken(var.OrgName);
            }

            if (var.Address != null)
            {
              stwriter.AddToken(" AT ");
              stwriter.AddToken(var.Address.ToString());
            }

            //and its type (basetype oder userdeftype)
            stwriter.AddToken(" : ", ESTOptions.Operator);

            //check if type is null
            if (var.Type == null)
            {
              //show error, if vartype doesn't exist
              stwriter.AddToken("null", ESTOptions.Error);
            }
            else
            {
              // Library/CRC info and input assignments are written only when the variable's type
              // is known.
              ProcessVarType(stwriter, var.Type);

              //lib and CRC info
              ProcessLibCRC(stwriter, var, signature, lmPouSet, displayOptions, ref foundAdditionalInfo);

              //variable assignment
              ProcessAssignments(stwriter, var);
            }
            //variable initialization
            if (var.Initial != null)
            {
              //assign
              stwriter.AddToken(" ");
              stwriter.AddToken(":=", ESTOptions.Operator);
              stwriter.AddToken(" ");

              //initialization
              STCodegenerator codeGenerator = new STCodegenerator();
              IArrayInitialization arrayInit = var.Initial as IArrayInitialization;
              IStructureInitialization structInit = var.Initial as IStructureInitialization;

              // Arrays holding structs get one element per line and one level of indentation;
              // other arrays stay on the variable's line.
              if (arrayInit != null && IsStructArrayInitialization(arrayInit))
              {
                // Array with struct element(s)
                codeGenerator.ArrayInitializationNewLines = true;
                codeGenerator.InitialIndendation = 1;
              }
              else if (structInit != null)
              {
                // Struct
                if (structInit.CompoInits.Length >= iStructInitElementsLinebreaks)
                {
                  codeGenerator.StructInitializationNewLines = true;
                }
                codeGenerator.InitialIndendation = 1;
              }
              // The generator keeps finished lines in CodeLines and the unfinished last line in
              // CurrentCodeLine.
              var.Initial.AcceptVisitor(codeGenerator);

              // New lines
              if (codeGenerator.CodeLines != null && codeGenerator.CodeLines.Count > 0)
              {
                // A multi-line initializer starts on a new line; its last partial line is appended
                // after the finished ones, so the following semicolon ends up behind it.
                stwriter.NewLine();
                stwriter.AppendCodeLines(codeGenerator.CodeLines);
                stwriter.AppendCodeLine(codeGenerator.CurrentCodeLine);
              }
              else
              {
                stwriter.AppendCodeLine(codeGenerator.CurrentCodeLine);
              }
            }
            //end of variable declaration
            stwriter.AddToken(";", ESTOptions.Operator);

            //function pointer instance
            ProcessFunctionPointer(stwriter, bIsImplicitDefs, var, compiledApplSet);
            //get calculated type size
            ProcessCalculatedTypeSize(stwriter, precom, var, signature, displayOptions, ref foundAdditionalInfo);
            //crossreferences
            ProcessCrossreferences(stwriter, bAddCrossreferences, var, compiledApplTypification);
            //location info
            ProcessDataLocation(stwriter, var, compiledApplTypification, signature, displayOptions, ref foundAdditionalInfo);

            //ID
            if (0 <= var.Id)
            {
              foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailID);
              if (displayOptions.HasFlag(ESTDisplayOptions.IDs))
              {
                // Gives e.g. "\t(* Id :  12*)" for Id 12.
                string id = "\t" +  "(* Id :  " + var.Id.ToString() + "*)";
                stwriter.AddToken(id, ESTOptions.Comment_Normal);
              }
            }
            //end of variable declaration
            stwriter.NewLine();
          }
          // END_VAR is written only for sections that had variables, because empty sections return
          // from ProcessOperators before writing a keyword.
          stwriter.AddToken(scanner.GetOperatorText(Operator.ENDVAR), ESTOptions.Keyword);
          stwriter.NewLine();
        }
      }

      stwriter.NewLine();

      //exit point if POU is a global variable list
      if (Operator.VAR_GLOBAL == signature.POUType)
      {
        return stwriter.CodeLines;
      }

      if (foundAdditionalInfo != 0)
      {
        // Drops the Undefined bit from the set while the other bits stay.
        foundAdditionalInfo = RemoveFlag(foundAdditionalInfo, EEditorPosition.Undefined);
      }

      return stwriter.CodeLines;
    }

    private static void ProcessAttributesComments(STWriterHelper stwriter, string[] stAttributes, ISignature signature)
    {
      if (stAttributes.Length > 0)
      {
        foreach (string values in stAttributes)
        {
          string stwrite = values;
          if (stwrite.StartsWith("''"))
          {
            stwrite = values.Substring(2);
          }

          if (stwrite == "NORMAL__COMMENT" || stwrite == "DOCU__COMMENT")
          {
            //get values comment
            bool bNormalComment = true;

            if (stwrite == "DOCU__COMMENT")
            {
              bNormalComment = false;
            }

            AddCommentText(stwriter, signature.GetAttributeValue(values), bNormalComment, false);
          }
          else
          {
            stwriter.AddToken("{attribute '", ESTOptions.Pragma);
            stwriter.AddToken(stwrite, ESTOptions.Pragma);
            stwriter.AddToken("'", ESTOptions.Pragma);
            // Attributes with an empty value are written without the assignment, e.g. {attribute
            // 'hide'}.
            if (signature.GetAttributeValue(values) != string.Empty)
            {
              stwriter.AddToken(" := '", ESTOptions.Pragma);
              stwriter.AddToken(signature.GetAttributeValue(values), ESTOptions.Pragma);
              stwriter.AddToken("'", ESTOptions.Pragma);
            }
            stwriter.AddToken("}", ESTOptions.Pragma);
            stwriter.NewLine();
          }
        }
      }
    }

    /// <summary>
    /// Splitting on the newline characters with RemoveEmptyEntries drops blank lines, so
    /// "a\r\n\r\nb" gives the two lines "//a" and "//b". Docu comments use "///", and a null
    /// comment writes nothing.
    /// </summary>
    private static void AddCommentText(STWriterHelper stwriter, string stComment, bool bNormalComment, bool bAddTabBeforeComment)
    {
      if (stComment != null)
      {
        string[] comment = stComment.Split(Environment.NewLine.ToArray(), StringSplitOptions.RemoveEmptyEntries);

        foreach (string s in comment)
        {
          if (bAddTabBeforeComment)
          {
            stwriter.AddToken("\t");
          }

          if (bNormalComment)
          {
            stwriter.AddToken("//" + s, ESTOptions.Comment_Normal);
          }
          else
          {
            stwriter.AddToken("///" + s, ESTOptions.Comment_Docu);
          }

          stwriter.NewLine();
        }
      }
    }

    /// <summary>
    /// Writes the header line: keyword, access modifier, ABSTRACT/FINAL, name and an optional
    /// comment with ID and sizes. E.g. "FUNCTION_BLOCK PROTECTED FINAL FB1  (* ID = 4, size = 24 ,
    /// calleesize = 8  *)". A negative Id or non-positive sizes are left out.
    /// </summary>
    private static void ProcessIDSize(STWriterHelper stwriter, IScanner scanner, ISignature signature, ESTDisplayOptions displayOptions, ref EEditorPosition foundAdditionalInfo)
    {
      string id = null;
      string size = null;
      string calleeSize = null;

      // Each part is built only when its display option is on, so the flags below are recorded
      // only for parts that are also shown.
      if (0 <= signature.Id && displayOptions.HasFlag(ESTDisplayOptions.IDs))
      {
        id = String.Format("ID = {0}", signature.Id);
      }

      if (0 < signature.Size && displayOptions.HasFlag(ESTDisplayOptions.Calculated_Sizes))
      {
        size = String.Format("size = {0} ", signature.Size);
      }

      if (0 < signature.CalleeSize && displayOptions.HasFlag(ESTDisplayOptions.Calculated_Sizes))
      {
        calleeSize = String.Format("calleesize = {0} ", signature.CalleeSize);
      }

      //PROGRAM PROG, FUNCTION_BLOCK FB, FUNCTION FUNC, ACTION, TYPE, METHOD, PROPERTY, INTERFACE, INITIALISATION
      stwriter.AddToken(scanner.GetOperatorText(signature.POUType) + " ", ESTOptions.Keyword);

      //get modifier
      string stIsProtect = string.Empty;
      string stIsAbstractFinal = string.Empty;
      // Only one modifier of each group is written: ABSTRACT wins over FINAL, and INTERNAL over
      // PRIVATE over PROTECTED.
      if (signature.GetFlag(SignatureFlag.ABSTRACT))
      {
        stIsAbstractFinal = "ABSTRACT";
      }
      else if (signature.GetFlag(SignatureFlag.FINAL))
      {
        stIsAbstractFinal = "FINAL";
      }

      if (signature.GetFlag(SignatureFlag.INTERNAL))
      {
        stIsProtect = "INTERNAL";
      }
      else if (signature.GetFlag(SignatureFlag.PRIVATE))
      {
        stIsProtect = "PRIVATE";
      }
      else if (signature.GetFlag(SignatureFlag.PROTECTED))
      {
        stIsProtect = "PROTECTED";
      }

      if (stIsProtect != string.Empty)
      {
        // The access modifier is written before ABSTRACT/FINAL.
        stwriter.AddToken(stIsProtect + " ", ESTOptions.Keyword);
      }
      if (stIsAbstractFinal != string.Empty)
      {
        stwriter.AddToken(stIsAbstractFinal + " ", ESTOptions.Keyword);
      }

      //signature name after operator (PROGRAM <SIGNATURENAME>)
      stwriter.AddToken(signature.OrgName);

      //id and size
      if (id != null || size != null || calleeSize != null)
      {
        // bAddComma puts ", " only between parts that were actually written.
        bool bAddComma = false;
        stwriter.AddToken(" ");
        stwriter.AddToken(" (*", ESTOptions.Comment_Normal);
        stwriter.AddToken(" ");

        if (id != null)
        {
          foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailID);
          if (displayOptions.HasFlag(ESTDisplayOptions.IDs))
          {
            stwriter.AddToken(id, ESTOptions.Comment_Normal);
            bAddComma = true;
          }
        }
        if (size != null)
        {
          foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailSize);
          if (displayOptions.HasFlag(ESTDisplayOptions.Calculated_Sizes))
          {
            if (bAddComma)
            {
              stwriter.AddToken(",", ESTOptions.Comment_Normal);
              stwriter.AddToken(" ");
            }
            stwriter.AddToken(size, ESTOptions.Comment_Normal);
            bAddComma = true;
          }
        }
        if (calleeSize != null)
        {
          foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailSize);
          if (displayOptions.HasFlag(ESTDisplayOptions.Calculated_Sizes))
          {
            if (bAddComma)
            {
              stwriter.AddToken(",", ESTOptions.Comment_Normal);
              stwriter.AddToken(" ");
            }
            stwriter.AddToken(calleeSize, ESTOptions.Comment_Normal);
          }
        }

        stwriter.AddToken(" ");
        stwriter.AddToken("*)", ESTOptions.Comment_Normal);
      }
    }

    /// <summary>
    /// Appends EXTENDS, an optional data location comment and IMPLEMENTS to the header line.
    /// Signatures that don't implement ISignature2 get none of these, not even the location.
    /// </summary>
    private static void ProcessSignature(STWriterHelper stwriter, ISignature signature, ESTDisplayOptions displayOptions, ref EEditorPosition foundAdditionalInfo)
    {
      ISignature2 sig2 = signature as ISignature2;
      if (sig2 != null)
      {
        // Extends
        if (sig2.BaseExpression != null)
        {
          stwriter.AddToken(" ");
          stwriter.AddToken("EXTENDS ", ESTOptions.Keyword);
          stwriter.AddToken(sig2.BaseExpression.ToString());
        }

        // Data location
        if (signature.FPDataLocation != null)
        {
          foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailLocation);
          if (displayOptions.HasFlag(ESTDisplayOptions.Location))
          {
            // Formats the offset in hex and decimal, e.g. 26 becomes "0x1A (26)".
            string stDataOffset = String.Format("0x{0:X} ({0})", signature.FPDataLocation.Offset);
            stwriter.AddToken("(*", ESTOptions.Comment_Normal);
            stwriter.AddToken(signature.FPDataLocation.Area.ToString(), ESTOptions.Comment_Normal);
            stwriter.AddToken(",", ESTOptions.Comment_Normal);
            stwriter.AddToken(" ");

            stwriter.AddToken("Offset", ESTOptions.Comment_Normal);
            stwriter.AddToken(":", ESTOptions.Comment_Normal);
            stwriter.AddToken(" ");
            stwriter.AddToken("(", ESTOptions.Comment_Normal);
            stwriter.AddToken(stDataOffset, ESTOptions.Comment_Normal);
            stwriter.AddToken(")", ESTOptions.Comment_Normal);
            stwriter.AddToken("*)", ESTOptions.Comment_Normal);
          }
        }

        // Implements
        if (sig2.InterfaceExpressions.Length > 0)
        {
          stwriter.AddToken(" ");
          stwriter.AddToken("IMPLEMENTS", ESTOptions.Keyword);
          stwriter.AddToken(" ");
          // Interfaces are comma separated, as in "IMPLEMENTS I1, I2".
          bool first = true;
          foreach (IExpression ifc in sig2.InterfaceExpressions)
          {
            if (!first)
            {
              stwriter.AddToken(",");
              stwriter.AddToken(" ");
            }
            stwriter.AddToken(ifc.ToString());
            first = false;
          }
        }
      }
    }

    /// <summary>
    /// Selects the variables of section index and writes its keyword line, or returns an empty
    /// array for an empty section. Index order is 0 VAR, 1 VAR_INPUT, 2 VAR_OUTPUT, 3 VAR_IN_OUT, 4
    /// VAR_EXTERNAL, 5 VAR_TEMP, 6 VAR_STAT, 7 VAR_INLINE.
    /// </summary>
    private static IVariable[] ProcessOperators(ref int index, STWriterHelper stwriter, IScanner scanner, ISignature signature)
    {
      IVariable[] vars = new IVariable[0];
      Operator op = 0;

      //global, access and configuration variable lists are written as a single block
      if (signature.POUType == Operator.VAR_GLOBAL || signature.POUType == Operator.VAR_ACCESS || signature.POUType == Operator.VAR_CONFIG)
      {
        // The list's own keyword is written here, so op stays 0 and only a further line break is
        // added below.
        vars = signature.All;

        stwriter.AddToken(scanner.GetOperatorText(signature.POUType), ESTOptions.Keyword);
        stwriter.NewLine();

        // Setting the caller's loop index to 7 ends the loop in ProcessDeclaration after this
        // pass.
        index = 7;
      }
      else
      {
        switch (index)
        {
          case 0:
            // A signature flagged GLOBAL shows all of its variables under VAR instead of only the
            // locals.
            if (signature.GetFlag(SignatureFlag.GLOBAL))
            {
              vars = signature.All;
            }
            else
            {
              vars = signature.Locals;
            }
            op = Operator.VAR;
            break;
          case 1:
            vars = signature.Inputs;
            op = Operator.VAR_INPUT;
            break;
          case 2:
            vars = signature.Outputs;
            op = Operator.VAR_OUTPUT;
            break;
          case 3:
            vars = signature.InOuts;
            op = Operator.VAR_IN_OUT;
            break;
          case 4:
            vars = signature.Externals;
            op = Operator.VAR_EXTERNAL;
            break;
          case 5:
            vars = signature.Temps;
            op = Operator.VAR_TEMP;
            break;
          case 6:
            vars = signature.Statics;
            op = Operator.VAR_STAT;
            break;
          case 7:
            if (signature is ISignature5)
            {
              vars = ((ISignature5)signature).InstanceLocals;
              op = Operator.VAR_INLINE;
            }
            break;
        }
      }

      // Empty sections write nothing, not even a keyword. Index 7 on a signature without
      // ISignature5 leaves vars as an empty array at this point.
      if (vars.Length == 0)
      {
        return vars;
      }

      if (op != 0)
      {
        stwriter.AddToken(scanner.GetOperatorText(op), ESTOptions.Keyword);
        stwriter.NewLine();
      }
      else
      {
        stwriter.NewLine();
      }

      return vars;
    }

    private static void ProcessAttributes(STWriterHelper stwriter, IVariable var)
    {
      string[] attributes = var.Attributes;
      if (attributes.Length > 0)
      {
        foreach (string values in attributes)
        {
          string stwrite = values;
          if (stwrite.StartsWith("''"))
          {
            stwrite = values.Substring(2);
          }

          if (stwrite == "NORMAL__COMMENT" || stwrite == "DOCU__COMMENT")
          {
            //get values comment
            bool bNormalComment = true;

            if (stwrite == "DOCU__COMMENT")
            {
              bNormalComment = false;
            }

            AddCommentText(stwriter, var.Comment, bNormalComment, true);
          }
          else
          {
            // Gives e.g. "\t{attribute\t'hide'}" for an attribute without a value.
            string s = "\t{attribute" + "\t" + "'" + stwrite + "'";
            stwriter.AddToken(s, ESTOptions.Pragma);
            if (var.GetAttributeValue(values) != string.Empty)
            {
              stwriter.AddToken(" :=", ESTOptions.Pragma);
              string s2 = " '" + var.GetAttributeValue(values) + "'";
              stwriter.AddToken(s2, ESTOptions.Pragma);
            }
            stwriter.AddToken("}", ESTOptions.Pragma);
            stwriter.NewLine();
          }
        }
      }
    }
    /// <summary>
    /// Writes the type in ST syntax, recursing through pointer and array bases, e.g. POINTER TO
    /// ARRAY [0..9] OF STRING(80). String lengths and array bounds are rendered by an
    /// STCodegenerator, so their tokens keep their highlight types.
    /// </summary>
    private static void ProcessVarType(STWriterHelper stwriter, IType vartype)
    {
      //check if vartype is a userdef type, then call special method
      if (vartype.Class == TypeClass.Userdef)
      {
        ProcessUserdefType(stwriter, vartype);
      }
      else if(vartype.Class == TypeClass.Array)
      {
        ProcessArrayType(stwriter, vartype);
      }
      else if (vartype.Class == TypeClass.Pointer)
      {
        IPointerType ptVarType = vartype as IPointerType;
        if (ptVarType != null)
        {
          //vartype is not pointer to userdeftype, e.g heap pointer
          stwriter.AddToken("POINTER TO ", ESTOptions.Keyword);
          // The recursion handles chains such as POINTER TO POINTER TO INT.
          ProcessVarType(stwriter, ptVarType.Base);
        }
        else
        {
          stwriter.AddToken(vartype.ToString(), ESTOptions.Keyword);
        }
      }
      else if (vartype.Class == TypeClass.String)
      {
        IStringType strType = vartype as IStringType;
        if (strType != null)
        {
          stwriter.AddToken("STRING", ESTOptions.Keyword);
          if (strType.LengthExpression != null)
          {
            stwriter.AddToken("(", ESTOptions.Operator);
            STCodegenerator stcoder = new STCodegenerator();
            strType.LengthExpression.AcceptVisitor(stcoder);
            foreach (STToken token in stcoder.CurrentCodeLine.TokenList)
            {
              stwriter.AddToken(token.Text, token.Type);
            }
            stwriter.AddToken(")", ESTOptions.Operator);
          }
        }
      }
      else if (vartype.Class == TypeClass.WString)
      {
        IWStringType wstrType = vartype as IWStringType;
        if (wstrType != null)
        {
          stwriter.AddToken("WSTRING", ESTOptions.Keyword);
          if (wstrType.LengthExpression != null)
          {
            stwriter.AddToken("(", ESTOptions.Operator);
            STCodegenerator stcoder = new STCodegenerator();
            wstrType.LengthExpression.AcceptVisitor(stcoder);
            foreach (STToken token in stcoder.CurrentCodeLine.TokenList)
            {
              stwriter.AddToken(token.Text, token.Type);
            }
            stwriter.AddToken(")", ESTOptions.Operator);
          }
        }
      }
      else
      {
        //simple types
        stwriter.AddToken(vartype.ToString(), ESTOptions.Keyword);
      }
    }

    /// <summary>
    /// Each dimension gets its own bracket pair, so a 2-D array is written as "ARRAY [0..9][1..3]
    /// OF INT"; bounds are expressions and can be constant names as well as numbers.
    /// </summary>
    private static void ProcessArrayType(STWriterHelper stwriter, IArrayType vartype)
    {
      STCodegenerator stcoder = null;

      stwriter.AddToken("ARRAY", ESTOptions.Keyword);
      stwriter.AddToken(" ");

      //go through dimensions and add lower and upper bound
      for (int i = 0; i < vartype.Dimensions.Length; i++)
      {
        stwriter.AddToken("[", ESTOptions.Operator);

        //get array lower bound
        stcoder = new STCodegenerator();
        vartype.Dimensions[i].LowerBorder.AcceptVisitor(stcoder);
        foreach (STToken token in stcoder.CurrentCodeLine.TokenList)
        {
          stwriter.AddToken(token.Text, token.Type);
        }
        stwriter.AddToken("..", ESTOptions.Operator);

        //get array upper bound
        stcoder = new STCodegenerator();
        vartype.Dimensions[i].UpperBorder.AcceptVisitor(stcoder);
        foreach (STToken token in stcoder.CurrentCodeLine.TokenList)
        {
          stwriter.AddToken(token.Text, token.Type);
        }

        stwriter.AddToken("]", ESTOptions.Operator);
      }
      stwriter.AddToken(" OF ", ESTOptions.Keyword);

      //get basic type
      ProcessVarType(stwriter, vartype.Base);
    }

    /// <summary>
    /// Overload for a plain IType of array class; it falls back to the type's text when the value
    /// isn't an IArrayType.
    /// </summary>
    private static void ProcessArrayType(STWriterHelper stwriter, IType @var)
    {
      IArrayType arrType = @var as IArrayType;
      if (arrType != null)
      {
        ProcessArrayType(stwriter, arrType);
      }
      else
      {
        stwriter.AddToken(@var.ToString(), ESTOptions.Keyword);
      }
    }

    /// <summary>
    /// The compiled POU of the signature in the precompile context that holds it (that of the application when none does), or null.
    /// </summary>
    private static ICompiledPOU TryGetPrecompileCPOU(ILMCompiledApplicationSet compiledApplSet, ISignature signature)
    {
      IPreCompileContext precom = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(signature);
      if (precom == null && compiledApplSet != null)
        precom = APEnvironment.LanguageModelMgr.GetPrecompileContext(compiledApplSet.ApplicationGuid);
      return precom?.GetCompiledPOU(signature.ObjectGuid);
    }

    /// <summary>
    /// Uses the name expression rather than ToString, so the written tokens keep the styles the
    /// code generator gives them.
    /// </summary>
    private static void ProcessUserdefType(STWriterHelper stwriter, IType @var)
    {
      IUserdefType2 type = @var as IUserdefType2;
      if (type != null)
      {
        //process Namepart as expression (resolved entity) and add to output
        STCodegenerator stcoder = new STCodegenerator();
        type.NameExpression.AcceptVisitor(stcoder);
        foreach (STToken token in stcoder.CurrentCodeLine.TokenList)
        {
          stwriter.AddToken(token.Text, token.Type);
        }
      }
      else
      {
        stwriter.AddToken(@var.ToString(), ESTOptions.Keyword);
      }
    }

    /// <summary>
    /// Looks through pointer and array layers to a user-defined element type, resolves its
    /// signature in the scope of the current POU, and writes that type's CRC and/or library path as
    /// a comment.
    /// </summary>
    private static void ProcessLibCRC(STWriterHelper stwriter, IVariable @var, ISignature signature, ILMPouSet lmPouSet, ESTDisplayOptions displayOptions, ref EEditorPosition foundAdditionalInfo)
    {
      //get CRC and lib infos is the complicated as its an user defined type of function blocks only
      ISignature4 sigFB = null;


      if (@var.CompiledType != null)
      {
        //get its userdeftype signature, if not than return null
        ICompiledType compiledtype = @var.CompiledType.DeRefType;
        //iterate if type is pointer or array
        while (compiledtype != null)
        {
          if(compiledtype.Class == TypeClass.Pointer)
          {
            compiledtype = ((IPointerType)compiledtype).Base as ICompiledType;
          }
          else if (compiledtype.Class == TypeClass.Array)
          {
            compiledtype = ((IArrayType)compiledtype).Base as ICompiledType;
          }
          else
          {
            break;
          }
        }

        //if type is user defined do some further processing
        if (compiledtype != null && compiledtype.Class == TypeClass.Userdef)
        {
          IUserdefType2 userdefFBType = compiledtype as IUserdefType2;
          ILMCompiledApplicationTypification compiledApplTypification = APEnvironment.LMServiceProvider.CompileService.GetTypificator(lmPouSet.ApplicationGuid);
          if (compiledApplTypification != null)
          {
            IScope3 scope = compiledApplTypification.CreateScope(signature.Id) as IScope3;
            // The first signature found for the name is used.
            ISignature[] sigs = scope.FindSignature(userdefFBType.NameExpression);
            if (sigs != null && sigs.Length > 0)
            {
              sigFB = sigs[0] as ISignature4;
            }
          }
        }
      }

      if (sigFB != null)
      {
        foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailCRC);
        // With both options on, the library is added only when the path is non-empty: "(*CRC:
        // <crc>, lib: <path>*)" or "(*CRC: <crc>*)". The CRC flag is set for every resolved type,
        // the Library flag only when a path is written.
        if (displayOptions.HasFlag(ESTDisplayOptions.CRC) && displayOptions.HasFlag(ESTDisplayOptions.Library))
        {
          string crc = sigFB.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC);
          if (sigFB.LibraryPath == string.Empty)
          {
            string display = "(*CRC: " + crc + "*)";
            stwriter.AddToken(display, ESTOptions.Comment_Normal);
          }
          else
          {
            foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailLibrary);
            string display = "(*CRC: " + crc + ", lib: " + sigFB.LibraryPath + "*)";
            stwriter.AddToken(display, ESTOptions.Comment_Normal);
          }
        }
        else if (displayOptions.HasFlag(ESTDisplayOptions.CRC))
        {
          string crc = sigFB.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC);
          string display = "(*CRC: " + crc + "*)";
          stwriter.AddToken(display, ESTOptions.Comment_Normal);
        }
        else if (displayOptions.HasFlag(ESTDisplayOptions.Library) && sigFB.LibraryPath != string.Empty)
        {
          foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailLibrary);
          string display = "(*lib: " + sigFB.LibraryPath + "*)";
          stwriter.AddToken(display, ESTOptions.Comment_Normal);
        }
      }
    }
    /// <summary>
    /// Writes input assignments in parentheses after the type, each followed by a comma, e.g.
    /// "FB1(a := 1,b := 2,)".
    /// </summary>
    private static void ProcessAssignments(STWriterHelper stwriter, IVariable var)
    {
      IVariable3 var3 = var as IVariable3;
      if (var3 != null && var3.InputAssignments != null)
      {
        stwriter.AddToken("(");
        foreach (IAssignmentExpression ass in var3.InputAssignments)
        {
          stwriter.AddToken(ass.LValue.ToString());
          stwriter.AddToken(" ");
          stwriter.AddToken(":=", ESTOptions.Operator);
          stwriter.AddToken(" ");
          stwriter.AddToken(ass.RValue.ToString());
          stwriter.AddToken(",");
        }
        stwriter.AddToken(")");
      }
    }

    /// <summary>
    /// For the implicit definitions signature, reads the signature id after the first "__" in the
    /// variable name (e.g. "fp__42" gives 42). It then writes the function's name, qualified with
    /// its parent and library, plus its POU type. Any exception, e.g. from a name without "__" or a
    /// non-numeric id, ends the method without output.
    /// </summary>
    private static void ProcessFunctionPointer(STWriterHelper stwriter, bool bCodeInit, IVariable var, ILMCompiledApplicationSet compiledApplSet)
    {
      try
      {
        if (bCodeInit && compiledApplSet != null)
        {
          int iSignId = Int32.Parse(var.Name.Split(new String[] { "__" }, StringSplitOptions.None)[1]);
          ISignature func = compiledApplSet.GetSignatureById(iSignId);
          ISignature parent = compiledApplSet.GetSignatureById(func.ParentSignatureId);
          string display = func.OrgName;
          if (parent != null)
          {
            display = parent.OrgName + "." + display;
          }
          if (func.LibraryPath != null)
          {
            display = display + "@" + func.LibraryPath;
          }
          string info = "(* Function Pointer of: " + display + ", " + func.POUType.ToString() + "*)";
          stwriter.AddToken(info, ESTOptions.Comment_Normal);
        }
      }
      catch { }
    }

    /// <summary>
    /// Asks the size estimator for the variable's size; exactly one result is expected because one
    /// variable was passed. The number shown is the type size from CalculateTypeSize, not the value
    /// in that list.
    /// </summary>
    private static void ProcessCalculatedTypeSize(STWriterHelper stwriter, ILMPreCompileSet precom, IVariable var, ISignature signature, ESTDisplayOptions displayOptions, ref EEditorPosition foundAdditionalInfo)
    {
      if (precom != null)
      {
        IList<ISignature> signs = new List<ISignature>();
        IList<IVariable> vars = new List<IVariable>();
        IList<int> calculatedSizes = null;
        signs.Add(signature);
        vars.Add(var);
        APEnvironment.LMServiceProvider.PreCompileStorageSizeEstimatorService.CalculateVariableSizes(precom, signs, vars, out calculatedSizes);
        int compTypeSize = APEnvironment.LMServiceProvider.PreCompileStorageSizeEstimatorService.CalculateTypeSize(precom, signature, var.Type);

        if (calculatedSizes.Count != 1)
        {
          // An error token is written when the result count is not one.
          stwriter.AddToken("(*alles falsch*)", ESTOptions.Error);
        }
        else
        {
          foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailSize);
          if (displayOptions.HasFlag(ESTDisplayOptions.Calculated_Sizes))
          {
            string s = "  (*calculated type size: " + compTypeSize.ToString() + "*)";
            stwriter.AddToken(s, ESTOptions.Comment_Normal);
          }
        }
      }
    }

    /// <summary>
    /// Lists each cross reference whose code id resolves in the global scope, library-qualified,
    /// each followed by ", ".
    /// </summary>
    private static void ProcessCrossreferences(STWriterHelper stwriter, bool bWithCrossreferences, IVariable var, ILMCompiledApplicationTypification compiledApplTypification)
    {
      if (bWithCrossreferences)
      {
        stwriter.AddToken("(* CR: ", ESTOptions.Comment_Normal);
        foreach (ICrossReference curCR in var.CrossReferences)
        {
          if (compiledApplTypification != null)
          {
            ISignature sig = compiledApplTypification.CreateGlobalScope()[curCR.CodeId];

            if (sig != null)
            {
              string stFullName = sig.OrgName;

              if (sig.LibraryPath != null && sig.LibraryPath != string.Empty)
              {
                stFullName = sig.LibraryPath + "." + stFullName;
              }
              stwriter.AddToken(stFullName + ", ", ESTOptions.Comment_Normal);
            }
          }
        }
        stwriter.AddToken("*)", ESTOptions.Comment_Normal);
      }
    }

    /// <summary>
    /// Writes area and offset as a comment; bit locations also show the bit number, and other
    /// locations also show the compiled type size in the POU's scope. E.g. offset 16, bit 3 gives
    /// "(* Area: &lt;area&gt;, Offset: 0x10 (16), BitNr: 0x3 (3)*)".
    /// </summary>
    private static void ProcessDataLocation(STWriterHelper stwriter, IVariable var, ILMCompiledApplicationTypification compiledApplTypification, ISignature signature, ESTDisplayOptions displayOptions, ref EEditorPosition foundAdditionalInfo)
    {
      if (var.DataLocation != null)
      {
        if (var.DataLocation.IsBitLocation)
        {
          foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailLocation);
          if (displayOptions.HasFlag(ESTDisplayOptions.Location))
          {
            StringBuilder sbLocation = new StringBuilder();
            sbLocation.Append("(* Area: ");
            sbLocation.Append(var.DataLocation.Area);
            sbLocation.Append(", Offset: ");
            sbLocation.AppendFormat("0x{0:X} ({0})", var.DataLocation.Offset);
            sbLocation.Append(", BitNr: ");
            sbLocation.AppendFormat("0x{0:X} ({0})", var.DataLocation.BitNr);
            sbLocation.Append("*)");
            string stLocationInfo = sbLocation.ToString();
            stwriter.AddToken(stLocationInfo, ESTOptions.Comment_Normal);
          }
        }
        else
        {
          foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailLocation);
          if (displayOptions.HasFlag(ESTDisplayOptions.Location))
          {
            StringBuilder sbLocation = new StringBuilder();
            sbLocation.Append("(* Area: ");
            sbLocation.Append(var.DataLocation.Area);
            sbLocation.Append(", Offset: ");
            sbLocation.AppendFormat("0x{0:X} ({0})", var.DataLocation.Offset);                
            sbLocation.Append("*)");
            string stLocationInfo = sbLocation.ToString();
            stwriter.AddToken(stLocationInfo, ESTOptions.Comment_Normal);
          }
          if (compiledApplTypification != null)
          {
            // The size flag is recorded whenever a typificator exists, whatever the display
            // option.
            foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailSize);
            if (displayOptions.HasFlag(ESTDisplayOptions.Calculated_Sizes))
            {
              IScope scope = compiledApplTypification.CreateScope(signature.Id);
              int calculatedSize = var.CompiledType.Size(scope);
              string s = "(* Size : " + calculatedSize.ToString() + " *)";
              stwriter.AddToken(s, ESTOptions.Comment_Normal);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the signature's library path and object guid. When the signature has no library path
    /// but has a parent, both come from the parent signature, e.g. for a method inside a library
    /// function block.
    /// </summary>
    private static string GetLibraryPath(ISignature signature, ILMCompiledApplicationSet compiledApplSet, out Guid gdRelatedObject)
    {
      string library = signature.LibraryPath;
      gdRelatedObject = signature.ObjectGuid;

      if (string.IsNullOrEmpty(library) && compiledApplSet != null && (-1 != signature.ParentSignatureId))
      {
        ISignature sigPOU = compiledApplSet.GetSignatureById(signature.ParentSignatureId);
        library = sigPOU.LibraryPath;
        gdRelatedObject = sigPOU.ObjectGuid;
      }
      return library;
    }

    /// <summary>
    /// Produces the implementation lines. It resolves the compiled POU, checks access for protected
    /// library POUs, picks the parse tree (its own or the precompiled one), and runs
    /// STCodegenerator with optional disassembly. Finally it builds the statement offset map.
    /// </summary>
    private static List<STCodeLine> ProcessImplementation(ILMPouSet lmPouSet, ISignature signature, ICompiledPOU cpou, DisassemblerCreateParams disassemblerCreateParams, ESTDisplayOptions displayOptions, ref EEditorPosition foundAdditionalInfo, out Dictionary<int, int> htStatementsWithInstructionOffsets)
    {
      htStatementsWithInstructionOffsets = new Dictionary<int, int>();
      STWriterHelper stwriter = new STWriterHelper();

      ILMPreCompileSet precom = null;
      ILMCompiledApplicationSet compiledApplSet = null;
      ILMCompiledApplicationTypification compiledApplTypification = null;

      GetApplicationSets(lmPouSet, out precom, out compiledApplSet, out compiledApplTypification);

      // When no compiled POU was passed, it is looked up by signature id in the compiled
      // application, then by object guid; without a compiled application, the precompile set is
      // used.
      if (cpou == null)
      {
        if (compiledApplSet != null)
        {
          cpou = compiledApplSet.GetCompiledPOUById(signature.Id);
          if (cpou == null && signature.ObjectGuid != Guid.Empty)
          {
            cpou = compiledApplSet.GetCompiledPOU(signature.ObjectGuid);
          }
        }
        else if (precom != null)
        {
          cpou = precom.GetCompiledPOU(signature.ObjectGuid);
        }
      }

      bool bAccessAllowed = true;

      //check for password of special objects like FB_Base
      Guid gdRelatedObject;
      string library = GetLibraryPath(signature, compiledApplSet, out gdRelatedObject);
      // Only POUs with a library path whose compiled POU is marked NoAccess go through this check;
      // all others keep access.
      if (library != string.Empty && cpou as ICompiledPOU8 != null && (cpou as ICompiledPOU8).NoAccess)
      {
        ILMPreCompileSet precompLib = lmPouSet as ILMPreCompileSet;
        if (precompLib == null)
        {
          precompLib = Utils.GetPreCompileSet(library);
        }

        // In a source library whose project is found, access depends on whether the object's
        // default editor view can be opened; the view is closed at once. Non-source libraries and
        // any exception deny access.
        if (Utils.IsSourceLibrary(precompLib))
        {
          IProject project = Utils.GetProjectByLibraryId(library);
          if (project != null)
          {
            try
            {
              IMetaObjectStub metaobject = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, gdRelatedObject);
              Type tType = metaobject.ObjectType;
              Type[] tEmbeddedObjectTypes = metaobject.EmbeddedObjectTypes;
              Guid gdDefaultView = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(tType, tEmbeddedObjectTypes);

              IEditorView editorView = APEnvironment.Engine.Frame.OpenEditorView(metaobject, gdDefaultView, null);

              bAccessAllowed = editorView != null;

              //otherwise the password has no effect if the library is configured to give only compiled code
              APEnvironment.Engine.Frame.CloseView(editorView);
            } 
            catch (Exception)
            {
              bAccessAllowed = false;
            }
          }
        }
        else
        {
          bAccessAllowed = false;
        }
      }

      // Without access only a notice line is written, with no code.
      if (!bAccessAllowed)
      {
        stwriter.AddToken("// " + Strings.NoAccessError, ESTOptions.Comment_Normal);
        stwriter.NewLine();
      }
      else if (cpou != null)
      {
        bool bAddDisassembly = false;
        if (displayOptions.HasFlag(ESTDisplayOptions.Disassembly))
        {
          bAddDisassembly = true;
        }

        //if no ParseTree is found, than try to find ParseTree for function/function block/actions/methods from precompile
        ICompiledPOU cpouParseTree = null;
        //check if NoAccess flag is valid for current components state
        bool bNoAccess = cpou.GetFlag(CompiledPOUFlags.NoAccess);
        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0))
        {
          bNoAccess = cpou.ParseTree == null;
        }
        if (bNoAccess)
        {
          // The precompiled version is used only if it has a parse tree and isn't marked NoAccess;
          // a notice line tells which case applies.
          ICompiledPOU cpouParseTreePrecompile = TryGetPrecompileCPOU(compiledApplSet, signature);
          if (cpouParseTreePrecompile == null || cpouParseTreePrecompile.ParseTree == null || cpouParseTreePrecompile.GetFlag(CompiledPOUFlags.NoAccess))
          {
            stwriter.AddToken("// " + Strings.ParseTreeCantFind, ESTOptions.Comment_Normal);
            stwriter.NewLine();
          }
          else
          {
            stwriter.AddToken("// " + Strings.ImplementationFromPrecompile, ESTOptions.Comment_Normal);
            stwriter.NewLine();

            //from precompile, for functions and methods only
            cpouParseTree = cpouParseTreePrecompile;
          }

          // Otherwise the compiled POU is kept; its parse tree may be null, which the
          // null-conditional calls below tolerate.
          if (cpou != null && cpouParseTree == null)
          {
            cpouParseTree = cpou;
          }
        }
        else
        {
          cpouParseTree = cpou;
        }

        ICodeBytesOnlyDisassembler disassembler = GetDisassembler(disassemblerCreateParams, cpou, ref foundAdditionalInfo);

        STCodegenerator stCoder = null;
        // The generator takes the compiled POU for disassembly, while the visited parse tree may
        // come from the precompiled POU.
        stCoder = new STCodegenerator(cpou, disassembler, bAddDisassembly);

        if (stCoder.DisassemblyExists)
        {
          // The prolog and epilog wrap the visited statements with disassembly output.
          stCoder.WriteDisassemblyProlog();
          cpouParseTree.ParseTree?.AcceptVisitor(stCoder);
          stCoder.WriteDisassemblyEpilog();

          // Generator line indexes start at 0, so each value is shifted by the lines already in
          // the writer; e.g. one notice line moves value 5 to 6.
          int iOffsetAligner = stwriter.CodeLines.Count;
          foreach (KeyValuePair<int, int> kvp in stCoder.StatementsWithInstructionOffsets)
          {
            htStatementsWithInstructionOffsets.Add(kvp.Key, kvp.Value + iOffsetAligner);
          }
        }
        else
        {
          cpouParseTree.ParseTree?.AcceptVisitor(stCoder);
          // Without disassembly, the flag set by GetDisassembler is removed again.
          foundAdditionalInfo = RemoveFlag(foundAdditionalInfo, EEditorPosition.STDetailDisassembly);
        }
        List<STCodeLine> slcodelines = stCoder.CodeLines;

        stwriter.AppendCodeLines(slcodelines);
      }

      if (foundAdditionalInfo != 0)
      {
        foundAdditionalInfo = RemoveFlag(foundAdditionalInfo, EEditorPosition.Undefined);
      }

      return stwriter.CodeLines;
    }

    /// <summary>
    /// The factory may return null; the disassembly flag is set only when a disassembler exists and
    /// the POU has compiled code.
    /// </summary>
    private static ICodeBytesOnlyDisassembler GetDisassembler(DisassemblerCreateParams disassemblerCreateParams, ICompiledPOU cpou, ref EEditorPosition foundAdditionalInfo)
    {
      ICodeBytesOnlyDisassembler disassembler = null;

      disassembler = DisassemblerFactory.Instance.Create(disassemblerCreateParams);

      if (disassembler != null && cpou.CompiledCode != null)
      {
        foundAdditionalInfo = AddFlag(foundAdditionalInfo, EEditorPosition.STDetailDisassembly);
      }
      return disassembler;
    }

    /// <summary>
    /// Same probing as in ProcessDeclaration; either set may be null.
    /// </summary>
    private static void GetApplicationSets(PELTELOR.ElreVia.Core.LanguageModel.ILMPouSet lmPouSet, out ILMPreCompileSet precom, out ILMCompiledApplicationSet compiledApplSet, out ILMCompiledApplicationTypification compiledApplTypification)
    {
      precom = lmPouSet as ILMPreCompileSet;
      compiledApplSet = lmPouSet as ILMCompiledApplicationSet;
      compiledApplTypification = APEnvironment.LMServiceProvider.CompileService.GetTypificator(lmPouSet.ApplicationGuid);
    }

    /// <summary>
    /// Splits comment tokens that contain newlines into separate code lines, and turns runs of
    /// trailing newline tokens into empty lines.
    /// </summary>
    internal static List<STCodeLine> CleanUpCodeLines(List<STCodeLine> codeLines)
    {
      List<STCodeLine> lines = new List<STCodeLine>();

      foreach (var line in codeLines)
      {
        var outerText = line.ToString();
        //check all code lines if a comment contains Environment.NewLine
        if (outerText.Contains(Environment.NewLine))
        {
          var newline = new STCodeLine();
          string textToWrite = "";
          bool isComment = false;

          foreach (var token in line.TokenList)
          {
            if (token.Type == ESTOptions.Comment_Docu || token.Type == ESTOptions.Comment_Normal)
            {
              if (token.Text.Contains(Environment.NewLine))
              {
                isComment = true;

                string pattern = "(" + Environment.NewLine + ")";  // Split on new lines.
                // The capture group keeps the separators. E.g. "(*a\r\nb*)" splits into "(*a",
                // "\r\n" and "b*)": the first two produce the line "(*a\r\n", and the last
                // produces "b*)\r\n".
                string[] array = System.Text.RegularExpressions.Regex.Split(token.Text, pattern);

                for (int i = 0; i < array.Length; i++)
                {
                  var item = array[i];

                  if (item == Environment.NewLine || i == array.Length - 1)
                  {
                    newline.AddToken(textToWrite + (item == Environment.NewLine ? "" : item) + Environment.NewLine, token.Type);
                    lines.Add(newline);
                    newline = new STCodeLine();
                    textToWrite = "";
                  }
                  else
                  {
                    textToWrite += item;
                  }
                }
              }
              else
              {
                newline.AddToken(token.Text, token.Type);
              }
            }
            else
            {
              newline.AddToken(token.Text, token.Type);
            }
          }

          // Lines whose newlines were only in non-comment tokens are kept unchanged and the
          // rebuilt tokens are discarded. After a split, tokens that followed the comment are
          // still in newline, which is added as the last line.
          if (isComment)
          {
            lines.Add(newline);
          }
          else
          {
            lines.Add(line);
          }
        }
        else
        {
          lines.Add(line);
        }

        // Trailing newline tokens are counted from the end, and n of them add n-1 empty lines;
        // e.g. three give two.
        if (line.ToString().EndsWith("\r\n\r\n"))
        {
          int iLineBreaks = 0;
          for (int i = line.TokenList.Count - 1; i >= 0; i--)
          {
            if (line.TokenList[i].Text != Environment.NewLine)
            {
              break;
            }
            iLineBreaks++;
          }

          for (int i = 0; i < iLineBreaks - 1; i++)
          {
            // Add empty lines but not the first empty line (to be consistent with ELREVIA)
            lines.Add(new STCodeLine(""));
          }
        }
      }

      return lines;
    }
    #endregion

    #region [Properties]
    /// <summary>
    /// Meaningful only after BuildSTCode has run.
    /// </summary>
    internal EEditorPosition FoundAdditionalInfo
    {
      get { return _eFoundAdditionalInfo; }
    }
    /// <summary>
    /// Null before BuildSTCode has run.
    /// </summary>
    internal Dictionary<int, int> StatementsWithInstructionOffsets
    {
      get { return _htStatementsWithInstructionOffsets; }
    }
    #endregion
  }
}
