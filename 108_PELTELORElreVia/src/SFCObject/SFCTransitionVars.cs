/*
 * Walks an SFC element tree and names each transition's variable as prefix, source step, __to__
 * and target step. State carries across visits: _listStepFrom holds the current predecessor step
 * names, _listCurrentTrans the transitions waiting for a target, _listBranches the segment indices
 * of enclosing alternative branches, and _iTransBranch the index inside the current one. A
 * transition is first named with its source only, and the next step or jump completes the names of
 * all waiting transitions.
 */
using System;
using System.Collections;						// IEnumerator
using System.Diagnostics;						// Debug																				  

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Builds transition variable names.
	/// </summary>
	internal class SFCTransitionVars : ISFCElementVisitor
	{
		private int _iTransBranch = -1;
		private LList<string> _listStepFrom = new LList<string>();
		private LList<ISFCTransition> _listCurrentTrans = new LList<ISFCTransition>();
		private LList<int> _listBranches = new LList<int>();
		private LDictionary<ISFCTransition, string> _transitions = new LDictionary<ISFCTransition,string>();
		private LStringBuilder _sbErrors = new LStringBuilder();
	
		public SFCTransitionVars()
		{
		}

		/// <summary>
		/// Returns an empty prefix outside branches; otherwise Branch, each enclosing alternative
		/// index followed by _, and a final _. Example: with _listBranches holding 1 and 0, the
		/// prefix is Branch1_0__.
		/// </summary>
		private string GetBranchPrefix(int iBranch)
		{
			LStringBuilder sb = new LStringBuilder();
			if (iBranch >= 0)
			{
				sb.Append("Branch");
				foreach (int n in _listBranches)
				{
					sb.AppendFormat("{0:d}_", n);
				}
				sb.Append("_");
			}

			return sb.ToString();
		}



		private void SetTransVar(SFCTransition sfctrans, string stStepFrom, string stStepTo)
		{									
			LStringBuilder sb = new LStringBuilder();
			string stPrefix;
			if (_transitions.TryGetValue(sfctrans, out stPrefix))
			{
				sb.Append(stPrefix);
			}
			sb.Append(stStepFrom + "__to__");
            if (stStepTo != null)
            {
			    sb.Append(stStepTo);
            }

			// Variable doesn't need to be marked as modified, it has to be auto-generated anyway
			sfctrans.SetVariableName(sb.ToString());
		}

        

        public string ErrorSnippet
        {
            get { return _sbErrors.ToString(); }
        }

		/// <summary>
		/// An alternative branch restores the saved predecessors and waiting transitions before
		/// each segment and collects what each segment leaves. Example: after step S1, an
		/// alternative branch with T0 in segment 0 and T1 in segment 1, followed by step S2, names
		/// them Branch0__S1__to__S2 and Branch1__S1__to__S2.
		/// </summary>
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			bool bParallel = sfcbranch.Parallel;
			LList<string> listStepFrom = new LList<string>();
			LList<ISFCTransition> listCurrentTrans = new LList<ISFCTransition>();
			LList<string> listStepFromOut = new LList<string>();
			LList<ISFCTransition> listCurrentTransOut = new LList<ISFCTransition>();

			string stFirstStepFromOut = null;
			int iNewBranch = _listBranches.Count;
			if (!bParallel)
			{
				// Alternative branch
				listStepFrom.AddRange(_listStepFrom);
				listCurrentTrans.AddRange(_listCurrentTrans);
				_listBranches.Add(0);
			}
			if (_iTransBranch < 0)
			{
				_iTransBranch = 0;
			}
			for (int i = 0; i < sfcbranch.SegmentCount; i++)
			{
				if (!bParallel)
				{
					_listStepFrom.Clear();
					_listCurrentTrans.Clear();
					_listStepFrom.AddRange(listStepFrom);
					_listCurrentTrans.AddRange(listCurrentTrans);
					_iTransBranch = i;
					_listBranches[iNewBranch] = i;
				}
				sfcbranch.GetSegment(i).Accept(this);
				if (!bParallel)
				{
					listStepFromOut.AddRange(_listStepFrom);
					listCurrentTransOut.AddRange(_listCurrentTrans);
				}
				else
				{
					// A parallel branch runs its segments on the shared state, and the last
					// predecessor left by the first segment that leaves any becomes the only
					// predecessor after the branch.
					if (stFirstStepFromOut == null)
					{
						// Parallel branch: either an empty segment or a jump or a label should appear in every segment

						if (_listStepFrom.Count > 0)
						{
							stFirstStepFromOut = _listStepFrom[_listStepFrom.Count - 1];
						}
					}
				}
			}
			if (!bParallel)
			{
				_listBranches.RemoveAt(iNewBranch);
			}
			
			if (stFirstStepFromOut != null)
			{
				_listStepFrom.Clear();
				_listStepFrom.Add(stFirstStepFromOut);
			}
			else
			{
				_listStepFrom.AddRange(listStepFromOut);
			}
			_listCurrentTrans.AddRange(listCurrentTransOut);
		}

		/// <summary>
		/// The prefix is stored per transition so SetTransVar can reuse it when a later step or
		/// jump, possibly outside the branch, completes the name. The provisional name pairs the
		/// transition with the first predecessor.
		/// </summary>
		public void VisitTransition(ISFCTransition sfctrans)
		{
			_listCurrentTrans.Add(sfctrans);
			_transitions[sfctrans] = GetBranchPrefix(_iTransBranch);
			if (_listStepFrom.Count > 0)
			{
				string stFrom = _listStepFrom[0];
				
                SetTransVar(sfctrans as SFCTransition, stFrom, null);
				// leave _listStepFrom unchanged
			}
			else
			{
                _sbErrors.Append(Common.GetErrorPragma("Error_TransitionNeedsStep", sfctrans.Id));
            }
		}

		public void VisitSegment(ISFCSegment sfcsegment)
		{
			for (int i = 0; i < sfcsegment.ElementCount; i++)
			{
				sfcsegment.GetElement(i).Accept(this);
			}
		}

		public void VisitStep(ISFCStep sfcstep)
		{
			string stStepTo = Common.GetIdentifier(sfcstep.Name);

			// Names are completed only when waiting transitions and predecessors pair up one to
			// one, the i-th transition with the i-th step; otherwise the provisional names stay.
			// This step then becomes the only predecessor, and the branch index is reset.
			if (_listCurrentTrans.Count > 0 && _listCurrentTrans.Count == _listStepFrom.Count)
			{
				// In case unconnected transitions apper in SFC object 
				// the number of predecessor steps and transitions must be identical 
				for (int i = 0; i < _listCurrentTrans.Count; i++)
				{
					string stFrom = _listStepFrom[i];

					SFCTransition sfctrans = _listCurrentTrans[i] as SFCTransition;
					SetTransVar(sfctrans, stFrom, stStepTo);
				}
			}
			// else an error has already been reported

			_listCurrentTrans.Clear();
			_listStepFrom.Clear();
			_listStepFrom.Add(stStepTo);
            _iTransBranch = -1;
		}

		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
		}

		public void VisitJump(ISFCJump sfcjump)
		{
			string stStepTo = Common.GetIdentifier(sfcjump.Name);

            if (_listCurrentTrans.Count > 0 && _listCurrentTrans.Count == _listStepFrom.Count)
            {
                for (int i = 0; i < _listCurrentTrans.Count; i++)
                {
                    string stFrom = _listStepFrom[i];

                    SFCTransition sfctrans = _listCurrentTrans[i] as SFCTransition;
                    SetTransVar(sfctrans, stFrom, stStepTo);
                }
            }
			_listCurrentTrans.Clear();
			_listStepFrom.Clear();
            _iTransBranch = -1;
		}

		public void VisitMacro(ISFCMacro sfcmacro)
		{
			sfcmacro.GetSegment().Accept(this);
		}
	
	}
}
