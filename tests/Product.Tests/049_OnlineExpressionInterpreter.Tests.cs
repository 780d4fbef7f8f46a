/*
 * Tests the online expression interpreter, which rewrites an expression in one of two forms. In
 * constant form each variable is replaced by its current online value, written as a typed IEC
 * literal. In qualified form each name that resolves is prefixed with a scope. Values come from
 * the online application the online manager returns for a GUID, and declared types come from the
 * language model's typifier for that GUID. Every test uses a new GUID, so their values and types
 * stay apart. The last test runs the program with a script that builds, logs in and reads watch
 * expressions, checking the same rules end to end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using Xunit;

namespace Product.Tests
{
	public class OnlineExpressionInterpreterTests
	{
		/// <summary>
		/// Creating the typifier makes the VariableTypes entry for the app, so a test can set
		/// declared types by name before building the interpreter.
		/// </summary>
		private static Dictionary<string, ICompiledType> Types(Guid app)
		{
			var lm = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			lm.CreateTypifier(app, -1, true, false);
			return lm.VariableTypes[app];
		}

		private static HostOnlineApplication App(Guid app)
		{
			// The cast gives the concrete application, whose Values the tests set directly.
			return (HostOnlineApplication)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(app);
		}

		[Fact]
		public void ConstantExpression_WritesEachValueAsATypedLiteralAroundTheOperators()
		{
			var app = Guid.NewGuid();
			App(app).Values["a"] = (short)5;
			App(app).Values["b"] = 2.5f;
			App(app).Values["w"] = (ushort)7;
			// Declaring w as WORD overrides the literal that the ushort value alone would give.
			Types(app)["w"] = new HostCompiledType(TypeClass.T_WORD);
			App(app).Values["st.arr[2]"] = (sbyte)-3;
			var interpreter = new OnlineExpressionInterpreter(app);
			ICompiledType type;

			// The CLR type of each value picks the prefix, short to INT and float to REAL, and
			// every binary operation comes out in its own parentheses, keeping the original
			// grouping.
			Assert.Equal("((INT#5 + REAL#2.5) * WORD#7)", interpreter.GetConstantExpression("(a + b) * w", out type));
			// A component or index access is read as a whole.
			Assert.Equal("(SINT#-3 <= INT#5)", interpreter.GetConstantExpression("st.arr[2] <= a", out type));
			// A comparison of mixed literals reports no type; only the lone declared w below does.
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

			// The apostrophe comes out escaped as $' inside single quotes, and an int value
			// becomes DINT.
			Assert.Equal("(LEN('it$'s') > DINT#3)", interpreter.GetConstantExpression("LEN(s) > n", out type));
			// A name with no online value is left out, leaving the operator with an empty left
			// side rather than failing.
			Assert.Equal("( - DINT#3)", interpreter.GetConstantExpression("unknown - n", out type));
			// A lone operator is no expression and throws ArgumentException.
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

			// Only x has a declared type under PLC_PRG.fb, so y is dropped and leaves an empty
			// operand.
			Assert.Equal("(PLC_PRG.fb.x + )", interpreter.GetQualifiedExpression("x + y", "PLC_PRG.fb"));
			// Names inside an index are qualified too, while the literals 1 and TRUE stay as they
			// are.
			Assert.Equal("((PLC_PRG.fb.arr[PLC_PRG.fb.i] = 1) AND TRUE)", interpreter.GetQualifiedExpression("arr[i] = 1 AND TRUE", "PLC_PRG.fb"));
		}

		// From the program's start: a script builds an application with a function block instance and logs in to the simulated controller; the
		// online script driver reads a conversion, the host's watch at the instance qualifies a member of its function block, and a faulty
		// expression or text behind an expression is refused as such, and a literal reads its value.
		[Fact]
		public void Watch_FromTheProgramsStart_EvaluatesAConversionAndAnExpressionAtAnInstanceAndALiteralAndRefusesFaultyOnes()
		{
			string stFolder = Path.Combine(Path.GetTempPath(), "t049-watch");
			Directory.CreateDirectory(stFolder);
			string stDevice = Path.Combine(stFolder, "T049.devdesc.xml"), stScript = Path.Combine(stFolder, "watch.py"), stResult = Path.Combine(stFolder, "values.txt");
			File.WriteAllText(stDevice, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>T049</Id><Version>1.0</Version>" +
				"</DeviceIdentification><DeviceInfo><Name>T049</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
			// The script declares Motor with an INT input speed and PLC_PRG with x and an instance
			// m1. It builds, logs in without online change, writes x = 5 and m1.speed = 3, then
			// gets a reference to 'speed > 2' at the instance and a watch on it. read returns the
			// error text instead of raising, so each refused expression becomes one line of the
			// result.
			File.WriteAllText(stScript,
				"import clr\nclr.AddReference('Product')\n" +
				"from PELTELOR.ElreVia.Core.Components import ComponentManager\nfrom PELTELOR.ElreVia.Core.LanguageModel import ILanguageModelManager\n" +
				"from PELTELOR.ElreVia.Core.Online import IOnlineManager\n" +
				"device_repository.import_device(r'" + stDevice + "', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(stFolder, "Watch.project") + "', True)\n" +
				"p.add('PLC', DeviceID(4096, 'T049', '1.0'))\n" +
				"app = p.active_application\n" +
				"app.create_pou('Motor').textual_declaration.replace('FUNCTION_BLOCK Motor\\nVAR_INPUT\\n\\tspeed : INT;\\nEND_VAR\\n')\n" +
				"app.create_pou('PLC_PRG', PouType.Program).textual_declaration.replace('PROGRAM PLC_PRG\\nVAR\\n\\tx : INT;\\n\\tm1 : Motor;\\nEND_VAR\\n')\n" +
				"system.commands['build'].execute()\n" +
				"oa = online.create_online_application(app)\n" +
				"oa.login(OnlineChangeOption.Never, False)\n" +
				"oa.set_prepared_value('PLC_PRG.x', '5')\n" +
				"oa.set_prepared_value('PLC_PRG.m1.speed', '3')\n" +
				"oa.write_prepared_values()\n" +
				"ref = ComponentManager.Singleton.GetSystemInstance[ILanguageModelManager]().GetVarReference('speed > 2', app.get_name() + '.PLC_PRG.m1')\n" +
				"def read(text):\n    try:\n        return oa.read_value(text)\n    except Exception as e:\n        return str(e)\n" +
				"out = open(r'" + stResult + "', 'w')\n" +
				"out.write('\\n'.join([read('INT_TO_REAL(PLC_PRG.x) / 2'), str(ref.Expression), str(ComponentManager.Singleton.GetSystemInstance[IOnlineManager]().CreateWatch(ref).Value)] + [read(text) for text in ['PLC_PRG.x +', 'PLC_PRG.x 3', 'PLC_PRG.x )', '1.2.3', '5']]))\n" +
				"out.close()\n");
			File.Delete(stResult);

			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");
			// A missing result file gives no lines, so the exit code assert below reports the
			// program's error.
			string[] values = File.Exists(stResult) ? File.ReadAllLines(stResult) : new string[0];
			// The folder is deleted before the asserts, so a failing assert does not leave it
			// behind.
			Directory.Delete(stFolder, true);

			Assert.True(run.exitCode == 0, run.error);
			// INT_TO_REAL(5) / 2 reads 2.5, the reference qualifies speed as PLC_PRG.m1.speed and
			// its watch on speed 3 gives True. The four malformed texts each return the refusal
			// message, and the literal 5 reads 5.
			Assert.Equal(new[] { "2.5", "(PLC_PRG.m1.speed > 2)", "True", "'PLC_PRG.x +' is no expression.", "'PLC_PRG.x 3' is no expression.", "'PLC_PRG.x )' is no expression.", "'1.2.3' is no expression.", "5" }, values);
		}
	}
}
