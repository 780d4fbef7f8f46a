using System;
using System.IO;
using System.Text;
using System.Collections;

using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// <see cref="CompiledCode"/> contains the code for the complete compilation result of the application.
	///</summary>
	[TypeGuid("{7C059853-E622-4934-BAC1-1251A1BF958C}")]
	[StorageVersion("3.3.0.0")]
	public class CompiledCode : GenericObject2, IRiscCompiledCode5,
		IRiscCompiledCode4, IRiscCompiledCode3, IRiscCompiledCode2, IRiscCompiledCode, ICompiledCode, ICloneable, 
		ICompiledCode6, ICompiledCode5, ICompiledCode4, ICompiledCode3, ICompiledCode2
	{
		private IRiscBackEnd m_BackEnd = null;

		[DefaultSerialization("DataLocation")]
		[StorageVersion("3.3.0.0")]
		private IDataLocation m_dataloc;
	
		private ChunkedMemoryStream m_msCodeStream;

		private IBreakpoint m_BreakpointToAdd;

		// used to calculate relocation cross references
		private uint m_uiCurrentOffset = 0;

		private ICodeAdapter2 m_adapter;

		[DefaultSerialization("RelocationList")]
		[StorageVersion("3.3.0.0")]
		private RelocationList m_rlRelocationList;

		[DefaultSerialization("flags")]
		[StorageVersion("3.4.1.0")]
		[StorageIgnorable]
		private CompiledCodeFlags m_flags;
		
		/// <summary>
		/// Gets the breakpoint that was to be specified for the next instruction to be added to this code snippet.
		/// It will be cleared when the next instruction is added, independent of whether there's still a breakpoint pending
		/// or not.
		/// </summary>
		public IBreakpoint PendingBreakpoint
		{
			get
			{
				return m_BreakpointToAdd;
			}
		}

		/// <summary>
		/// A list of byte blocks that form the entire code block. This is used for generating a serialized file.
		/// It is calculated so that the content of each chunk is less than or equal to 64KB.
		/// </summary>
		[DefaultSerialization("CodeBytesX")]
		[StorageVersion("3.5.1.0")]
		[StorageIgnorable]
		private LList<byte[]> CodeBytesX
		{
			get
			{
				if (this.m_msCodeStream == null) return null; // For deticated code files this may be the case.

				LList<byte[]> l = new LList<byte[]>();
				int nChunks = (int)this.m_msCodeStream.Length / 65536;
				this.m_msCodeStream.Position = 0;
				
				for (int i = 0; i < nChunks; i++)
				{
					byte[] bytes = new byte[65536];
					this.m_msCodeStream.Read(bytes, 0, 65536);
					l.Add(bytes);
				}

				int lastChunkSize = (int)this.m_msCodeStream.Length - (int)this.m_msCodeStream.Position;
				if (lastChunkSize > 0)
				{
					byte[] bytes = new byte[lastChunkSize];
					this.m_msCodeStream.Read(bytes, 0, lastChunkSize);
					l.Add(bytes);
				}
				
				return l;
			}
			set
			{
				if (value == null)
				{
					this.m_msCodeStream = null;
					return;
				}

				this.m_msCodeStream = new ChunkedMemoryStream();
				foreach (byte[] chunk in value)
				{
					this.m_msCodeStream.Write(chunk, 0, chunk.Length);
				}
			}
		}

		/// <summary>
		/// <see cref="CompiledCode"/>: Used to hold code bytes within the past. Renamed <see cref="CodeBytesX"/>
		/// </summary>
		[DefaultSerialization("CodeBytes")]
		[StorageVersion("3.3.0.0-3.5.0.99")]
		[StorageIgnorable]
		private byte[] CodeBytes
		{
			get
			{
				if (this.m_msCodeStream == null) return new byte[0];
				return this.m_msCodeStream.ToArray();
			}
			set
			{
				this.m_msCodeStream = new ChunkedMemoryStream(value);
			}
		}

		/// <summary>
		/// List of all RISCCompiledCodeEntry instances of this object.
		/// </summary>
		private LList<IRiscCompiledCodeEntry> m_alCompiledEntries = new LList<IRiscCompiledCodeEntry>();

		/// <summary>
		/// m_htLabels is the hash table which maps the textual name
		/// of a label to an <see cref="Label"/> object which saves the position and
		/// usages of labels. For each label there is one entry.
		///</summary>
		///<remarks> the hash table containing of the Labels.</remarks>		
		private LDictionary<string, IRiscLabel> m_htLabels = new LDictionary<string, IRiscLabel>();

		/// <summary>
		/// Constructs a <see cref="CompiledCode"/> for later deserialization.
		///</summary>
		public CompiledCode()
		{
		}

		/// <summary>
		/// Constructor of <see cref="CompiledCode"/> class.
		///</summary>
		///  <param name="BackEnd">
		/// The backend which has produced this CompiledCode.
		///</param>
		public CompiledCode(IRiscBackEnd BackEnd, ICodeAdapter2 adapter)
		{
			m_BackEnd = BackEnd;
			this.m_adapter = adapter;
		}

		/// <summary>
		/// Generates a disassembly to the given <see cref="TextWriter"/>.
		/// Returns false if not all opcodes could be disassembled.
		///</summary>
		///  <param name="tw">
		/// The <see cref="TextWriter"/> into which the disassembly is output.
		///</param>
		///<returns>A bool which indicates, whether a disassembly could be done.</returns>
		public bool GenerateDisassembly(TextWriter tw)
		{
			uint uiOffset = 0;
			StringBuilder sb = new StringBuilder();
			if (m_alCompiledEntries == null || m_alCompiledEntries.Count == 0 && CodeSize > 0)
			{
				return false;
			}

			bool bRet = true;
			for (int i = 0; i < m_alCompiledEntries.Count; i++)
			{
				IRiscCompiledCodeEntry entry = m_alCompiledEntries[i];
				
				if (entry.Disassemble(uiOffset, sb, m_BackEnd) == true)
				{
					if (!String.IsNullOrEmpty(sb.ToString()))
					{
						if (sb.ToString().EndsWith("\r\n"))
						{
							tw.Write("{0}", sb.ToString());
						}
						else
						{
							tw.WriteLine("{0}", sb.ToString());
						}
					}
				}
				else
				{
					tw.WriteLine("{0}", sb.ToString());
					tw.WriteLine("{0}", "INVALID INSTRUCTION!");
					bRet = false;
				}
				sb.Length = 0;
				uiOffset += entry.CodeSize;
			}
			return bRet;
		}

		/// <summary>
		/// Gets the RelocationList.
		/// </summary>
		public IRelocationList RelocationList
		{
			get
			{
				return m_rlRelocationList;
			}
		}

		/// <summary>
		/// Copies the own code into the given <see cref="BinaryWriter"/>.
		///</summary>
		///  <param name="binwriter">
		/// The <see cref="BinaryWriter"/> into which the own code is copied.
		///</param>
		public void GetCode(BinaryWriter binwriter)
		{
			binwriter.Write(m_msCodeStream.ToArray());
		}
		
		/// <summary>
		/// Reflects and modifies the location in the device memory.
		///
		/// Important: Generated code will be compiled with this location as base! So it must already have the correct value
		/// when compiling starts!
		/// </summary>
		public IDataLocation Location
		{
			get
			{
				return m_dataloc;
			}
			set
			{
				m_dataloc = value;
			}
		}

		/// <summary>
		/// Gets the size of the code.

		/// Important: Programs must be written avoiding any dependencies on the actual generated code size,
		/// because this size is unknown in advance when the program is written.
		/// </summary>
		public int CodeSize
		{
			get
			{
				return (int)m_msCodeStream.Length;
			}
		}

		/// <summary>
		/// Returns the <see cref="Stream"/> which gives access to the code.
		///</summary>
		///<returns>The <see cref="Stream"/> which gives access to the code</returns>
		public System.IO.Stream GetCode()
		{
			return m_msCodeStream;
		}
				
		/// <summary>
		/// Appends an <see cref="IRiscCompiledCodeEntry"/> and returns its index.
		///</summary>
		///  <param name="entry">
		/// The <see cref="IRiscCompiledCodeEntry"/> to be appended.
		///</param>
		///<returns>The index of the newly appended entry</returns>
		public int AppendEntry(IRiscCompiledCodeEntry entry)
		{
			if (this.m_BreakpointToAdd != null && entry.IsInstruction())
			{
				entry.Breakpoint = this.m_BreakpointToAdd;
				this.m_BreakpointToAdd = null;
			}

			m_uiCurrentOffset += entry.CodeSize;
			m_alCompiledEntries.Add(entry);
			return m_alCompiledEntries.Count - 1;
		}

		/// <summary>
		/// Defines a new label. Returns the name of the new label.
		///</summary>
		///  <param name="stLabel">
		/// The new label to be defined.
		///</param>
		///<returns>Returns the name of the new label.</returns>
		public string DefineLabel(string stLabel)
		{
			m_BackEnd.Assert(m_alCompiledEntries.Count > 0, "Resolve labels");
			Label label = FindLabel(stLabel);
			if (label == null)
			{
				label = new Label(stLabel, m_alCompiledEntries.Count - 1, true);
				m_htLabels.Add(stLabel, label);
				return stLabel;
			}
			else
			{
				label.Defined = true;
				label.InstructionIndex = m_alCompiledEntries.Count - 1;
				return stLabel;
			}
		}

		/// <summary>
		/// Use a label. Returns the name of the label.
		///</summary>
		///  <param name="stLabel">
		/// The label used by a program statement.
		///</param>
		///<returns>A string containing a labels name.</returns>
		public string UseLabel(string stLabel)
		{
			m_BackEnd.Assert(m_alCompiledEntries.Count > 0, "Resolve labels");
			// Find entry if exists
			Label label = FindLabel(stLabel);
			// Create new if doesn't exist
			if (label == null)
			{
				label = new Label(stLabel, -1, false);
				label.AddUsage(m_alCompiledEntries.Count - 1);
				m_htLabels.Add(stLabel, label);
				return stLabel;
			}
			else
			{
				label.AddUsage(m_alCompiledEntries.Count - 1);
				return stLabel;
			}
		}

		/// <summary>
		/// Defines the next instruction to be generated in this code block as a breakpoint position.
		/// It will be kept in an object holder until the next instruction is added. 
		/// </summary>
		/// <param name="expr">
		/// The expression which is defined as breakpoint position.
		///</param>
		public void DefineBreakpoint(IExprement expr)
		{
			if (expr is ICallExpression2)
			{
				m_BreakpointToAdd = (expr as ICallExpression2).SetCallBreakpoint(0, 0);
			}
			else if (m_adapter != null)
			{
				m_BreakpointToAdd = m_adapter.SetBreakpoint(expr, 0, 0);
			}
			else
			{
				m_BreakpointToAdd = expr.SetBreakpoint(0, 0);
			}
		}

		/// <summary>
		/// Defines the given call as before call breakpoint position.
		/// </summary>
		///  <param name="call">
		/// <see cref="ICallExpression"/> which shall get the breakpoint.
		///</param>
		public void DefineBeforeCallBreakpoint(ICallExpression call)
		{
			ICallExpression4 call4 = call as ICallExpression4;
			// cast may be null
			if (call4 != null)
			{
				m_BreakpointToAdd = call4.SetBeforeCallBreakpoint(0, 0);
			}
		}

		/// <summary>
		/// Generates the code out of all appended entries. Offsets, references and relocation 
		/// entries are calculated during this method.
		///</summary>
		///  <param name="cpou">
		/// The <see cref="ICompiledPOU"/> whose errors are reported.
		///</param>
		public void Generate(ICompiledPOU cpou)
		{
			ResolveReferences();
			uint uiOffset = 0;
			m_rlRelocationList = new RelocationList();
			m_msCodeStream = new ChunkedMemoryStream();
			BinaryWriter bw = new BinaryWriter(m_msCodeStream);
			foreach (IRiscCompiledCodeEntry entry in m_alCompiledEntries)
			{
				entry.WriteCode(bw, m_BackEnd);
				entry.AddRelocations(m_rlRelocationList, (int)uiOffset);
				IBreakpoint bp1 = entry.Breakpoint;
				if (bp1 != null)
				{
					bp1.Offset = (int)uiOffset;
					entry.AddBreakpointSuccessors((int)uiOffset, this);
				}
				uiOffset += entry.CodeSize;
				if (entry.ErrorMessage != null)
				{
					cpou.ParseTree.AddError(entry.ErrorMessage);
				}
			}
			bw.Flush();
			m_msCodeStream.Flush();
		}

		/// <summary>
		/// Gets the <see cref="Stream"/> containing the generated code.
		///</summary>
		///<returns>A <see cref="Stream"/> which contains the generated code.</returns>
		public Stream CodeStream
		{
			get
			{
				return m_msCodeStream;
			}
		}

		/// <summary>
		/// Clears the list of all entries and the label table.
		///</summary>
		public void ClearListEntries()
		{
			m_alCompiledEntries.Clear();
			m_alCompiledEntries = null;
			m_htLabels.Clear();
			m_htLabels = null;
		}

		/// <summary>
		/// Returns the relative Offset for the given index.
		///</summary>
		///  <param name="iIndex">
		/// Call/Instruction index of which the offset is calculated.
		///</param>
		///<returns>The offset in bytes of the entry with the given index.</returns>
		public int GetOffset(int iIndex)
		{
			int offset = 0;
			for (int i = 0; i < iIndex; i++)
			{
				IRiscCompiledCodeEntry entry = m_alCompiledEntries[i];
				offset += (int)entry.CodeSize;
			}
			return offset;
		}

		/// <summary>
		/// Gets the offset where new Instructions are to be generated.
		///</summary>
		public uint CurrentOffset
		{
			get
			{
				return m_uiCurrentOffset;
			}
		}

		/// <summary>
		/// Returns the distance between the given definition and usage offset.
		///</summary>
		///  <param name="iDefinition">
		/// This index always represents the definition of the code (instruction, label etc.).
		///</param>
		///  <param name="iUsage">
		/// This index always represents the usage of the code (e.g. referenced label).
		///</param>
		///<returns>The distance in bytes between definition and usage.</returns>
		public int GetDistance(int iDefinition, int iUsage)
		{
			bool bNegate = false;
			int di = iUsage;
			int uj = iDefinition;
			if (iUsage > iDefinition)
			{
				bNegate = true;
				di = iDefinition;
				uj = iUsage;
			}
			int lret = 0;
			for (int i = di + 1; i <= uj; i++)
			{
				IRiscCompiledCodeEntry entry = m_alCompiledEntries[i];
				lret += (int)entry.CodeSize;
			}
			if (bNegate)
			{
				lret *= -1;
			}
			return lret;
		}

		/// <summary>
		/// Returns the given IRiscCompiledCodeEntry object with the given parameter i.
		///</summary>
		///  <param name="i">
		/// Index to a <see cref="IRiscCompiledCodeEntry"/>.
		///</param>
		///<returns> <see cref="IRiscCompiledCodeEntry"/> for the given index.</returns>
		public IRiscCompiledCodeEntry GetEntry(int i)
		{
			return m_alCompiledEntries[i];
		}
		
		/// <summary>
		/// No longer supported, function will return null! <see cref="IRiscCompiledCode2.InstructionList"/> instead
		/// </summary>
		[Obsolete("No longer supported, function will return null! IRiscCompiledCode2.InstructionList instead")]
		public ArrayList Instructions
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// List of all instructions.
		/// This list cannot be changed by clients, but the instructions stored
		/// in the list e.g. relocation of assignment is possible.
		/// </summary>
		public IList<IRiscCompiledCodeEntry> InstructionList
		{
			get
			{
				return m_alCompiledEntries;
			}
		}

		/// <summary>
		/// Dictionary of all referenced labels: this object will map the label string to a <see cref="IRiscLabel"/> object which
		/// represents label information.
		///</summary>
		/// <returns>A List of IRiscLabel's</returns>
		public IDictionary<String, IRiscLabel> LabelTable
		{
			get
			{
				return m_htLabels;
			}
		}

		/// <summary>
		/// Dictionary of all referenced labels: this object will map the label string to a <see cref="IRiscLabel"/> object which
		/// represents label information.
		///</summary>
		/// <returns>Old Hashtable containing <see cref=" Label"/> objects</returns>
		[Obsolete("Use IRiscCompiledCode2.LabelTable instead")]
		public Hashtable Labels
		{
			get
			{
				Hashtable h = new Hashtable();
				foreach (String s in m_htLabels.Keys)
				{
					h.Add(s, m_htLabels[s]);
				}
				return h;
			}
		}


		// ==========================================================================
		//
		// private methods
		// 
		// ==========================================================================

		/// <summary>
		/// Finds a label given by its stLabel.
		///</summary>
		///  <param name="stLabel">
		/// Name of the label which has to be searched.
		///</param>
		///<returns>Returns a <see cref="Label"/> object or null if no Label was found.</returns>
		private Label FindLabel(string stLabel)
		{
			IRiscLabel outLabel;
			if (m_htLabels.TryGetValue(stLabel, out outLabel))
			{
				return outLabel as Label;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Resolve all label references in the current <see cref="CompiledCode"/> object.
		///</summary>
		private void ResolveReferences()
		{
			foreach(Label label in m_htLabels.Values)
			{
				if(label.Defined == false)
				{
					String st = String.Format("Label '{0}' not defined", label.LabelString);
					m_BackEnd.Assert(false, st);
				}
				int[] ausages = label.Usages;
				int idef = label.InstructionIndex;
				
				for (int j = 0; j < ausages.Length; j++)
				{
					int distance = GetDistance(idef, ausages[j]);
					IRiscCompiledCodeEntry entry = m_alCompiledEntries[ausages[j]];
					if (entry.CodeSize > 0 && ! entry.ResolveLabel(distance, label.LabelString, m_BackEnd))
					{
						String st = String.Format("Unable to resolve label '{0}'", label.LabelString);
						m_BackEnd.Assert(false, st);
					}
				}
			}
		}

		/// <summary>
		/// Returns whether the given flag is set.
		///</summary>
		///  <param name="flag">
		/// <see cref="CompiledCodeFlags"/>
		///</param>
		///  <returns> True if flag is set.</returns>
		public bool GetFlag(CompiledCodeFlags flag)
		{
			return (this.m_flags & flag) == flag;
		}

		/// <summary>
		/// Defines whether the given flag is set.
		///</summary>
		///  <param name="flag">
		/// <see cref="CompiledCodeFlags"/>
		///</param>
		///  <param name="bSet">
		/// True if flag should be set.
		///</param>
		public void SetFlag(CompiledCodeFlags flag, bool bSet)
		{
			if (bSet)
			{
				this.m_flags |= flag;
			}
			else
			{
				this.m_flags &= ~flag;
			}
		}

		
		#region IRiscCompiledCode Members

		public void FinishRelocations(ICompileContext comcon)
		{
		}

		#endregion


		#region IRiscCompiledCode Members


		/// <summary>
		/// Adds nops to code corresponding to nSizeBytes
		/// </summary>
		/// <param name="nSizeBytes">Number of bytes to be filled with nops.</param>
		public void PadWithNops(int nSizeBytes)
		{
			if (!(this.m_BackEnd is IRiscBackEnd8) || nSizeBytes == 0) return;

			BinaryWriter bw = new BinaryWriter(m_msCodeStream);
			bw.Seek(0, SeekOrigin.End);

			bool resetList = false;
			if (this.m_alCompiledEntries == null)
			{
				this.m_alCompiledEntries = new LList<IRiscCompiledCodeEntry>();
				resetList = true;
			}
	
			int iCountBeforeModif = this.m_alCompiledEntries.Count;

			// add new to existing entries; IRiscBackEnd8 checked above
			(this.m_BackEnd as IRiscBackEnd8).CodeNops(nSizeBytes);

			for (int nEntry = iCountBeforeModif; nEntry < this.m_alCompiledEntries.Count; nEntry++)
			{
				this.m_alCompiledEntries[nEntry].WriteCode(bw, m_BackEnd);
			}

			if (resetList)
			{
				this.m_alCompiledEntries.Clear();
				this.m_alCompiledEntries = null;
			}
		}

		#endregion

	}
}
