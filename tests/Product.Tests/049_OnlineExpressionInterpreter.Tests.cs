using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using Xunit;

namespace Product.Tests
{
	public class OnlineExpressionInterpreterTests
	{
		private static Dictionary<string, ICompiledType> Types(Guid app)
		{
			var lm = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			lm.CreateTypifier(app, -1, true, false);
			return lm.VariableTypes[app];
		}

		private static HostOnlineApplication App(Guid app)
		{
			return (HostOnlineApplication)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(app);
		}

		[Fact]
		public void ConstantExpression_WritesEachValueAsATypedLiteralAroundTheOperators()
		{
			var app = Guid.NewGuid();
			App(app).Values["a"] = (short)5;
			App(app).Values["b"] = 2.5f;
			App(app).Values["w"] = (ushort)7;
			Types(app)["w"] = new HostCompiledType(TypeClass.T_WORD);
			App(app).Values["st.arr[2]"] = (sbyte)-3;
			var interpreter = new OnlineExpressionInterpreter(app);
			ICompiledType type;

			Assert.Equal("((INT#5 + REAL#2.5) * WORD#7)", interpreter.GetConstantExpression("(a + b) * w", out type));
			// A component or index access is read as a whole.
			Assert.Equal("(SINT#-3 <= INT#5)", interpreter.GetConstantExpression("st.arr[2] <= a", out type));
			Assert.Null(type);
			// The declared WORD wins over the value's CLR type, and is the type of the expression.
			Assert.Equal("WORD#7", interpreter.GetConstantExpression("w", out type));
			Assert.Equal(TypeClass.T_WORD, type.Class);
		}

		[Fact]
		public void ConstantExpression_LeavesOutUnreadValuesAndWritesStandardCallsWithTheirArguments()
		{
			var app = Guid.NewGuid();
			App(app).Values["s"] = "it's";
			App(app).Values["n"] = 3;
			Types(app)["s"] = new HostCompiledType(TypeClass.T_STRING);
			var interpreter = new OnlineExpressionInterpreter(app);
			ICompiledType type;

			Assert.Equal("(LEN('it$'s') > DINT#3)", interpreter.GetConstantExpression("LEN(s) > n", out type));
			Assert.Equal("( - DINT#3)", interpreter.GetConstantExpression("unknown - n", out type));
			Assert.Throws<ArgumentException>(() => interpreter.GetConstantExpression("+", out type));
		}

		[Fact]
		public void QualifiedExpression_PrefixesNamesThatResolveAndDropsTheOthers()
		{
			var app = Guid.NewGuid();
			Types(app)["PLC_PRG.fb.x"] = new HostCompiledType(TypeClass.T_INT);
			Types(app)["PLC_PRG.fb.arr"] = new HostCompiledType(TypeClass.T_ARRAY);
			Types(app)["PLC_PRG.fb.i"] = new HostCompiledType(TypeClass.T_INT);
			var interpreter = new OnlineExpressionInterpreter(app);

			Assert.Equal("(PLC_PRG.fb.x + )", interpreter.GetQualifiedExpression("x + y", "PLC_PRG.fb"));
			Assert.Equal("((PLC_PRG.fb.arr[PLC_PRG.fb.i] = 1) AND TRUE)", interpreter.GetQualifiedExpression("arr[i] = 1 AND TRUE", "PLC_PRG.fb"));
		}
	}
}
