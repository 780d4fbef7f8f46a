/////////////////////////////////////////////////////////////////////////
//
// Description: 
// Generates object code for ARM
//
/////////////////////////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using System.Reflection;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Utilities;



namespace PELTELOR.ElreVia.CodeCortexM3
{
	public partial class CodeCortexM3 : IRiscBackEnd13
    {
        /// <summary>
        /// A real parameter is passed in an FPU register only when the FPU type is Double and Clang
        /// is set; any other combination gives false.
        /// </summary>
        private bool IsFPURegisterParameter(TypeClass tc)
        {
            if (Adapter.IsReal(tc) &&
                _FPUType == FPUType.Double && Clang)
                 return true;
            return false;
        }

        /// <summary>
        /// Finds the FPU register for parameter iIndexParameter by replaying allocation from the
        /// first parameter in a fresh FPU register manager, so each earlier real parameter takes
        /// its register first, then maps that hardware register onto the matching pseudo-register
        /// of regManIn.
        /// </summary>
        private IRegister GetFPUParameterRegister(int iIndexParameter, List<TypeClass> tcInputs, IRegisterManager2 regManIn)
        {
            IRegisterManager2 fpuParametermanager = CreateFPUParameterRegisterManager();
           	IRegister freg = null;

            for (int i = 0; i <= tcInputs.Count; i++)
            {

                TypeClass tc = tcInputs[i];
                // Non-real parameters allocate nothing in the FPU manager; an LREAL takes a
                // register pair.
                if (Adapter.IsReal(tc))
                {
                    // According to the C++-calling convention and the coding guidelines for the target implementation
                    // a typical C/C++ function with a signature such as f(REAL,LREAL,REAL) would receive the 1st param in S0 and the 3rd in S1...
                    if (tc == TypeClass.REAL)
                        freg = fpuParametermanager.AllocateRegister(RegisterType.REAL);
                    else
                        freg = fpuParametermanager.AllocateRegisterPair(RegisterType.REAL, true);
                }

                // Stopping at the requested index keeps later parameters from taking part in the
                // allocation.
                if (i == iIndexParameter)
                    break;
            }
            
            // freg stays null when no real parameter came up to the index; the Assert reports it
            // and null is returned.
            if (freg == null)
            {
                Assert(false, "Too many real/lreal parameter for native external function call");
                return null;
            }

            // The hardware register number is looked up in the caller's manager so the code
            // generator works with regManIn's pseudo-register objects.
            IRegister fparseudoReg = regManIn.GetRegister(freg.Num, RegisterType.REAL); // pseudo-Register list to map HW-Register
 
            // The target pseudo-register must be free and not already paired.
            Assert(fparseudoReg.Usage == RegisterUsage.Free && fparseudoReg.PartnerReg == null,"Register already in use");

            // For an LREAL the partner hardware register is mapped the same way and linked as
            // PartnerReg, so the pair stays together in regManIn.
            if (freg.PartnerReg != null)
            {
                // rebuild mapping of pair of HW-Register onto pseudo-Register list 
                IRegister partnerfparseudoReg = regManIn.GetRegister(freg.PartnerReg.Num, RegisterType.REAL); // pseudo-Register list to map HW-Register

                Assert(partnerfparseudoReg.Usage == RegisterUsage.Free && partnerfparseudoReg.PartnerReg == null, "Register already in use");
                fparseudoReg.PartnerReg = partnerfparseudoReg;
            }

            return fparseudoReg;
        }

        // Allows to generate assignment for function calls 
		private IRegister InvokeGenerateRValue(IAssignmentExpression assign)
		{
			IRegister operand = null; // Value of the assignment
			
			// The method is found by name on the runtime type of FrontEnd; GetMethod returns null
			// when no such public method exists.
			MethodInfo methodInfo = this.FrontEnd.GetType().GetMethod("GenerateRValue");
            if (methodInfo != null)
            {
                ParameterInfo[] ParamMethodInfo1 = methodInfo.GetParameters();
                // Only a one-parameter GenerateRValue is called; any other signature leaves
                // operand null, which is what the caller gets.
                if (ParamMethodInfo1.Length == 1)
                {
                    object[] parameters = new object[1];
                    parameters[0] = assign;
                    operand = (IRegister)methodInfo.Invoke(this.FrontEnd, parameters);
                }
            }
            return operand;
		}

        /// <summary>
        /// Sums the stack bytes for outgoing parameters: register parameters cost nothing except an
        /// L-type held in one register without a partner, which adds 4; stack parameters take 4 or
        /// 8 bytes. Example with Clang and stack sizes 4 then 8: 4, aligned to 8, plus 8 gives 16.
        /// </summary>
        private int GetParameterStackSize(List<TypeClass> tcInputs)
        {
            int totalStacksize = 0;
            // A local manager keeps this size computation from taking registers in any manager
            // used for real code generation.
            IRegisterManager2 regmanIn = CreateRegisterManager(); // local generation of reg manager (needed for param pass in register)
            for (int i = 0; i < tcInputs.Count; i++)
            {
                IRegister reg = GetParameterRegister(i, tcInputs, regmanIn);
                var tc = tcInputs[i];

                if (reg != null)
                {
                    if (Adapter.IsLType(tc) && reg.PartnerReg == null)
                    {   // not optimized hi-/lowdword-sequence
                        totalStacksize += 4;
                    }
                }
                else
                {
                    int size = Adapter.GetTypeSize(tc);

                    if (size <= 4)
                    {
                        size = 4;
                    }
                    else if (size <= 8)
                    {
                        size = 8;
                        // Only with Clang is an 8-byte parameter placed on an 8-byte boundary.
                        if (Clang)
                            totalStacksize = Align(totalStacksize, 8);
                    }
                    else
                    {
                        // An oversized parameter is counted as 4 bytes after the assert reports
                        // it.
                        size = 4;
                        Assert(false, "Invalid parameter size in external function call");
                    }
                    totalStacksize += size;
                }
            }

            return totalStacksize;
        }

        List<IRegisterManager2> m_regmanList = new List<IRegisterManager2>();

        private class CallInfo
        {
            public uint _uiFirstFPUReg = 0xffffffff;
            public uint _uiFPURegCount;
            public List<PELTELOR.ElreVia.Core.LanguageModel.IRegister> _regList;
        }

        Options m_Options = new Options();
        GlobalDataInfo m_globaldatainfo = new GlobalDataInfo();
        int m_nPrologPushInstruction = -1;
        int m_nPrologFPUPushInstruction = -1;
        int m_nStackAlignment = 4;
        List<IRegister> _regList = new List<IRegister>();

        private static readonly uint NOP = 0xF3AF8000;
        /// <summary>
        /// Public because Instruction32 writes it as the padding before an aligned 32-bit
        /// instruction.
        /// </summary>
        public static readonly ushort NOP16 = 0xBF00;
        private static readonly uint MAX_PCOFFSET = 0xFFF;
        private static readonly ushort MAX_PCFPUOFFSET = 1020;
		
		
		/// <summary>
		/// True only for FUNCTION or ACTION signatures that carry the CPPCOMPATIBLE or the
		/// CPPEXTERNAL attribute; other POU types give false whatever their attributes.
		/// </summary>
		private bool CPPCompatible(ISignature sign)
		{
			if(
               (sign.POUType == Operator.FUNCTION|| sign.POUType ==Operator.ACTION))
			{
				
				if(sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE)
	              || sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL))
	            {				                       
	               return true;
	            }
                       
			}
			
			return false;
            
		}

        

    } // public class CodeCortexM3
} // namespace CodeCortexM3
