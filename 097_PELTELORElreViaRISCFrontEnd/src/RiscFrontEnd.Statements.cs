using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Symbolics;
using PELTELOR.ElreVia.Core.IECAccess;
using PELTELOR.ElreVia.Core.Controls.Export;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	public partial class RiscFrontEnd : ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IRiscFrontEnd3, IRiscFrontEnd2, IRiscFrontEnd, ICodeRelocater2, ICodeRelocater, IDisassembler2, IDisassembler, ICPPCompatibleCodegenerator, ISubroutineCodegenerator
	{

		public bool Generate(IAssignmentExpression assign)
		{
			// If statement stream is enabled we want to 
			// be able to create a meaningful disassembler view.
			if (m_bDisassemble) {
				string str = assign.ToString();
				AppendComment(str);
			}

            TypeClass tc = assign.LValue.Type.Class;
			IRegister reg_RValue = null;
            IRegister reg_LValue = null;

		    // Attributes may be null, which leaves this false. When RValueOnly is set, only the
		    // right side is generated and no store is emitted.
		    bool bRValueOnly = false;
		    ExpressionAttribures attr = GetCGAttributes(assign);
            if (attr != null)
            {
                bRValueOnly = attr.RValueOnly;
            }

            // Non-scalar values are copied as memory. The copy length is the smaller of the two
            // dereferenced sizes, so an 80-byte source assigned to a 20-byte target copies 20
            // bytes.
            if (!Adapter.IsScalar(tc))
			{
			    int rval_alignment;
				PushAttributes();
				Adapter.Generate(assign.RValue);
				reg_RValue = TopOfStack.Register;
				rval_alignment = TopOfStack.Alignment;
				PopAttributes();

                if (!bRValueOnly)
                {
                    int lval_alignment;
                    PushAttributes();
                    Adapter.Generate(assign.LValue);
                    reg_LValue = TopOfStack.Register;
                    lval_alignment = TopOfStack.Alignment;
                    PopAttributes();

                    uint rvalSize = (uint)assign.RValue.Type.DeRefType.Size(Scope);
                    uint lvalSize = (uint)assign.LValue.Type.DeRefType.Size(Scope);

                    if (rvalSize <= lvalSize)
                        lvalSize = rvalSize;
                    // The optimized copy is tried first. A string copy or plain memcopy is emitted
                    // only when it returns false.
                    if (!CodeOptimizedMemStringCopy(reg_RValue, rval_alignment, reg_LValue, lval_alignment, lvalSize, tc))
                    {
                        if (Adapter.IsString(tc))
                            BackEnd.CodeStringCopy(reg_RValue, reg_LValue, lvalSize, tc);
                        else
                            BackEnd.CodeMemcopy(reg_RValue, reg_LValue, lvalSize);
                    }
                        
                    // Only the LValue register is freed here, because reg_RValue stays live as the
                    // assignment's result.
                    BackEnd.FreeRegister(reg_LValue);
                }
			}
			else
			{
				PushAttributes();
				Adapter.Generate(assign.RValue);
				reg_RValue = TopOfStack.Register;
				PopAttributes();

                if (!bRValueOnly)
                {
                    // Passing the RValue register in the pushed attributes lets generating the
                    // LValue emit the store of that value.
                    PushAttributes(reg_RValue);		// Push the R-Value
                    Adapter.Generate(assign.LValue);
                    PopAttributes();
                }
			}

			// Leaving the RValue register on TopOfStack lets an enclosing expression use the
			// assigned value.
			TopOfStack.Register = reg_RValue;

			return true;
		}


		public bool Generate(IJumpStatement gotost)
		{
			if (m_bDisassemble) {
				AppendComment(gotost.ToString());
			}

			if (gotost.Condition == null)
				BackEnd.CodeJump(gotost.Label);
			else
				GenerateConditionalJump(gotost.Condition, gotost.Label, false);

			return true;
		}



		public bool Generate(ILabelStatement label)
		{
			BackEnd.DefineLabel(label.Text);

			return true;
		}

		public bool Generate(ICommentStatement comment)
		{
			if (m_bDisassemble) {
				AppendComment("(*" + comment.Text + "*)");
			}

			return true;
		}

		public bool Generate(IPragmaStatement pragma)
		{
			return true;
		}

		public bool Generate(IExpressionStatement expstat)
		{
			// The register manager is checked before and after the statement. FreeLeftOverRegister
			// releases the unused result register before the attributes are popped.
			BackEnd.CheckRegisterManager();

			PushAttributes();
			Adapter.Generate(expstat.Expr);
			FreeLeftOverRegister();
			PopAttributes();

			BackEnd.CheckRegisterManager();

			return true;
		}

        public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType)
        {
            // tcWithType is reset on every path, so the TIME case returns NONE together with
            // CGConstants.time.
            tcWithType = TypeClass.NONE;

            if (op.Code == Operator.TIME)
            {
                stFunctionName = CGConstants.time;
                return true;
            }

            return BackEnd.NeedsExternalFunctionCall(op, type.Class, ref stFunctionName, ref tcWithType);
        }

        public string[] FunctionsToLinkAlways
        {
            get { return BackEnd.FunctionsToLinkAlways; }
        }

	}
}
