/*
 * Turns a compiled POU's code bytes into disassembled instruction entries grouped by source
 * position. Disassemble steps through the code stream one instruction at a time. Each byte
 * position that has a breakpoint closes the current group and starts a new one for that
 * breakpoint's source position. Instructions before the first breakpoint form the prolog and those
 * after the last one the epilog. Every entry is also added to the flat list, which is sorted
 * before returning.
 */
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler
{
	internal class DisassemblerController
	{
		#region --- fields ---

		private readonly ICompiledPOU _cpou;
		
		/// <summary>
		/// Holds the formatted lines of the current group only; its line count decides whether a
		/// group is stored.
		/// </summary>
		private STWriterHelper _stwriter;

		private InstructionEntries _disassemblerResults;

		private readonly ICodeBytesOnlyDisassembler _disassembler;

		#endregion
		#region --- constructor ---

		internal DisassemblerController(ICompiledPOU cpou, ICodeBytesOnlyDisassembler disassembler)
		{
			_cpou = cpou;
			_disassembler = disassembler;

			_stwriter = new STWriterHelper();
		}

		#endregion

		#region --- methods ---

		internal InstructionEntries Disassemble()
		{
			_disassemblerResults = new InstructionEntries();
			List<InstructionEntry> listOfInstructions = new List<InstructionEntry>();
			ISourcePosition sp = null;

			if (_cpou != null && _cpou.CompiledCode != null && _disassembler != null)
			{
				var compiledCode2 = _cpou.CompiledCode as ICompiledCode2;
				var breakpointList2 = _cpou.BreakpointList as IBreakpointList2;

				Stream codeStream = compiledCode2.GetCode();
				codeStream.Position = 0;
				BinaryReader binaryReader = new BinaryReader(codeStream);

				uint uiPos = 0; // 0-based bytenumber (position) within code

				while (uiPos < codeStream.Length)
				{
					var breakpoint = breakpointList2.GetByCodePosition((int)uiPos);
					bool bIsBreakpoint = false;

					if (breakpoint != null)
					{
						var sourcePositionOfBreakpoint = _cpou.GetSourcePositionOfBreakpoint(breakpoint);
						bIsBreakpoint = true;

						// A group whose instructions produced no text and no error line is dropped
						// instead of stored.
						if (_stwriter.CodeLines.Count > 0)
						{
							if (sp == null)
							{
								_disassemblerResults.Prolog = listOfInstructions;
							}
							else
							{
								_disassemblerResults.AddInstructionsToPosition(sp, listOfInstructions);
							}
						}

						sp = sourcePositionOfBreakpoint;
						_stwriter = new STWriterHelper();
						listOfInstructions = new List<InstructionEntry>();
					}

					var context = new DisassemblyContext(binaryReader, uiPos, bIsBreakpoint, breakpointList2);
					_disassembler.Disassemble(context);

					var disasmResult = _disassembler.Result;

					if (disasmResult != "")
					{
						_stwriter.AddToken(disasmResult, ESTOptions.Disassembly);
						_stwriter.NewLine();
					}

					if (!_disassembler.Successful)
					{
						_stwriter.AddToken("INVALID INSTRUCTION", ESTOptions.Error);
						_stwriter.NewLine();
					}

					// The entry is built from the raw result text, not from the writer, so an
					// invalid instruction still gets an entry.
					var item = new InstructionEntry(uiPos, StringToListCodeLine(disasmResult));

					listOfInstructions.Add(item);
					_disassemblerResults.AddInstruction(item);

					// Advances by the Offset the disassembler reports; for example, a 4-byte
					// instruction at position 8 moves the next read to 12.
					uiPos += _disassembler.Offset;
				}
			}

			if (_stwriter.CodeLines != null && _stwriter.CodeLines.Count > 0)
			{
				_disassemblerResults.Epilog = listOfInstructions;
			}

			_disassemblerResults.SortInstructions();

			return _disassemblerResults;
		}

		/// <summary>
		/// Splits on Environment.NewLine, dropping empty pieces and re-appending \r\n to each line;
		/// null input gives an empty list.
		/// </summary>
		private List<STCodeLine> StringToListCodeLine(string input)
		{
			List<STCodeLine> list = new List<STCodeLine>();
			if (input != null)
			{
				foreach (var s in input.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries))
				{
					var item = new STCodeLine();
					item.AddToken(s + "\r\n", ESTOptions.Disassembly);

					list.Add(item);
				}
			}

			return list;
		}

		#endregion
	}
}
