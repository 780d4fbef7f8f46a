/*
 * Test scaffolding that stands in for the host compiler around the RISC front end. LmObject is a
 * RealProxy that builds any language-model interface from a dictionary of member values and
 * delegates, so the parse-tree nodes, the code adapter and the POU are all plain dictionaries.
 * RiscTestCompiler wires a front end to such an adapter, whose Generate delegate routes each node
 * the front end hands back to the matching front-end method. Compile puts the statements into the
 * shared parse-tree dictionary, generates the POU and disassembles it. The static builders make
 * the nodes the tests feed in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.RISCFrontEnd;

namespace Product.Tests
{
	// A language-model object of the host compiler: it answers the members it is given (a method
	// with arguments by a delegate), casts to the interfaces it is given, and stays whole when the
	// host interfaces gain members.
	public class LmObject : RealProxy, IRemotingTypeInfo
	{
		/// <summary>
		/// Values are keyed by property name without get_/set_, or by method name. Setters write
		/// back into this same dictionary, so anyone still holding it, such as RiscTestCompiler
		/// with its parse tree, sees later changes.
		/// </summary>
		private readonly IDictionary<string, object> _values;
		/// <summary>
		/// The interfaces this proxy can be cast to. The first is the proxy's declared type and
		/// also its fallback ToString text.
		/// </summary>
		private readonly Type[] _types;

		/// <summary>
		/// types must hold at least one entry. The transparent proxy is built for types[0]; the
		/// rest are reachable only through CanCastTo.
		/// </summary>
		private LmObject(Type[] types, IDictionary<string, object> values) : base(types[0])
		{
			_types = types;
			_values = values;
		}

		/// <summary>
		/// Casting to the extra interfaces works because the remoting runtime asks CanCastTo
		/// through IRemotingTypeInfo whenever the transparent proxy is cast.
		/// </summary>
		public static T Of<T>(IDictionary<string, object> values, params Type[] also) =>
			(T)new LmObject(new[] { typeof(T) }.Concat(also).ToArray(), values).GetTransparentProxy();

		/// <summary>
		/// Required by IRemotingTypeInfo; nothing in this code reads it.
		/// </summary>
		public string TypeName { get; set; }

		/// <summary>
		/// A cast succeeds when any listed interface is the target or derives from it, so a proxy
		/// for a derived interface also casts to its bases. A cast to an unrelated interface fails.
		/// </summary>
		public bool CanCastTo(Type fromType, object o) => _types.Any(t => fromType.IsAssignableFrom(t));

		/// <summary>
		/// Every call on the transparent proxy lands here, and the branches are tried in order. A
		/// member missing from the dictionary yields a default rather than an exception, which
		/// keeps the object usable when the interfaces gain members.
		/// </summary>
		public override IMessage Invoke(IMessage msg)
		{
			var call = (IMethodCallMessage)msg;
			var method = (System.Reflection.MethodInfo)call.MethodBase;
			object proxy = GetTransparentProxy();
			// Properties look up their name without get_, and methods look up their own name. A
			// Delegate value is invoked with the call's arguments only for a method, so a property
			// whose value is a delegate returns the delegate itself. Unknown value-type results
			// become default values (0, false); unknown reference and void results become null.
			object result;
			// Object members bypass the dictionary. Equals compares the proxy by reference, and
			// GetHashCode is the identity hash of this RealProxy, which keeps proxies usable as
			// dictionary keys. ToString gives Text or the first interface's name, and any other
			// object method returns the first interface.
			if (method.DeclaringType == typeof(object))
				result = method.Name == "Equals" ? ReferenceEquals(proxy, call.Args[0])
					: method.Name == "GetHashCode" ? System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this)
					: method.Name == "ToString" ? (object)(_values.TryGetValue("Text", out object text) ? text : _types[0].Name)
					: _types[0];
			else if (method.Name.StartsWith("set_"))
			{
				// For example, set_CompiledCode stores under CompiledCode, so the next
				// get_CompiledCode returns that value.
				_values[method.Name.Substring(4)] = call.Args[0];
				result = null;
			}
			else if (_values.TryGetValue(method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name, out object value))
				result = value is Delegate d && !method.Name.StartsWith("get_") ? d.DynamicInvoke(call.Args) : value;
			else
				result = method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
			// The reply never carries out arguments, only the result.
			return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
		}
	}

	// The device's target settings, read by path.
	public class DeviceSettings : ITargetSettings
	{
		/// <summary>
		/// Keys are backslash-separated setting paths; a missing key yields the caller's default.
		/// </summary>
		public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

		public string GetStringValue(string stKey, string stDefault) => Values.TryGetValue(stKey, out string st) ? st : stDefault;
	}

	// Hands the back end that the front end asks for to the test as well.
	public class CapturingBackEndFactory : IRiscBackEndFactory
	{
		/// <summary>
		/// Null until the front end asks for a back end; each further request replaces it.
		/// </summary>
		public IRiscBackEnd Created;

		/// <summary>
		/// Creation goes through the shared RiscBackEndFactory, and the result is kept for the test
		/// before being returned.
		/// </summary>
		public IRiscBackEnd CreateRiscBackEnd(Guid typeGuid) => Created = RiscBackEndFactory.Instance.CreateRiscBackEnd(typeGuid);
	}

	// The host compiler's part in code generation for one POU whose variables all lie in its frame:
	// it walks the parse tree and calls the code generator for each node, as the compiler's code
	// adapter does.
	public class RiscTestCompiler
	{
		/// <summary>
		/// Component GUIDs: the tests create the front end from the first, the constructor defaults
		/// the back end to the second, and the one-time start-up loads the type of the third.
		/// </summary>
		public static readonly Guid FrontEndGuid = new Guid("{901DECDD-9EB4-4a5b-951F-42FB21B27718}");
		public static readonly Guid CortexM3Guid = new Guid("{66F31C7B-3DF3-4493-9C8C-546FC2F5FBF6}");
		public static readonly Guid CortexM3SettingsGuid = new Guid("{09FBDBB7-EB91-487F-B04A-1B2AEBE4CD64}");

		public readonly RiscFrontEnd FrontEnd;
		public readonly ICodeAdapter4 Adapter;
		public readonly ICompiledPOU5 Pou;
		/// <summary>
		/// Fed by both AddError delegates, the parse tree's and the adapter's. Tests expect it to
		/// be empty after a clean compile.
		/// </summary>
		public readonly List<string> Errors = new List<string>();
		/// <summary>
		/// Backs the POU's ParseTree proxy. Compile rewrites its Statements entry on each call, so
		/// one compiler can compile several bodies in turn.
		/// </summary>
		private readonly Dictionary<string, object> _parseTree = new Dictionary<string, object>();
		/// <summary>
		/// Keys are node proxies, hashed and compared by identity through the proxy's GetHashCode
		/// and Equals.
		/// </summary>
		private readonly Dictionary<IExprement, ICodeGeneratorAttributes> _attributes = new Dictionary<IExprement, ICodeGeneratorAttributes>();
		/// <summary>
		/// Left sides of assignments seen so far; Generate gives these nodes write access and all
		/// others read access.
		/// </summary>
		private readonly HashSet<IExpression> _lvalues = new HashSet<IExpression>();
		/// <summary>
		/// Pre-incremented, so the first label made from "L" is "L_1" and the next is "L_2".
		/// </summary>
		private int _nLabel;

		// The host registers its providers' settings once, when all system instances are there.
		private static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
		{
			// Fetching the shared instance of this type is what triggers the registration. The
			// instance itself is not kept.
			ComponentManager.Singleton.GetShared(ComponentManager.Singleton.GetTypeFromGuid(CortexM3SettingsGuid));
			return true;
		});

		public RiscTestCompiler(RiscFrontEnd frontEnd, DeviceSettings settings, Guid? backEndGuid = null)
		{
			// Forces the one-time start-up before any settings are written or read.
			_ = s_started.Value;
			// A null backEndGuid selects the default back end; format "B" writes the GUID in
			// braces.
			settings.Values["codegenerator\\backend-guid"] = (backEndGuid ?? CortexM3Guid).ToString("B");
			settings.Values["runtime_identification\\version"] = "3.5.12.0";

			FrontEnd = frontEnd;
			// The POU's ParseTree is a sequence proxy over _parseTree, so entries placed there
			// later are what the front end reads.
			Pou = LmObject.Of<ICompiledPOU5>(new Dictionary<string, object> { ["Name"] = "PLC_PRG", ["SignatureId"] = 1,
				["ParseTree"] = LmObject.Of<ISequenceStatement>(_parseTree) });
			// Both this AddError and the adapter's feed Errors, each through a delegate of its own
			// shape.
			_parseTree["AddError"] = (Action<string>)Errors.Add;
			// Members the front end may ask for but are not listed here answer defaults. IsScalar
			// and IsSigned rely on the order of the TypeClass values. IsLType is true for every
			// 8-byte class, and IsLInteger is the same set without T_LREAL.
			Adapter = LmObject.Of<ICodeAdapter4>(new Dictionary<string, object>
			{
				["CurrentPOU"] = Pou,
				["DataManager"] = LmObject.Of<IDataManager3>(new Dictionary<string, object> { ["Areas"] = new IArea[0] }),
				["GetAreasRecursive"] = (Func<IArea[]>)(() => new IArea[0]),
				["Generate"] = (Action<IExprement>)Generate,
				["GetTypeSize"] = (Func<TypeClass, int>)Size,
				["IsCommutative"] = (Func<Operator, bool>)(op => op == Operator.ADD || op == Operator.MUL || op == Operator.AND || op == Operator.OR || op == Operator.XOR),
				["IsScalar"] = (Func<TypeClass, bool>)(tc => tc <= TypeClass.T_LREAL),
				["IsSigned"] = (Func<TypeClass, bool>)(tc => tc >= TypeClass.T_SINT && tc <= TypeClass.T_LINT),
				["IsLType"] = (Func<TypeClass, bool>)(tc => Size(tc) == 8),
				["IsLInteger"] = (Func<TypeClass, bool>)(tc => Size(tc) == 8 && tc != TypeClass.T_LREAL),
				["IsReal"] = (Func<TypeClass, bool>)(tc => tc == TypeClass.T_REAL || tc == TypeClass.T_LREAL),
				["IsString"] = (Func<TypeClass, bool>)(tc => tc == TypeClass.T_STRING || tc == TypeClass.T_WSTRING),
				["MakeUniqueLabel"] = (Func<string, string>)(st => st + "_" + (++_nLabel)),
				["GetOperatorText"] = (Func<Operator, string>)(op => op.ToString()),
				["GetCGAttributes"] = (Func<IExprement, ICodeGeneratorAttributes>)(e => _attributes.TryGetValue(e, out var a) ? a : null),
				["SetCGAttributes"] = (Action<IExprement, ICodeGeneratorAttributes>)((e, a) => _attributes[e] = a),
				["AddError"] = (Func<string, bool>)(st => { Errors.Add(st); return true; }),
				["SetBreakpoint"] = (Func<IExprement, int, int, IBreakpoint>)((e, nLine, nColumn) => LmObject.Of<IBreakpoint2>(new Dictionary<string, object>
					{ ["AddAssemblySuccessor"] = (Action<int>)(n => { }) })),
			});
			// An empty scope, so every member answers its default.
			IScope scope = LmObject.Of<IScope>(new Dictionary<string, object>());
			FrontEnd.Setup(settings);
			FrontEnd.Initialize(Adapter, scope);
		}

		// Compiles the POU with the given body and returns the disassembly of its code.
		// The listings are those of no compiler version set: a build run by an earlier test sets one, so it is put aside meanwhile.
		public string Compile(params IStatement[] body)
		{
			// The version manager is a process-wide instance, so the version is restored in
			// finally even when generation throws.
			var versions = (HostCompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager>();
			Version old = versions.CompilerVersion;
			versions.CompilerVersion = null;
			try
			{
				_parseTree["Statements"] = body;
				// CompiledCode is read back from the POU proxy's dictionary, where a
				// set_CompiledCode during generation stores it. If it is never set, the getter
				// answers null.
				FrontEnd.Generate(Pou, false);
				return Disassemble(Pou.CompiledCode);
			}
			finally
			{
				versions.CompilerVersion = old;
			}
		}

		/// <summary>
		/// 8 bytes for the 64-bit classes, 2 for INT/UINT/WORD, 1 for SINT/USINT/BYTE/BOOL, and 4
		/// for every other class, including DINT, REAL and the strings.
		/// </summary>
		public static int Size(TypeClass tc) =>
			tc == TypeClass.T_LINT || tc == TypeClass.T_ULINT || tc == TypeClass.T_LWORD || tc == TypeClass.T_LREAL ? 8
			: tc == TypeClass.T_INT || tc == TypeClass.T_UINT || tc == TypeClass.T_WORD ? 2
			: tc == TypeClass.T_SINT || tc == TypeClass.T_USINT || tc == TypeClass.T_BYTE || tc == TypeClass.T_BOOL ? 1 : 4;

		/// <summary>
		/// Called back through the adapter's Generate delegate for each node. The first case whose
		/// interface the proxy can be cast to (decided by CanCastTo) wins.
		/// </summary>
		private void Generate(IExprement e)
		{
			switch (e)
			{
				case ISequenceStatement seq: FrontEnd.Generate(seq); break;
				case IExpressionStatement stat: FrontEnd.Generate(stat); break;
				// The left side is recorded before generating, so when the front end calls back
				// for it, the variable case treats it as a write.
				case IAssignmentExpression assign: _lvalues.Add(assign.LValue); FrontEnd.Generate(assign); break;
				// A zeroed int array with one slot per operand is passed alongside the operator's
				// type.
				case IOperatorExpression op: FrontEnd.Generate(op, new int[op.Operands.Length], op.Type); break;
				case ILiteralExpression lit: FrontEnd.GenerateLiteral(lit); break;
				case IVariableExpression varexp:
					// Only the very proxy recorded as a left side counts as written. A separately
					// built node for the same name reads.
					AccessModeFlags flag = _lvalues.Contains(varexp) ? AccessModeFlags.AMF_WRITE : AccessModeFlags.AMF_READ;
					// The proxy answers true only for the one flag chosen here.
					IAccessMode am = LmObject.Of<IAccessMode>(new Dictionary<string, object> { ["GetAccessMode"] = (Func<AccessModeFlags, bool>)(f => f == flag) });
					// Every variable is frame-relative. For example, Var("x", 8, T_DINT) gives
					// offset 8 and size 4. GetVariable ignores its scope argument.
					FrontEnd.GenerateVarRelative(varexp, varexp.GetVariable(null).DataLocation.Offset, null, varexp.Type, Size(varexp.Type.Class), am);
					break;
				// The message is the node's text, taken from the proxy's ToString.
				default: throw new NotSupportedException(e.ToString());
			}
		}

		// Builders of the parse tree of a POU.
		public static ICompiledType Type(TypeClass tc)
		{
			// Size ignores its scope argument.
			var values = new Dictionary<string, object> { ["Class"] = tc, ["Size"] = (Func<IScope, int>)(s => Size(tc)) };
			var type = LmObject.Of<ICompiledType>(values);
			// The proxy already reads this dictionary, so adding the entry afterwards makes
			// dereferencing a type yield the same proxy.
			values["DeRefType"] = type;
			return type;
		}

		public static IExpression Var(string stName, int nFrameOffset, TypeClass tc)
		{
			// The variable and the expression each get a type proxy of their own. The frame offset
			// reaches Generate through DataLocation.
			IVariable variable = LmObject.Of<IVariable>(new Dictionary<string, object> { ["Name"] = stName, ["CompiledType"] = Type(tc),
				["DataLocation"] = new DataLocation { Offset = nFrameOffset } });
			return LmObject.Of<IVariableExpression>(new Dictionary<string, object> { ["Text"] = stName, ["Type"] = Type(tc),
				["GetVariable"] = (Func<IScope, IVariable>)(s => variable) });
		}

		public static IExpression Literal(long l, TypeClass tc)
		{
			// Integer literals only, stored as a signed long. The LiteralValue property and the
			// Literal method both return the same value object.
			ILiteralValue value = LmObject.Of<ILiteralValue>(new Dictionary<string, object> { ["KindOf"] = KindOfLiteral.INTEGER, ["SignedLong"] = l });
			return LmObject.Of<ILiteralExpression>(new Dictionary<string, object> { ["Text"] = l.ToString(), ["Type"] = Type(tc), ["IsLiteral"] = true,
				["LiteralValue"] = value, ["Literal"] = (Func<IScope, ILiteralValue>)(s => value) });
		}

		public static IExpression Op(Operator op, TypeClass tc, params IExpression[] operands) =>
			LmObject.Of<IOperatorExpression>(new Dictionary<string, object> { ["Code"] = op, ["Type"] = Type(tc), ["Operands"] = operands });

		public static IStatement Assign(IExpression lvalue, IExpression rvalue)
		{
			// The assignment takes its type from the left side and is wrapped in an expression
			// statement so it can stand in a body.
			IExpression assign = LmObject.Of<IAssignmentExpression>(new Dictionary<string, object> { ["LValue"] = lvalue, ["RValue"] = rvalue, ["Type"] = lvalue.Type });
			return LmObject.Of<IExpressionStatement>(new Dictionary<string, object> { ["Expr"] = assign });
		}

		public static ISequenceStatement Sequence(params IStatement[] statements) =>
			LmObject.Of<ISequenceStatement>(new Dictionary<string, object> { ["Statements"] = statements });

		// The code's disassembly, one instruction a line.
		public static string Disassemble(ICompiledCode code)
		{
			var sw = new StringWriter();
			// GenerateDisassembly reports whether every instruction was decoded. On failure the
			// partial listing goes into the exception message.
			if (!((ICompiledCode2)code).GenerateDisassembly(sw))
				throw new InvalidOperationException("Not all instructions could be disassembled:\n" + sw);
			return sw.ToString();
		}
	}
}
