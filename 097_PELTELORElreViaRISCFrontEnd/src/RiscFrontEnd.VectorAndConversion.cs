using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	/// <summary>
	/// Generic codegenerator that translates the compiler representation of the program into assembler code for a specific
	/// microprocessor like ARM or TriCore
	/// <p>This class implements the <see cref="ICodegenerator11"/> interface, that defines the interface between the compiler and the 
	/// client that requests the code generation.</p>
	/// <p>This class interacts with the <see cref="CodeAdapter"/> via the <see cref="ICodeAdapter"/> interface,</p>
	/// <p>that defines the connection between the code generator and the representation of the code in the compiler</p>
	/// <p>For the code generation in details the class implements the <see cref="IFrontEnd"/> interface defining the methods for 
	/// single <see cref="IStatement"/> generation as well as the methods for <see cref="IExpression"/> generation</p>
	/// <p>The code adaption defines methods for code translation which are specific for the microprocessor family, 
	/// so this class uses an instance of <see cref="IBackEnd"/> 
	/// that performs efficient machine code generation that is common for all microprocessors of that family</p>
	/// </summary>
	public partial class RiscFrontEnd : ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IRiscFrontEnd3, IRiscFrontEnd2, IRiscFrontEnd, ICodeRelocater2, ICodeRelocater, IDisassembler2, IDisassembler, ICPPCompatibleCodegenerator, ISubroutineCodegenerator
	{
		#region Support methods for special purpose instructions

		/// <summary>
		/// Generate a op with a memory destination and a register source.
		/// <example>
		/// a += b;
		/// </example>
		/// 
		/// </summary>
		/// <param name="op"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		bool GenerateRegMemOp(IOperatorExpression op, ICompiledType type)
		{
			switch (op.Code)
			{
				case Operator.Addition:
				case Operator.And:
				case Operator.Or:
				case Operator.ExclusiveOr:
				case Operator.BitwiseAnd:
				case Operator.BitwiseOr:
				case Operator.BitwiseExclusiveOr:
				case Operator.Multiplication:		// a = b*c  isn't possible, left hand op is dest!
				case Operator.Assignment:		// a = b;
				case Operator.AdditionAssignment:				// a += b;
				case Operator.MultiplicationAssignment:			// a *= b;
				case Operator.BitwiseAndAssignment:			// a &= b;
				case Operator.BitwiseExclusiveOrAssignment:			// a ^= b;
				case Operator.BitwiseOrAssignment:			// a |= b;
				case Operator.SubtractionAssignment:			// a -= b;
				case Operator.DivisionAssignment:				// a /= b;
					break;
				default:
					return false;
			}

			var be = BackEnd as IRiscBackEndWithMemoryOperands2;
			if (be == null)
				return false;
			if (op.Operands.Length != 2)
			{
				// no commutative operation with two operands, e.g. unary increment
				return false;
			}
			// Literal operands are left to the existing address-plus-literal path, so this method
			// only handles two non-literal operands.
			if (op.Operands[0].IsLiteral || op.Operands[1].IsLiteral)
				return false;	// optimized version of addr=addr+lit already exists, 

			IExpression oRHS = null;			// reg operand
			IExpression oLHS = null;			// mem operand

			if (be.IsMemoryOperand(op.Operands[1], op.Operands[1].Type.DeRefType.Class, op.Code))
			{
				oRHS = op.Operands[0]; oLHS = op.Operands[1];
			}

			// A memory destination is tried on the right operand first; the left operand is only
			// taken when swapping is legal, which a commutative operator guarantees.
			if (oRHS == null && Adapter.IsCommutative(op.Code) && be.IsMemoryOperand(op.Operands[0], op.Operands[0].Type.DeRefType.Class, op.Code))
			{
				oRHS = op.Operands[1]; oLHS = op.Operands[0];
			}

			if (oRHS == null)
				return false;

			TypeClass tc = oRHS.Type.DeRefType.Class;
			if (!Adapter.IsScalar(tc))
				return false;

			// The register operand must have a data location in the current scope; otherwise the
			// memory form is not used and the caller falls back to normal generation.
			if (oRHS.DataLocation(Scope) == null)
				return false;

			// The register operand is evaluated in its own attribute frame so that its result
			// register can be read before the frame is popped.
			PushAttributes();
			Adapter.Generate(oRHS);
			IRegister reg = this.TopOfStack.Register;
			PopAttributes();

			// compute destination code
			be.CodeRegisterMemoryOperatorEx(op.Code, tc, ref reg, oLHS);

			// The back end may replace the register it was given, so the result on the stack is
			// taken from the updated reference.
			TopOfStack.Register = reg;
			return true;
		}



		bool GenerateOpVecSet(IOperatorExpression op, int[] anNestingDepths, TypeClass tc)
		{
			IVectorType vt = op.Type as IVectorType;
			TypeClass tb = vt.Base.Class;
			bool bKnown;
			int dimInt = vt.DimensionInt(Scope, out bKnown);

			int TypeSize = Adapter.GetTypeSize(tb);
			int OpsPerReg = VectorBackEnd.VectorRegisterElements(tb);
			// Number of vector registers needed, rounded up, e.g. dimension 5 with 4 elements per
			// register gives (5+4-1)/4 = 2.
			int carriersNeeded = (dimInt + OpsPerReg - 1) / OpsPerReg;

			// If every operand is the literal zero, the whole vector is cleared in one step
			// instead of being set component by component.
			bool shortcut = true;
			foreach (IExpression rexp in op.Operands)
			{
				ILiteralExpression lexp = rexp as ILiteralExpression;
				if ((lexp == null) || (lexp.RealValue != 0d))
				{
					shortcut = false;
					break;
				}
			}

			IRegister dest = VectorBackEnd.AllocateRegister(tb, dimInt);

			if (shortcut)
			{
				VectorBackEnd.CodeSetZeroVec(tb, dest);
			}
			else
			{
				int currComp = 0;

				IRegister destSub = dest;
				// The last register in the partner chain is cleared before the components are
				// written, so that any trailing elements of it not covered by an operand read as
				// zero.
				while (destSub.PartnerReg != null)
					destSub = destSub.PartnerReg;

				VectorBackEnd.CodeSetZeroVec(tb, destSub);

				// In operands only provided by CG expressions, no vector generation needed
				foreach (IExpression exp in op.Operands)
				{
					PushAttributes();
					Adapter.Generate(exp);

					// Operands are written in order into components 0, 1, 2, and so on, so the
					// operand count must not exceed the vector dimension.
					VectorBackEnd.CodeSetComponent(tb, dest, currComp, TopOfStack.Register, 0);

					BackEnd.FreeRegister(TopOfStack.Register);
					PopAttributes();

					currComp++;
				}
			}

			TopOfStack.Register = dest;

			return true;
		}

		/// <summary>
		/// Handle ops when one or more operand is a vector register
		/// </summary>
		/// <param name="op"></param>
		/// <param name="anNestingDepths"></param>
		/// <returns></returns>
		bool GenerateOpVec(IOperatorExpression op, int[] anNestingDepths)
		{
			switch (op.Code)
			{
				case Operator.VecMinus:

					IVectorType vt = op.Operands[0].Type as IVectorType;
					TypeClass tb = vt.Base.Class;
					bool bKnown;
					int dimInt = vt.DimensionInt(Scope, out bKnown);

					IExpression opr = op.Operands[0];
					IRegister reg = null;

					PushAttributes();
					Adapter.Generate(opr);
					reg = TopOfStack.Register;
					PopAttributes();
					// Unary minus is applied in place: the operand register is both the source and
					// the result, and the second source is null.
					VectorBackEnd.CodeOperatorVecVec(op.Code, tb, dimInt, reg, null, ref reg);

					TopOfStack.Register = reg;

					return true;

				case Operator.Addition:
				case Operator.Subtraction:
				case Operator.Multiplication:
				case Operator.Division:
				case Operator.Modulo:
				case Operator.Equal:
				case Operator.NotEqual:
					if (op.Code == Operator.Addition)
					{
						bool isOperation0MUL = op.Operands[0] is IOperatorExpression && (op.Operands[0] as IOperatorExpression).Code == Operator.Multiplication;
						bool isOperation1MUL = op.Operands[1] is IOperatorExpression && (op.Operands[1] as IOperatorExpression).Code == Operator.Multiplication;
						if (isOperation0MUL || isOperation1MUL)
						{
							// MUL-ADD or MUL-MUL
							IVectorType vt_ade = op.Type as IVectorType;
							TypeClass tb_ade = vt_ade.Base.Class;
							bool bKnown_ade;
							int dimInt_ade = vt_ade.DimensionInt(Scope, out bKnown_ade);

							int nMulOperand = isOperation0MUL ? 0 : 1;
							// The addend is evaluated first because its register becomes the
							// destination of the multiply-add and holds the result.
							int nAddOperand = isOperation0MUL ? 1 : 0;		// since the destination register  (vector) is the second argument of multiply add, this order is needed

							IRegister destReg = null;

							PushAttributes();
							Adapter.Generate(op.Operands[nAddOperand]);
							destReg = TopOfStack.Register;
							PopAttributes();

							IExpression opr_ade0 = (op.Operands[nMulOperand] as IOperatorExpression).Operands[0];
							IExpression opr_ade1 = (op.Operands[nMulOperand] as IOperatorExpression).Operands[1];

							// When only one factor is a vector, the scalar-vector form is used,
							// with the factors ordered scalar first, vector second, whichever way
							// they appeared.
							bool dontUseAdeForScalarVec = !(opr_ade0.Type.Class == TypeClass.Vector && opr_ade1.Type.Class == TypeClass.Vector);

							PushAttributes();
							Adapter.Generate(opr_ade0);
							IRegister reg_ade0 = TopOfStack.Register;
							PopAttributes();

							PushAttributes();
							Adapter.Generate(opr_ade1);
							IRegister reg_ade1 = TopOfStack.Register;
							PopAttributes();

							if (dontUseAdeForScalarVec)
							{
								IRegister scalarReg = opr_ade0.Type.Class == TypeClass.Vector ? reg_ade1 : reg_ade0;
								IRegister vecReg = opr_ade0.Type.Class == TypeClass.Vector ? reg_ade0 : reg_ade1;
								VectorBackEnd.CodeOperatorScalarVecMultiplyAdd(tb_ade, dimInt_ade, destReg, scalarReg, vecReg);
							}
							else
							{
								VectorBackEnd.CodeOperatorVecVecMultiplyAdd(tb_ade, dimInt_ade, destReg, reg_ade0, reg_ade1);
							}

							// Both factor registers are released, leaving only the destination
							// register live as the result.
							BackEnd.FreeRegister(reg_ade0);
							BackEnd.FreeRegister(reg_ade1);
							TopOfStack.Register = destReg;
							// Code was emitted and the result was set, so the method reports success.
							return true;
						}
					}

					bool bVec;
					if (op.Operands[0].Type.Class == TypeClass.Vector &&
						op.Operands[1].Type.Class == TypeClass.Vector)
					{
						vt = op.Operands[0].Type as IVectorType;
						bVec = true;
					}
					else
					{
						if (op.Operands[0].Type.Class == TypeClass.Vector)
							vt = op.Operands[0].Type as IVectorType;
						else
							vt = op.Operands[1].Type as IVectorType;

						bVec = false;
					}

					tb = vt.Base.Class;
					dimInt = vt.DimensionInt(Scope, out bKnown);

					IExpression opr0 = op.Operands[0];
					IExpression opr1 = op.Operands[1];

					bool Swapped = false;
					// Swapping changes only the order of evaluation; regLei always receives the
					// original first operand and regSrc the second, so the operator semantics are
					// unchanged.
					if (anNestingDepths[0] < anNestingDepths[1])
					{
						// better first eval deepest to minimize pushes, always try to maximize tmp regs for vectors
						opr0 = op.Operands[1];
						opr1 = op.Operands[0];
						Swapped = true;
					}

					IRegister regLei = null;
					IRegister regSrc = null;

					PushAttributes();
					Adapter.Generate(opr0);

					if (Swapped)
						regSrc = TopOfStack.Register;
					else
						regLei = TopOfStack.Register;

					PopAttributes();

					PushAttributes();
					Adapter.Generate(opr1);

					if (Swapped)
						regLei = TopOfStack.Register;
					else
						regSrc = TopOfStack.Register;

					PopAttributes();

					if (bVec)
					{
						// The result can be written over the second operand only when the operator
						// is commutative; otherwise it always goes into the first operand's
						// register.
						if (DestIsSecondOp && Adapter.IsCommutative(op.Code))
						{
							VectorBackEnd.CodeOperatorVecVec(op.Code, tb, dimInt, regLei, regSrc, ref regSrc);
							BackEnd.FreeRegister(regLei);

							TopOfStack.Register = regSrc;
						}
						else
						{
							VectorBackEnd.CodeOperatorVecVec(op.Code, tb, dimInt, regLei, regSrc, ref regLei);
							BackEnd.FreeRegister(regSrc);

							TopOfStack.Register = regLei;
						}
					}
					else
					{
						IRegister regLeiScalar = op.Operands[0].Type.Class == TypeClass.Vector ? regSrc : regLei;
						IRegister regSrcVec = op.Operands[0].Type.Class == TypeClass.Vector ? regLei : regSrc;
						// True when the vector is the first operand, so the back end can keep
						// operand order for operators that are not commutative.
						bool forwardSrcVec = regLeiScalar == regSrc;

						VectorBackEnd.CodeOperatorScalarVec(op.Code, tb, dimInt, regLeiScalar, regSrcVec, forwardSrcVec, ref regSrcVec);
						BackEnd.FreeRegister(regLeiScalar);

						TopOfStack.Register = regSrcVec;
					}
					return true;
			}
			return false;
		}

		/// <summary>
		/// Load a vector register of a given dimension from a standard register.
		/// </summary>
		/// <param name="op">Contains the address register and a MakeVec code</param>
		/// <returns></returns>
		bool GenerateVecLoad(IOperatorExpression op)
		{
			// The operator code selects the element type; VecLoadFromVar loads LReal elements and
			// any other code loads Real elements.
			TypeClass tbasevec = (op.Code == Operator.VecLoadFromVar) ? TypeClass.LReal : TypeClass.Real;

			bool bKnown;
			int dimInt = ((op.Type as IVectorType)).DimensionInt(Scope, out bKnown);

			PushAttributes();

			// Only the second operand, the address, is evaluated; the address register is freed
			// after the load.
			Adapter.Generate(op.Operands[1]);
			IRegister adrreg = TopOfStack.Register;

			PopAttributes();

			IRegister dest = null;
			VectorBackEnd.CodeLoadVec(tbasevec, dimInt, false, adrreg, null, 0, -1, ref dest);
			BackEnd.FreeRegister(adrreg);

			TopOfStack.Register = dest;
			return true;
		}

		/// <summary>
		/// Store a vector register of a given dimension to a standard register.
		/// </summary>
		/// <param name="op">Contains the value and the address register</param>
		/// <returns></returns>
		bool GenerateVecStore(IOperatorExpression op)
		{
			TypeClass tbasevec = (op.Operands[1].Type as IVectorType).Base.Class;
			bool bKnown;

			int dimInt = (op.Operands[1].Type as IVectorType).DimensionInt(Scope, out bKnown);

			PushAttributes();

			// The address is evaluated before the value; the value register stays on the stack as
			// the result of the store.
			Adapter.Generate(op.Operands[0]);
			IRegister adrreg = TopOfStack.Register;

			PopAttributes();

			PushAttributes();

			Adapter.Generate(op.Operands[1]);
			IRegister src = TopOfStack.Register;

			PopAttributes();

			VectorBackEnd.CodeStoreVec(tbasevec, dimInt, false, adrreg, null, 0, -1, src);
			BackEnd.FreeRegister(adrreg);

			TopOfStack.Register = src;
			return true;
		}

		#endregion




		/// <summary>
		/// Queries the backend if an explicit conversion needs an external function call
		/// </summary>
		/// <param name="conv"></param>
		/// <param name="stFunctionName"></param>
		/// <param name="tcWithType"></param>
		/// <returns></returns>
		public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
		{
			return BackEnd.NeedsExternalFunctionCall(conv, ref stFunctionName, ref tcWithType);
		}



		#region set and retrieve CG attributes from CodeAdapter, respect semantics of compiler version

		/// <summary>
		/// With ICodeAdapter2 the attributes are stored by the adapter; without it they are stored
		/// on the expression itself. Getter and setter must choose the same path.
		/// </summary>
		ExpressionAttribures GetCGAttributes(IExprement expr)
		{
			if (Adapter is ICodeAdapter2 adapter2)
				return adapter2.GetCGAttributes(expr) as ExpressionAttribures;

			return expr.CGAttributes as ExpressionAttribures;
		}
		void SetCGAttributes(IExprement expr, ExpressionAttribures attr)
		{
			if (Adapter is ICodeAdapter2 adapter2)
			{
				adapter2.SetCGAttributes(expr, attr);
				return;
			}

			expr.CGAttributes = attr;
		}

		#endregion



		#region ICodegenerator5

		/// <summary>
		/// <p>If the conversion can't be realized implicitly a function must be called</p>
		/// <p>The compiler asks the front end back end if the conversion is problematic</p>
		/// <p>If so the compiler checks if a function exists that have the conversion realized</p>
		/// <p>this conversion functions can be defined 
		/// a) inside the standard library <br>
		/// b) inside the main module by prefixing their prototypes with "_CG"</p>
		/// <p>This function 
		/// a) generates the code for calculating the value to convert
		/// b) wraps both kind of conversions by implicit conversions, so the CG can handle the conversion on operandlevel, without any further work on the CodeAdapter level.</p>
		/// </summary>
		/// <param name="conv"></param>
		/// <returns></returns>
		public bool Generate(IConversionExpression conv)
		{
			// Regular conversions are also handled through method GenerateConversion, but here implicit properties are invalid.
			string dummy = "";
			TypeClass tc = TypeClass.Result;
			// Conversions that need a function call must have been replaced before this point;
			// reaching here with one is treated as an internal error.
			BackEnd.Assert(!NeedsExternalFunctionCall(conv, ref dummy, ref tc), "Conversion needs external function call");

			// Wasn't necessary until now
			SetCGAttributes(conv.Exp, GetCGAttributes(conv));
			Adapter.Generate(conv.Exp);

			bool bHandleConv = true;

			if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
			{
				if ((conv.From == TypeClass.UInt) && (conv.To == TypeClass.UInt) ||
					(conv.From == TypeClass.DInt) && (conv.To == TypeClass.DInt) ||
					(conv.From == TypeClass.Real) && (conv.To == TypeClass.Real) ||
					(conv.From == TypeClass.LReal) && (conv.To == TypeClass.LReal))
				{
					bHandleConv = false;
				}
			}

			if (bHandleConv)
			{
				IRegister reg = TopOfStack.Register;
				// CodeConvert may return a different register, so the top of the stack is updated
				// with the one it returns.
				IRegister regNew = BackEnd.CodeConvert(reg, conv.From, conv.To, conv.Implicit);
				TopOfStack.Register = regNew;
			}

			// The attributes produced for the inner expression are copied back so the conversion
			// reports the same result state.
			SetCGAttributes(conv, GetCGAttributes(conv.Exp));
			return true;
		}


		public bool Generate(IThisExpression thisexp, IExpression expInstead)
		{
			// The substitute expression is generated in place of "this" within its own attribute
			// frame.
			PushAttributes();
			Adapter.Generate(expInstead);
			IRegister reg = TopOfStack.Register;
			PopAttributes();
			TopOfStack.Register = reg;
			return true;
		}

		public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
		{
			return GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am, false);
		}

		#endregion
	}
}
