/*
 * Supplies a placeholder expression for AreaStartAddressReader that has a void type and otherwise
 * returns null, false, zero or true, ignoring errors, warnings, attributes and visitors. Only the
 * type is built: the constructor gets a builder from the language model manager and creates a
 * simple void type, which Type then returns for the instance's lifetime.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using System;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.CodeSpy.Callstack
{
    partial class AreaStartAddressReader
    {
        internal partial class EmptyExpression : IExpression5
        {
            /// <summary>
            /// Set once in the constructor and never replaced.
            /// </summary>
            private ICompiledType _type;

            public EmptyExpression()
            {
                // The builder is cast to ILanguageModelBuilder5 because CreateSimpleType is called
                // through that interface here.
                ILanguageModelBuilder5 builder5 = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder5;
                _type = builder5.CreateSimpleType(TypeClass.TYPE_VOID);
            }


            public ICompiledType Type
            {
                get { return _type; }
            }

            public ISignature GetSignatureEx(IScope scope)
            {
                return null;
            }

            /// <summary>
            /// Returns true whatever the scope or bAllocatedOK, even though both Literal overloads
            /// return null.
            /// </summary>
            public bool IsConstant(IScope scope, bool bAllocatedOK)
            {
                return true;
            }

            public IVariable GetVariable(IScope scope)
            {
                return null;
            }
            public ISignature GetSignature(IScope scope)
            {
                return null;
            }
            public ILiteralValue Literal(IPrecompileScope scope)
            {
                return null;
            }

            public int ScratchOffset
            {
                get { return 0; }
            }

            public bool IsStatement
            {
                get { return false; }
            }

            public bool IsLiteral
            {
                get { return false; }
            }

            public ILiteralValue Literal(IScope scope)
            {
                return null;
            }

            public IDataLocation DataLocation(IScope scope)
            {
                return null;
            }

            public ISourcePosition Position
            {
                get { return null; }
            }

            /// <summary>
            /// Nothing is stored, so Breakpoint stays null after this call.
            /// </summary>
            public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
            {
                return null;
            }

            public IBreakpoint Breakpoint
            {
                get { return null; }
            }

            public ICodeGeneratorAttributes CGAttributes
            {
                get { return null; }
                // Assignments are discarded, so CGAttributes still reads null after any set.
                set {}
            }

            /// <summary>
            /// Errors and warnings are dropped and not recorded anywhere.
            /// </summary>
            public void AddError(string stError)
            {
            }

            public void AddWarning(string stWarning)
            {
            }

            /// <summary>
            /// The visitor is never called, so a walk over an expression tree does not visit this
            /// node.
            /// </summary>
            public void AcceptVisitor(IExprVisitor visitor)
            {
            }

        }
    }
}
