// Stands in for the host framework's IRiscFrontEnd2.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscFrontEnd2 : IRiscFrontEnd
	{
		bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type);
		IRegister Generate(IExpression expr);
		bool Generate(IEmptyStatement empty);
		void Generate(ISequenceStatement seq);
		bool Generate(IWhileStatement whilst);
		bool Generate(IRepeatStatement repeat);
		bool Generate(IForStatement forloop);
		bool Generate(IExitStatement exit);
		bool Generate(IContinueStatement cont);
		bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am);
		bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisalignedParam);
		bool Generate(ICaseRangeExpression caserange);
		bool Generate(ICaseLabelStatement caselabel);
		bool Generate(IAssignmentExpression assign);
		bool Generate(IJumpStatement gotost);
		bool Generate(ILabelStatement label);
		bool Generate(ICommentStatement comment);
		bool Generate(IPragmaStatement pragma);
		bool Generate(IExpressionStatement expstat);
		bool Generate(ICaseStatement casest);
		bool Generate(IBreakPointStatement bpstate);
		bool Generate(IConversionExpression conv);
		bool Generate(IThisExpression thisexp, IExpression expInstead);
		void Generate(ICompiledPOU cpou, bool bKeepCodeList);
		void Generate(ICompiledPOU cpou, ISequenceStatement mainRoutine, bool bKeepCodeList, IEnumerable<ISubroutineStatement> subroutines);
	}
}
