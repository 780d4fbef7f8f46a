/*
 * Builds structured text for SFC transitions from a tree of generator elements: branches hold
 * segments, segments hold elements, and each transition writes one IF block. Generate returns how
 * many IF blocks it left open. A transition in alternative mode ends with ELSE instead of END_IF,
 * so the next segment's code nests inside that ELSE. An alternative branch writes the matching
 * END_IF lines once its segments are done, or passes the count up when it sits in an alternative
 * position itself.
 */
using System;
using System.Collections;						// IEnumerator
using System.Diagnostics;						// Debug

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	#region SFCGeneratorElement

	internal abstract class SFCGeneratorElement
	{
		public SFCGeneratorElement()
		{
		}

        public abstract int Generate(LStringBuilder sb, bool bAlternative);
	}
	#endregion

	#region SFCGeneratorContainer

	internal abstract class SFCGeneratorContainer : SFCGeneratorElement
	{
		protected LList<SFCGeneratorElement> _elements = new LList<SFCGeneratorElement>();

		public SFCGeneratorContainer()
		{
		}

        public virtual void Add(SFCGeneratorElement element)
		{
			_elements.Add(element);
		}
	}

	#endregion

    #region SFCGeneratorStep

    /// <summary>
    /// Holds the text fragments of one step: Condition is joined into a transition's step
    /// condition, Deactivation is written when the step is a predecessor, and Activation when it is
    /// a successor.
    /// </summary>
    internal class SFCGeneratorStep
    {
        private string _stCondition;
        private string _stActivation;
        private string _stDeactivation;

        public string Condition
        {
            get { return _stCondition; }
            set { _stCondition = value; }
        }

        public string Activation
        {
            get { return _stActivation; }
            set { _stActivation = value; }
        }

        public string Deactivation
        {
            get { return _stDeactivation; }
            set { _stDeactivation = value; }
        }

        public SFCGeneratorStep()
        {
        }
    }
    #endregion

	#region SFCGeneratorTrans

	internal class SFCGeneratorTrans : SFCGeneratorElement
	{
		private LList<SFCGeneratorStep> _predecessors = new LList<SFCGeneratorStep>();
        private LList<SFCGeneratorStep> _successors = new LList<SFCGeneratorStep>();
        private string _stTransitionCondition;
        private string _stTransVarTmp;
        private SFCProperty _property;
        private string _stFlags = string.Empty;


        public SFCGeneratorTrans(SFCProperty property)
        {
            _property = property;
		}

        bool FlagUsed(global::PELTELOR.ElreVia.SFCObject.Flags flag)
        {
            return _property.GetFlagData(flag).Use;
        }

        public void AddPredecessor(SFCGeneratorStep step)
        {
            _predecessors.Add(step);
        }

        public void AddSuccessor(SFCGeneratorStep step)
        {
            _successors.Add(step);
        }

        public string TransitionCondition
        {
            get { return _stTransitionCondition; }
            set { _stTransitionCondition = value; }
        }

        public string TransVarTmp
        {
            get { return _stTransVarTmp; }
            set { _stTransVarTmp = value; }
        }

        /// <summary>
        /// Joins the predecessors' conditions with AND in insertion order; for example, conditions
        /// A and B give A AND B.
        /// </summary>
        public string StepCondition
        {
            get 
            {
                LStringBuilder sb = new LStringBuilder();
                for (int i = 0; i < _predecessors.Count; i++)
                {
                    SFCGeneratorStep predecessor = _predecessors[i];

                    if (i > 0)
                    {
                        sb.Append(" AND ");
                    }
                    sb.Append(predecessor.Condition);
                }
                return sb.ToString();
            }
        }

        public string Flags
        {
            get { return _stFlags;  }
            set { _stFlags = value; }
        }

		/// <summary>
		/// Writes IF (TransitionCondition) AND (second) THEN, where second is TransVarTmp when set
		/// and StepCondition otherwise, followed by Flags, every predecessor's deactivation and
		/// every successor's activation. With bAlternative the block ends in an empty ELSE and 1 is
		/// returned so a caller closes it; otherwise END_IF closes it and 0 is returned.
		/// </summary>
		public override int Generate(LStringBuilder sb, bool bAlternative)
		{
			int iGenerated = 0;

            LStringBuilder sbDeactivate = new LStringBuilder();
            LStringBuilder sbActivate = new LStringBuilder();
            foreach (SFCGeneratorStep pred in _predecessors)
            {
                sbDeactivate.Append(pred.Deactivation);
            }

            foreach (SFCGeneratorStep succ in _successors)
            {
                sbActivate.Append(succ.Activation);
            }

            // Setting __UpdateSteps to TRUE is required to update the complete internal effort array after each transition
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0) && FlagUsed(global::PELTELOR.ElreVia.SFCObject.Flags.CurrentSteps))
            {
                sbActivate.AppendLine("\t__UpdateSteps := TRUE;");
            }

            if (_stTransVarTmp != null)
            {
                sb.AppendFormat("IF ({0}) AND ({1}) THEN\r\n", TransitionCondition, TransVarTmp);
            }
            else
            {
                sb.AppendFormat("IF ({0}) AND ({1}) THEN\r\n", TransitionCondition, StepCondition);
            }
            sb.Append(_stFlags);
            sb.Append(sbDeactivate);
            sb.Append(sbActivate);


			if (bAlternative)
			{
				sb.Append("ELSE\r\n\t;\r\n");
				iGenerated++;
			}
			else
			{
				sb.Append("END_IF\r\n");
			}

			return iGenerated;
		}
	}
	#endregion

	#region SFCGeneratorSegment
	internal class SFCGeneratorSegment : SFCGeneratorContainer
	{
		public SFCGeneratorSegment()
		{
		}

		/// <summary>
		/// Only the first element receives the caller's bAlternative, so within a segment only the
		/// leading transition opens an ELSE chain.
		/// </summary>
		public override int Generate(LStringBuilder sb, bool bAlternative)
		{
			int iGenerated = 0;

			foreach (SFCGeneratorElement elem in _elements)
			{
				iGenerated += elem.Generate(sb, bAlternative);
				bAlternative = false;
			}
			return iGenerated;
		}
	}
	#endregion

	#region SFCGeneratorBranch
	internal class SFCGeneratorBranch : SFCGeneratorContainer
	{
		private bool _bAlternative;

		public SFCGeneratorBranch(bool bAlternative)
		{
			_bAlternative = bAlternative;
		}

		/// <summary>
		/// Only SFCGeneratorSegment instances or subclasses are accepted, and anything else throws
		/// InvalidOperationException; Generate relies on this when it iterates _elements as
		/// segments.
		/// </summary>
		public override void Add(SFCGeneratorElement element)
		{
			if (!typeof(SFCGeneratorSegment).IsAssignableFrom(element.GetType()))
			{
				throw new InvalidOperationException("Only segments can be added to a branch");
			}
			base.Add(element);
		}

		public override int Generate(LStringBuilder sb, bool bAlternative)
		{
			int iGenerated = 0;
			foreach (SFCGeneratorSegment seg in _elements)
			{
				iGenerated += seg.Generate(sb, _bAlternative);
			}

			if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0) || !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0))
                && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                bAlternative = false;
            }

			// Example: an alternative branch of three segments, each starting with a transition,
			// writes three nested IF ... ELSE blocks. When the caller is not alternative it then
			// writes three END_IF lines and returns 0; inside an alternative caller it returns 3
			// instead.
			if (_bAlternative && !bAlternative)
			{
				// Continue with end-ifs
				for (int i = 0; i < iGenerated; i++)
				{
					sb.Append("END_IF\r\n");
				}
				iGenerated = 0;
			}
			return iGenerated;
		}
	}
	#endregion

}
