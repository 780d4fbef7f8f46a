/*
 * Holds a built control-flow graph: its list of blocks plus the designated entry and exit blocks.
 */
namespace PELTELOR.ElreVia.CodeSpy
{
	public class CFG
	{
		public readonly System.Collections.Generic.List<CFGBlock> BlockList;
		public readonly CFGBlock EntryBlock;
		public readonly CFGBlock ExitBlock;
		
		public CFG (System.Collections.Generic.List<CFGBlock> blockList, CFGBlock entryBlock, CFGBlock exitBlock)
		{
			BlockList = blockList;
			EntryBlock = entryBlock;
			ExitBlock = exitBlock;
		}
	}
}
