using System;
using System.Collections;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	/// <summary>
	/// Represents a label in the target code.
	/// </summary>
	public class Label : IRiscLabel
	{		
		private string m_stLabelString;
		private bool m_bDefined;
		private int m_iInstructionIndex;
		private ArrayList m_alUsages = new ArrayList();
		
		/// <summary>
		/// <see cref="Label"/> constructs a label
		///</summary>
		///  <param name="stLabel">
		/// The label in the source code.
		///</param>
		///  <param name="iInstructionIndex">
		/// The index of the instruction for the label
		///</param>
		///  <param name="bDefined">
		/// Indicates whether the label is defined or we have found an usage first.
		///</param>
		public Label(string stLabel, int iInstructionIndex, bool bDefined)
		{
			m_stLabelString = stLabel;
			// When bDefined is false the index is only a placeholder until InstructionIndex is set
			// at the definition.
			m_iInstructionIndex = iInstructionIndex;
			m_bDefined = bDefined;
		}

		/// <summary>
		/// Reflects and modifies the index of the instruction the label refers to. (It notes the instruction ABOVE the label in the source code!)
		/// </summary>
		public int InstructionIndex
		{
			get
			{
				return m_iInstructionIndex;
			}
			set
			{
				m_iInstructionIndex = value;
			}
		}

		/// <summary>
		/// Reflects and modifies whether the label is defined yet.
		/// </summary>
		public bool Defined
		{
			get
			{
				return m_bDefined;
			}
			set
			{
				m_bDefined = value;
			}
		}

		/// <summary>
		/// Gets the name of the label in the program language.
		/// </summary>
		public string LabelString
		{
			get
			{
				return m_stLabelString;
			}
		}

		/// <summary>
		/// Adds a usage of this label. A usage means that a command in the program refers to this label.
		/// </summary>
		public void AddUsage(int iInstructionIndex)
		{
			// Duplicate indexes are kept, so an instruction added twice is listed twice.
			m_alUsages.Add(iInstructionIndex);
		}

		/// <summary>
		/// Gets an array of all usages of this label.
		/// </summary>
		public int[] Usages
		{
			get
			{
				// Returns a new copy on each call, in AddUsage order, so changing the array does
				// not change the stored usages.
				int[] aiRet = new int[m_alUsages.Count];
				m_alUsages.CopyTo(aiRet);
				return aiRet;
			}
		}
	}
}
