using System;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Interfaces;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
  public partial class RiscFrontEnd : 
    ICodegenerator11,
    ICodegenerator10, 
    ICodegenerator9,
    ICodegenerator8, 
    ICodegenerator7, 
    ICodegenerator6,
    ICodegenerator5, 
    ICodegenerator4, 
    ICodegenerator3,
    ICodegenerator2, 
    ICodegenerator, 
    IRiscFrontEnd3, 
    IRiscFrontEnd2,
    IRiscFrontEnd,
    ICodeRelocater2, 
    ICodeRelocater, 
    IDisassembler2,
    IDisassembler, 
    ICPPCompatibleCodegenerator,ISubroutineCodegenerator
  { 
    #region ICodegenerator2 Members
    public bool GenerateInstanceAccess(
      IDeRefAccessExpression deref, 
      int nOffset, 
      IIndexInfo indexinfo,
      ICompiledType ctype,  
      // ie int[15]
      IAccessMode am,
      bool bMisalignedParam)
    {
      IRegister OldIndexReg;
      int OldIndexOffset;

      // Calculate index into array
      HandleIndexPreLoad(indexinfo, am, out OldIndexReg, out OldIndexOffset);

      // Instance access always addresses relative to the instance pointer, which belongs to the
      // back end, so unlike the dereferencing overload this method never frees it.
      IRegister regInstance = BackEnd.InstancePointer;


      if (am.GetAccessMode(AccessModeFlags.ADRESS))
      {
        // Get address of instance (&instance)
        IRegister regAddress = BackEnd.AllocateRegister(TypeClass.POINTER);
        BackEnd.CodeLoadAddress(regInstance, OldIndexReg, nOffset, regAddress, OldIndexOffset);
        TopOfStack.Register = regAddress;

        // For string handling, we need to know the alignment. This is 
        // required for code generation to work correctly when we later
        // use variable.Sizeof.
        if (Adapter.IsString(ctype.BaseType.Class) && OldIndexReg == null)
        {
          // For strings addressed without an index register the constant offset is kept as the
          // alignment, which later size-based code relies on.
          TopOfStack.Alignment = nOffset;
        }
      }
      else
      {
        bool misaligned = false;
        IRiscBackEndMisalignedAccess misalignedAccess = null;

        // ELREVIA 3.5.7.0
        if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
        {
          // if the used deref access expression is tagged [REF = ref_TO_MisByte,AT] 
          // the codegen gets the information of the tag here and needs to
          // use the misaligned load and store instructions.
          misaligned = bMisalignedParam;
          // A misaligned request is dropped when the back end lacks misaligned instructions, so
          // the later misalignedAccess calls are only reached with a non-null interface.
          misalignedAccess = BackEnd as IRiscBackEndMisalignedAccess;
          if (misaligned && misalignedAccess == null)
            misaligned = false;
        }
        // ELREVIA 3.5.4.3
        else if (
          (BackEnd is IRiscBackEndMisalignedAccess) &&
          CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
        {
          // use the unaligned operators if the expression base
          // is a usertype with (-pack 1 attribute)
          IUserdefType udt = deref.Type as IUserdefType;
          if (udt != null)
          {
            ISignature4 sign = Adapter.FindSignature(udt.SignatureId) as ISignature4;
            // Single-byte types can never be misaligned, so only types larger than one byte take
            // the misaligned path.
            if (sign != null && Adapter.GetTypeSize(ctype.Class) > 1)
            { // only for 2 byte, 4byte and 8byte datatype
              if (sign.PackMode == 1 // 1 byte stuct member alignment
                || (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)
                  && sign.PackMode >= 0 && sign.PackMode < 4))
              {
                // use the misalign commands to work with not allowed address alignments
                misalignedAccess = BackEnd as IRiscBackEndMisalignedAccess;
                misaligned = true;
              }
            }
          }
        }

        if (am.GetAccessMode(AccessModeFlags.READ))
        {
          bool bAtomicDone = false;

          // use atomic load if necessary
          if (Adapter.IsLType(ctype.Class) &&
            BackEnd is IAtomicLoadStore64BackEnd)
          {
            // ELREVIA 3.5.11.0-3.5.11.999 atomic 64 bit operations 
            //  permitted **not** for direct access (qualified with AT)
            if ((CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0) &&
              !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)) ||
              // ELREVIA 3.5.12+
              //  permitted for direct access (-qualified with AT-) and
              //  forbidden for misaligned access
              (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0) && !misaligned))
            {
              // The back end may decline the atomic load through bAtomicDone; the normal load
              // below then runs instead, and the returned register is used only when it succeeded.
              IRegister regReadVal = ((IAtomicLoadStore64BackEnd)BackEnd).CodeLoadAbsoluteAtomic64(ctype.Class, regInstance,
                OldIndexReg, nOffset, OldIndexOffset, out bAtomicDone);
              if (bAtomicDone)
              {
                // From 3.5.12 the atomic path is never entered when misaligned, but in the 3.5.11
                // range it can be, so this asserts that the two did not coincide.
                BackEnd.Assert(!misaligned, "pack-mode not allowed");
                TopOfStack.Register = regReadVal;
              }
            }
          }

          // do the default variable load. either for non-64bit values OR for a platform without atomic 64bit capabilities.
          if (!bAtomicDone)
          {
            if (ctype.Class == TypeClass.VECTOR)
            {
              IRegister register = null;
              IVectorType vt = (IVectorType)ctype;
              bool bConstDim;
              VectorBackEnd.CodeLoadVec(vt.Base.Class, vt.DimensionInt(Scope, out bConstDim), true,
                regInstance, OldIndexReg, nOffset, OldIndexOffset, ref register);
              TopOfStack.Register = register;
            }
            else
            {
              IRegister reg = BackEnd.AllocateRegister(ctype.Class);
              // use misaligned versions of the load instructions
              if (misaligned)
              {
                misalignedAccess.CodeLoadMisaligned(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
              }
              else
              {
                BackEnd.CodeLoad(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
              }
              TopOfStack.Register = reg;
            }
          }
        }
        else if (am.GetAccessMode(AccessModeFlags.STORE))
        {
          // use atomic store if necessary
          bool bAtomicDone = false;
          if (Adapter.IsLType(ctype.Class) &&
            BackEnd is IAtomicLoadStore64BackEnd)
          {
            // ELREVIA 3.5.11.0-3.5.11.999 atomic 64 bit operations 
            //  permitted **not** for direct access (qualified with AT)
            if ((CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0) &&
              !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)) ||
              // ELREVIA 3.5.12+
              //  permitted for direct access (-qualified with AT-) and
              //  forbidden for misaligned access
              (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0) && !misaligned))
            {
              // If the back end declines the atomic store, bAtomicDone stays false and the
              // ordinary store below writes the value.
              bAtomicDone = ((IAtomicLoadStore64BackEnd)BackEnd).CodeStoreAbsoluteAtomic64(ctype.Class, regInstance, OldIndexReg,
                nOffset, OldIndexOffset, TopOfStack.Register);
              if (bAtomicDone)
              {
                BackEnd.Assert(!misaligned, "pack-mode not allowed");
              }
            }
          }

          // do the default variable store. either for non-64bit values OR for a platform without atomic 64bit capabilities.
          if (!bAtomicDone)
          {
            if (ctype.Class == TypeClass.VECTOR)
            {
              IVectorType vt = (IVectorType)ctype;
              bool bConstDim;
              VectorBackEnd.CodeStoreVec(vt.Base.Class, vt.DimensionInt(Scope, out bConstDim), true,
                regInstance, OldIndexReg, nOffset, OldIndexOffset, TopOfStack.Register);
            }
            else
            {
              IRegister reg = TopOfStack.Register;
              // use misaligned versions of the store instructions
              if (misaligned)
              {
                misalignedAccess.CodeStoreMisaligned(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
              }
              else
              {
                BackEnd.CodeStore(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
              }
            }
          }
        }
        else if(am.GetAccessMode(AccessModeFlags.SET) || am.GetAccessMode(AccessModeFlags.RESET))//when set =true;when reset=false.
        {
          string label = Adapter.MakeUniqueLabel("SETRESET_END");
          IRegister reg = TopOfStack.Register;
          // SET and RESET both skip the store when the operand is zero: SET stores the operand
          // itself (non-zero), RESET stores a constant zero, so a false operand leaves the
          // variable untouched.
          GenerateJump(Operator.JE,ctype.Class,reg,0,label);
          if(am.GetAccessMode(AccessModeFlags.SET))/*set the var to be true*/
          {
            // use misaligned versions of the store instructions
            if (misaligned)
            {
              misalignedAccess.CodeStoreMisaligned(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
            }
            else
            {
              BackEnd.CodeStore(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
            }
          }
          else
          {   /*reset the var to be false*/
            IRegister regReset = BackEnd.AllocateRegister(PointerType);
            BackEnd.CodeLoadConstant(0,PointerType,regReset);
            // use misaligned versions of the store instructions
            if (misaligned)
            {
              misalignedAccess.CodeStoreMisaligned(ctype.Class, regInstance, OldIndexReg, nOffset, regReset, OldIndexOffset);
            }
            else
            {
              BackEnd.CodeStore(ctype.Class, regInstance, OldIndexReg, nOffset, regReset, OldIndexOffset);
            }
            // The zero was loaded as PointerType but is stored with ctype.Class, so the store
            // width follows the variable, not the register.
            BackEnd.FreeRegister(regReset);
          }

          BackEnd.DefineLabel(label);
        }
        else
        {
          BackEnd.Assert(false, "AccessMode not defined!");
        }
      }
      // Runs on every access mode so the index register from HandleIndexPreLoad is always
      // released.
      HandleIndexPostLoad(indexinfo, OldIndexReg);

      return true;
    }

    public bool Generate(
      IDeRefAccessExpression deref, 
      int nOffset, 
      IIndexInfo indexinfo,
      ICompiledType ctype,  
      // ie int[15]
      IAccessMode am)
    {
      return Generate(
        deref,
        nOffset,
        indexinfo,
        ctype,
        am, 
        false); // no misaligned access
    }

    public bool Generate(
      IDeRefAccessExpression deref, 
      int nOffset, 
      IIndexInfo indexinfo,
      ICompiledType ctype,  
      // ie int[15]
      IAccessMode am,
      bool bMisalignedParam)
    {
      IRegister OldIndexReg;
      int OldIndexOffset;

      // Calculate index into array
      HandleIndexPreLoad(indexinfo, am, out OldIndexReg, out OldIndexOffset);

      // The base expression is generated inside saved attributes so that its evaluation does not
      // change the caller's top-of-stack state; only its result register is taken.
      PushAttributes();
      Adapter.Generate(deref.Base);
      IRegister regInstance = TopOfStack.Register;
      PopAttributes();


      // ELREVIA 3.5.6.0, 3.5.7.0 removed Stuct 2 ^ pack member 
      // padding in RISC code. This requires a misaligned 
      // access to struct using the normal load and store
      // commands.

      // Do not enable misaligned access by default
      // It might be really slow on some targets and it 
      // does no harm to have it disabled by default.
      bool bMisaligned = false;
      IRiscBackEndMisalignedAccess misalignedAccess = null;

      if (am.GetAccessMode(AccessModeFlags.ADRESS))
      {
        // Get address of instance (&instance)
        IRegister regAddress = BackEnd.AllocateRegister(TypeClass.POINTER);
        BackEnd.CodeLoadAddress(regInstance, OldIndexReg, nOffset, regAddress, OldIndexOffset);
        // The base register is no longer needed once its address plus offset sits in regAddress;
        // index cleanup must still run because this branch returns early.
        BackEnd.FreeRegister(regInstance);
        HandleIndexPostLoad(indexinfo, OldIndexReg);
        TopOfStack.Register = regAddress;
        return true;
      }
      else
      {
        bMisaligned = false;
        misalignedAccess = null;

        // ELREVIA 3.5.7.0
        if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
        {
          // if the used deref access expression is tagged [REF = ref_TO_MisByte,AT] 
          // the codegen gets the information of the tag here and needs to
          // use the misaligned load and store instructions.
          bMisaligned = bMisalignedParam;
          // A misaligned request is dropped when the back end lacks misaligned instructions, so
          // the later misalignedAccess calls are only reached with a non-null interface.
          misalignedAccess = BackEnd as IRiscBackEndMisalignedAccess;
          if (bMisaligned && misalignedAccess == null)
            bMisaligned = false;
        }
        else
        {
          // ELREVIA 3.5.6.0
          if ((BackEnd is IRiscBackEndMisalignedAccess)
            && (deref.Type.Class == TypeClass.USERDEF)
            && CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
          {
            // use the unaligned operators if the expression base
            // is a usertype with (-pack 1 attribute)
            IUserdefType udt = deref.Type as IUserdefType;
            if (udt != null)
            {
              ISignature4 sign = Adapter.FindSignature(udt.SignatureId) as ISignature4;
              if (sign != null && Adapter.GetTypeSize(ctype.Class) > 1)
              { 
                // only for 2 byte, 4byte and 8byte datatype
                if (sign.PackMode == 1 || (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)
                  && sign.PackMode >= 0 && sign.PackMode < 4))
                { // 1 byte stuct member alignment
                  // use the misalign commands to work with not allowed address alignments
                  misalignedAccess = BackEnd as IRiscBackEndMisalignedAccess;
                  bMisaligned = true;
                }
              }
            }
          }
        }

        bool bReleaseInstance = true;

        if (am.GetAccessMode(AccessModeFlags.READ))
        {
          bool bAtomicDone = false;

          // use atomic load if necessary
          if (Adapter.IsLType(ctype.Class) &&
            BackEnd is IAtomicLoadStore64BackEnd)
          {
            // ELREVIA 3.5.11.0-3.5.11.999 atomic 64 bit operations 
            //  permitted **not** for direct access (qualified with AT)
            if ((CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0) &&
              !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)) ||
              // ELREVIA 3.5.12+
              //  permitted for direct access (-qualified with AT-) and
              //  forbidden for misaligned access
              (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0) && !bMisaligned))
            {
              IRegister regReadVal = ((IAtomicLoadStore64BackEnd)BackEnd).CodeLoadAbsoluteAtomic64(ctype.Class, regInstance,
                OldIndexReg, nOffset, OldIndexOffset, out bAtomicDone);
              if (bAtomicDone)
              {
                BackEnd.Assert(!bMisaligned, "pack-mode not allowed");
                TopOfStack.Register = regReadVal;
              }
            }
          }

          // do the default variable load. either for non-64bit values OR for a platform without atomic 64bit capabilities.
          if (!bAtomicDone)
          {
            if (ctype.Class == TypeClass.VECTOR)
            {
              IRegister register = null;
              IVectorType vt = (IVectorType)ctype;
              bool bConstDim;
              VectorBackEnd.CodeLoadVec(vt.Base.Class, vt.DimensionInt(Scope, out bConstDim), true,
                regInstance, OldIndexReg, nOffset, OldIndexOffset, ref register);
              TopOfStack.Register = register;
            }
            else
            {
              IRegister reg = null;
              // With UseCleanPointerLoad the pointer is loaded into the register that held the
              // base address, so that register becomes the result and must not be freed below.
              if ((ctype.Class == TypeClass.POINTER) && (BackEnd is IRiscBackEnd4) && ((BackEnd as IRiscBackEnd4).GetProperty(CodegeneratorProperties.UseCleanPointerLoad)))
              {
                reg = regInstance;
                // Ownership of regInstance moves to TopOfStack here; freeing it at the end would
                // release the result register.
                bReleaseInstance = false;
              }
              else
              {
                reg = BackEnd.AllocateRegister(ctype.Class);
              }

              // use misaligned versions of the load instructions
              if (bMisaligned)
              {
                misalignedAccess.CodeLoadMisaligned(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
              }
              else
              {
                BackEnd.CodeLoad(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
              }
              TopOfStack.Register = reg;
            }
          }
        }
        else if (am.GetAccessMode(AccessModeFlags.STORE))
        {
          // use atomic store if necessary
          bool bAtomicDone = false;
          if (Adapter.IsLType(ctype.Class) &&
            BackEnd is IAtomicLoadStore64BackEnd)
          {
            // ELREVIA 3.5.11.0-3.5.11.999 atomic 64 bit operations 
            //  permitted **not** for direct access (qualified with AT)
            if ((CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0) &&
              !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0)) ||
              // ELREVIA 3.5.12+
              //  permitted for direct access (-qualified with AT-) and
              //  forbidden for misaligned access
              (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0) && !bMisaligned))
            {
              bAtomicDone = ((IAtomicLoadStore64BackEnd)BackEnd).CodeStoreAbsoluteAtomic64(ctype.Class, regInstance, OldIndexReg,
                nOffset, OldIndexOffset, TopOfStack.Register);
              if (bAtomicDone)
              {
                BackEnd.Assert(!bMisaligned, "pack-mode not allowed");
              }
            }
          }

          // do the default variable store. either for non-64bit values OR for a platform without atomic 64bit capabilities.
          if (!bAtomicDone)
          {
            if (ctype.Class == TypeClass.VECTOR)
            {
              IVectorType vt = (IVectorType)ctype;
              bool bConstDim;
              VectorBackEnd.CodeStoreVec(vt.Base.Class, vt.DimensionInt(Scope, out bConstDim), true,
                regInstance, OldIndexReg, nOffset, OldIndexOffset, TopOfStack.Register);
            }
            else
            {
              IRegister reg = TopOfStack.Register;
              // use misaligned versions of the store instructions
              if (bMisaligned)
              {
                misalignedAccess.CodeStoreMisaligned(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
              }
              else
              {
                BackEnd.CodeStore(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
              }
            }
          }
        }
        else if (am.GetAccessMode(AccessModeFlags.SET) || am.GetAccessMode(AccessModeFlags.RESET))//when set =true;when reset=false.
        {
          string label = Adapter.MakeUniqueLabel("SETRESET_END");
          IRegister reg = TopOfStack.Register;
          // SET and RESET both skip the store when the operand is zero, so a false operand leaves
          // the variable untouched; SET stores the operand, RESET stores a loaded zero.
          GenerateJump(Operator.JE, ctype.Class, reg, 0, label);
          if (am.GetAccessMode(AccessModeFlags.SET))/*set the var to be true*/
          {
            // use misaligned versions of the store instructions
            if (bMisaligned)
            {
              misalignedAccess.CodeStoreMisaligned(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
            }
            else
            {
              BackEnd.CodeStore(ctype.Class, regInstance, OldIndexReg, nOffset, reg, OldIndexOffset);
            }
          }
          else
          {   /*reset the var to be false*/
            IRegister regReset = BackEnd.AllocateRegister(PointerType);
            BackEnd.CodeLoadConstant(0, PointerType, regReset);
            // use misaligned versions of the store instructions
            if (bMisaligned)
            {
              misalignedAccess.CodeStoreMisaligned(ctype.Class, regInstance, OldIndexReg, nOffset, regReset, OldIndexOffset);
            }
            else
            {
              BackEnd.CodeStore(ctype.Class, regInstance, OldIndexReg, nOffset, regReset, OldIndexOffset);
            }
            BackEnd.FreeRegister(regReset);
          }
          BackEnd.DefineLabel(label);
        }
        else
        {
          BackEnd.Assert(false, "AccessMode not defined!");
        }

        HandleIndexPostLoad(indexinfo, OldIndexReg);
        // regInstance was produced by generating deref.Base, so this method owns it and frees it
        // unless it now holds the loaded pointer.
        if(bReleaseInstance)
          BackEnd.FreeRegister(regInstance);
      }

      return true;
    }

    /// <summary>
    /// Emits a jump to the case label when the switch value lies between Low and High inclusive;
    /// values outside the range fall through to the end label defined at the bottom.
    /// </summary>
    public bool Generate(ICaseRangeExpression caserange)
    {
      // must ignore label here

      string OldContinueLabel = Adapter.MakeUniqueLabel("__CaseRangeEnd__");
      TypeClass tc = caserange.Low.Type.Class;

      IRegister RegSwitch = GetRegSwitch(caserange);
      string Label = GetLabel(caserange);

      BackEnd.Assert(RegSwitch != null, "Case range switch register == null");
      BackEnd.Assert(Label != null, "Case range switch label == null");

      // 1. test low limit

      bool bDone = false;
      if (caserange.Low.IsLiteral)
      {
        Int64Union Literal = Int64Union.Empty();
        if (GetLiteral(caserange.Low.Literal(m_scope), tc, ref Literal))
        {
          // A literal bound is first tried as a compare-with-immediate jump; if the back end
          // cannot, it computes the comparison into a temporary, and otherwise the bound is
          // evaluated as an expression.
          if (BackEnd.CodeJump(Operator.JL, tc, RegSwitch, 
            Literal.m_long, OldContinueLabel))
          {
            bDone = true;
          }
          else
          {
            // other possibility
            IRegister regTemp = BackEnd.AllocateRegister(tc);
            // JG, regTemp, RegSwitch - compensated by earlier code
            if (BackEnd.CodeOperatorConst(Operator.JL, tc, RegSwitch,
              Literal.m_long, ref regTemp,false))
            {
              BackEnd.CodeJump(regTemp, OldContinueLabel, false);
              BackEnd.FreeRegister(regTemp);
              bDone = true;
            }
            else
              BackEnd.FreeRegister(regTemp);
          }
        }
      }
      if (!bDone)
      {
        PushAttributes();
        Adapter.Generate(caserange.Low);
        IRegister regTemp2 = TopOfStack.Register;
        PopAttributes();
        // JG, regTemp2, RegSwitch - compensated by earlier code
        BackEnd.CodeOperator(Operator.JL, tc, RegSwitch, regTemp2, ref regTemp2);
        BackEnd.CodeJump(regTemp2, OldContinueLabel, false);
        BackEnd.FreeRegister(regTemp2);
      }

      // 2. test high limit

      bDone = false;
      tc = caserange.High.Type.Class;

      if (caserange.High.IsLiteral)
      {
        Int64Union Literal = Int64Union.Empty();
        if (GetLiteral(caserange.High.Literal(m_scope), tc, ref Literal))
        {
          // Values above High skip to the range end, mirroring the low-limit test.
          if (BackEnd.CodeJump(Operator.JG, tc, RegSwitch, 
            Literal.m_long, OldContinueLabel))
          {
            bDone = true;
          }
          else
          {
            // other possibility
            IRegister regTemp = BackEnd.AllocateRegister(tc);
            // JL, regTemp, RegSwitch - compensated by earlier code
            if (BackEnd.CodeOperatorConst(Operator.JG, tc, RegSwitch,
              Literal.m_long, ref regTemp, false))
            {
              BackEnd.CodeJump(regTemp, OldContinueLabel, false);
              BackEnd.FreeRegister(regTemp);
              bDone = true;
            }
            else
              BackEnd.FreeRegister(regTemp);
          }
        }
      }
      if (!bDone)
      {
        PushAttributes();
        Adapter.Generate(caserange.High);
        IRegister regTemp2 = TopOfStack.Register;
        PopAttributes();
        // JL, regTemp2, RegSwitch - compensated by earlier code
        BackEnd.CodeOperator(Operator.JG, tc, RegSwitch, regTemp2, ref regTemp2);
        BackEnd.CodeJump(regTemp2, OldContinueLabel, false);
        BackEnd.FreeRegister(regTemp2);
      }

      // 3. jump

      BackEnd.CodeJump(Label);

      // 4. skip

      BackEnd.DefineLabel(OldContinueLabel);

      return true;
    }

    /// <summary>
    /// Generates code for case labels
    /// </summary>
    /// <param name="caselabel">The case label.</param>
    /// <returns>true when succeeded</returns>
    public bool Generate(ICaseLabelStatement caselabel)
    {
      IRegister regSwitch = GetRegSwitch(caselabel);
      BackEnd.Assert(regSwitch != null, "Case label switch register == null");

      // enter cases

      bool bUsed = false;
      // One label is shared by all values of this case, so any match jumps to the same target.
      string LabelName = Adapter.MakeUniqueLabel("CASE");

      for (int i = 0; i < caselabel.cases.Length; i++)
      {
        TypeClass tc = caselabel.cases[i].Type.Class;

        // reset case if used twice
        if (GetLabel(caselabel.cases[i]) == null)
        {
          if (m_bDisassemble)
          {
            string sText = caselabel.cases[i].ToString();
            AppendComment(sText);
          }

          if (caselabel.cases[i].IsLiteral)
          {
            Int64Union Literal = Int64Union.Empty();
            if (GetLiteral(caselabel.cases[i].Literal(m_scope), tc, ref Literal))
            {                
              bUsed = true; 
              if (BackEnd.CodeJump(Operator.JE, tc, regSwitch, 
                Literal.m_long, LabelName))
              {
                continue;
              }
              else
              {
                // other possibility
                IRegister regTemp = BackEnd.AllocateRegister(tc);
                if (BackEnd.CodeOperatorConst(Operator.JE, tc, regSwitch,
                  Literal.m_long, ref regTemp,false))
                {
                  BackEnd.CodeJump(regTemp, LabelName, false);
                  BackEnd.FreeRegister(regTemp);
                  continue;
                }
                else
                  BackEnd.FreeRegister(regTemp);
              }
            }
          }

          // The switch register and label are attached to the case expression before generating
          // it, because range expressions read them back through GetRegSwitch and GetLabel.
          SetRegSwitch(caselabel.cases[i], regSwitch);
          SetLabel(caselabel.cases[i], LabelName);
          PushAttributes();
          Adapter.Generate(caselabel.cases[i]);
          IRegister regTemp2 = TopOfStack.Register;
          PopAttributes();
          bUsed = true;
          // A null register means the generated expression emitted its own jump, as a case range
          // does, so no equality test is needed.
          if (regTemp2 != null)
          {
            //IMPORTANT: switch argument must be the first argument since constant propagation is only done for first argument!
            if (BackEnd.CodeJump(Operator.JE, tc, regTemp2,regSwitch, LabelName)) //JE, switch, regTemp2 - compensated by earlier code
            {
              BackEnd.FreeRegister(regTemp2);
            }
            else
            {
              BackEnd.CodeOperator(Operator.JE, tc, regTemp2, regSwitch, ref regTemp2); // JE, regTemp2, regSwitch - compensated by earlier code					
              BackEnd.CodeJump(regTemp2, LabelName, false);
              BackEnd.FreeRegister(regTemp2);
            }
          }
        }
      }

      // define case end if any case expression generated

      if (bUsed)
        SetLabel(caselabel, LabelName);

      return true;
    }

    private void GenerateJumpTable(ICaseStatement casest, IRegister RegSwitch)
    {
      TypeClass tc = casest.Switch.Type.Class;
      // The adapter splits the case values into tables; each table covers Start to End and every
      // entry must lie in that interval.
      IJumpTable[] Tables = Adapter.MakeJumpTables(casest, 5);
      for (int i = 0; i < Tables.Length; ++i)
      {
        IRiscJumpTable Table = BackEnd.CreateJumpTable(tc, Tables[i].Start, Tables[i].End);
        if (Table == null)
        {
          // If the back end cannot build a table, the remaining tables are skipped and no table
          // jump is emitted for them.
          return;
        }
        for (int j = 0; j < Tables[i].Count; ++j)
        {
          // The table index is appended so labels stay distinguishable per table.
          string Label = Adapter.MakeUniqueLabel("JT") + "_" + i.ToString();
          Int64Union i64 = Int64Union.Empty();
          if (!GetLiteral(Tables[i][j].Literal(m_scope), tc, ref i64))
          {
            BackEnd.Assert(false, "Literal value expected");
          }
          BackEnd.Assert(i64.m_long >= Tables[i].Start && i64.m_long <= Tables[i].End, "Unknown jumptable entry");
          // The label is stored on the case value so the case body can later define it as its
          // entry point.
          SetLabel(Tables[i][j], Label);
          Table.AddLabel(Label, i64.m_long);
        }
        BackEnd.CodeJumpTable(RegSwitch, Table);
      }
    }
    #endregion
  }
}
