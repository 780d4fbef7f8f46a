// Stands in for the host framework's IRiscBackEndVectorUnit.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEndVectorUnit
	{
		IRegister AllocateRegister(TypeClass tcBase, int nDimension);
		void CodeLoadVec(TypeClass tcBase, int nDimension, bool bAligned, IRegister regPointer, IRegister regIndex, int nOffset, int nIndexMul, ref IRegister regDest);
		void CodeStoreVec(TypeClass tcBase, int nDimension, bool bAligned, IRegister regPointer, IRegister regIndex, int nOffset, int nIndexMul, IRegister regSrc);
		void CodeOperatorScalarVec(Operator op, TypeClass tcBase, int nDimension, IRegister regScalar, IRegister regVec, bool bForward, ref IRegister regDest);
		void CodeOperatorScalarVecMultiplyAdd(TypeClass tcBase, int nDimension, IRegister regDest, IRegister regScalar, IRegister regVec);
		void CodeOperatorVecVec(Operator op, TypeClass tcBase, int nDimension, IRegister reg1, IRegister reg2, ref IRegister regDest);
		void CodeOperatorVecVecMultiplyAdd(TypeClass tcBase, int nDimension, IRegister regDest, IRegister reg1, IRegister reg2);
		void CodeSetComponent(TypeClass tcBase, IRegister regVec, int nComponent, IRegister regValue, int nOffset);
		void CodeSetZeroVec(TypeClass tcBase, IRegister regVec);
		int VectorAlignment { get; }
		int VectorRegisterElements(TypeClass tcBase);
		int VectorRegisterSize { get; }
	}
}
