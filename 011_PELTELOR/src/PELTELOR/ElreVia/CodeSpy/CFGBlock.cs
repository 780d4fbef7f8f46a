using System.Collections.Generic;
using System.Linq;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Represents a Basic Block inside a Control Flow Graph. Represents a Basic block inside a <see cref="CFG"/> object.
    /// </summary>
    public class CFGBlock
    {
        /// <summary>
        /// The private <see cref="IExprement"/> object that represents the terminator of this Block.
        /// </summary>
        private IExprement _exprTerminator;

        /// <summary>
        /// The private list of predecessors.
        /// </summary>
        private List<CFGBlock> _predecessors = new List<CFGBlock>();

        /// <summary>
        /// The private list of successors.
        /// </summary>
        private List<CFGBlock> _successors = new List<CFGBlock>();

        /// <summary>
        /// The private list of Expressions that should be present inside this Block.
        /// </summary>
        private List<IExprement> _exprList = new List<IExprement>();

        /// <summary>
        /// The id of this basic block.
        /// </summary>
        public readonly uint BlockId;

        /// <summary>
        /// Constructs a new <see cref="CFGBlock"/> object
        /// </summary>
        /// <param name="uiBlockId">The ID of this basic block</param>
        public CFGBlock(uint uiBlockId)
        {
            BlockId = uiBlockId;
        }

        /// <summary>
        /// Adds an <see cref="IExprement"/> to this basic block
        /// </summary>
        /// <param name="expr">The <see cref="IExprement"/> object to add</param>
        public void AddExpr(IExprement expr)
        {
            // Each new expression goes to the front of the list, so expressions added in reverse
            // order come out in forward order, and Position reports the one added last.
            _exprList.Insert(0, expr);
        }

        /// <summary>
        /// Adds a successor to this basic block. Automatically adds this block as Prececessor of the <paramref name="cfgBlock"/> given.
        /// </summary>
        /// <param name="cfgBlock">a <see cref="CFGBlock"/> object to add as successor block of this block</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="cfgBlock"/> is null.</exception>
        public void AddSuccessor(CFGBlock cfgBlock)
        {
            if (cfgBlock == null)
            {
                throw new ArgumentNullException("cfgBlock");
            }

            // The back link is written together with the forward link so Predecessors and
            // Successors stay mirror images; adding the same block twice records the link twice on
            // both sides.
            cfgBlock._predecessors.Add(this);
            _successors.Add(cfgBlock);
        }

        /// <summary>
        /// Returns true if this block has no successors
        /// </summary>
        public bool IsExit
        {
            // Decided purely by the edges, so any block without successors counts as an exit,
            // whatever role the CFG gives it.
            get { return _successors.Count == 0; }
        }

        /// <summary>
        /// Returns true if this block has no predecessors
        /// </summary>
        public bool IsEntry
        {
            get { return _predecessors.Count == 0; }
        }

        /// <summary>
        /// Is Final Block
        /// </summary>
        public bool IsFinalBlock
        {
            get
            {
                // Recursive: true when every successor is empty and final in turn. A block with no
                // successors is final, and a block already on the walk is not followed again.
                return IsFinalBlockFrom(this, new HashSet<CFGBlock>());
            }
        }

        /// <summary>
        /// Walks the successors of <paramref name="block"/>, following each block once.
        /// </summary>
        private static bool IsFinalBlockFrom(CFGBlock block, HashSet<CFGBlock> visited)
        {
            if (!visited.Add(block))
            {
                return true;
            }

            return block.Successors.All(b => b.IsEmpty && IsFinalBlockFrom(b, visited));
        }

        /// <summary>
        /// Returns true if this block has no expressions associated
        /// </summary>
        public bool IsEmpty
        {
            get { return _exprList.Count == 0; }
        }

        /// <summary>
        /// Gets an IEnumerable of all predecessors of this block
        /// </summary>
        public IEnumerable<CFGBlock> Predecessors
        {
            get { return _predecessors; }
        }

        /// <summary>
        /// Gets an IEnumerable of all successors of this block
        /// </summary>
        public IEnumerable<CFGBlock> Successors
        {
            get { return _successors; }
        }

        /// <summary>
        /// Gets an IEnumerable of all expressions associated with this block
        /// </summary>
        public IEnumerable<IExprement> ExprementList
        {
            get { return _exprList; }
        }

        /// <summary>
        /// Start position of the block
        /// </summary>
        public ISourcePosition Position
        {
            get
            {
                // Null when the block has no expressions, because the position comes from its
                // first expression.
                if (_exprList.Count > 0)
                {
                    return _exprList[0].Position;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the terminating expression of this block. If the terminating expression could not be computed it will be null.
        /// The terminating expressions are shown in the following where <condition> is not emtpy for conditional jumps and calls:
        /// <code>IfThenElse <condition></code>
        /// <code>While <condition></code>
        /// <code>Repeat <condition></code>
        /// <code>For <condition></code>
        /// <code>Jump <condition></code>
        /// <code>Return <condition></code>
        /// </summary>
        public IExprement Terminator
        {
            get { return _exprTerminator; }
            set { _exprTerminator = value; }
        }

        /// <summary>
        /// Gets the inner <see cref="IExpression"/> of the terminating expression of this block. These are conditions <c>IN <see cref="IIfStatement"/> IF expr THEN</c>, 
        /// <c>IN <see cref="IWhileStatement"/> WHILE expr DO</c>, <c>IN <see cref="IRepeatStatement"/> UNTIL expr</c>, <c>IN <see cref="IForStatement"/> FROM init TO maxValue DO</c>, 
        /// <c>IN <see cref="ICallExpression"/> expr1 = expr2(...)</c>, <c>IN <see cref="IJumpStatement"/> JUMPC condition</c> and <c>IN <see cref="ICaseStatement"/> CASE expr OF</c>.
        /// </summary>
        public IExpression TerminatorCondition
        {
            get
            {
                // The checks run in order, so a terminator matching more than one interface takes
                // the first branch that fits.
                if (_exprTerminator == null)
                {
                    return null;
                }
                else if (_exprTerminator is IIfStatement)
                {
                    return ((IIfStatement)_exprTerminator).Condition;
                }
                else if (_exprTerminator is IWhileStatement)
                {
                    return ((IWhileStatement)_exprTerminator).Condition;
                }
                else if (_exprTerminator is IRepeatStatement)
                {
                    return ((IRepeatStatement)_exprTerminator).Condition;
                }
                else if (_exprTerminator is IForStatement)
                {
                    return ((IForStatement)_exprTerminator).Condition;
                }
                else if (_exprTerminator is IJumpStatement)
                {
                    return ((IJumpStatement)_exprTerminator).Condition;
                }
                else if (_exprTerminator is ICallExpression)
                {
                    return ((ICallExpression)_exprTerminator).Condition;
                }
                else if (_exprTerminator is ICaseStatement)
                {
                    // For a case statement the switch expression acts as the condition.
                    return ((ICaseStatement)_exprTerminator).Switch;
                }

                return null;
            }
        }

        /// <summary>
        /// Human readable text representation of the terminator
        /// </summary>
        public string TerminatorToken
        {
            get
            {
                if (_exprTerminator == null)
                {
                    return string.Empty;
                }
                else if (_exprTerminator is IIfStatement)
                {
                    return "IF";
                }
                else if (_exprTerminator is IWhileStatement)
                {
                    return "WHILE";
                }
                else if (_exprTerminator is IRepeatStatement)
                {
                    return "REPEAT";
                }
                else if (_exprTerminator is IForStatement)
                {
                    return "FOR";
                }
                else if (_exprTerminator is IJumpStatement)
                {
                    IJumpStatement jmpStat = (IJumpStatement)_exprTerminator;
                    // A jump with no condition shows as "JMP label" and one with a condition as
                    // "JUMPC label".
                    return jmpStat.Condition == null ? "JMP " + jmpStat.Label : "JUMPC " + jmpStat.Label;
                }
                else if (_exprTerminator is IReturnStatement)
                {
                    // A return with a condition shows as "RETC".
                    return ((IReturnStatement)_exprTerminator).Condition == null ? "RETURN" : "RETC";
                }
                else if (_exprTerminator is ICallExpression)
                {
                    return "CALL";
                }
                else if (_exprTerminator is IExitStatement)
                {
                    return "EXIT";
                }
                else if (_exprTerminator is IContinueStatement)
                {
                    return "CONTINUE";
                }
                else if (_exprTerminator is ICaseStatement)
                {
                    return "CASE";
                }
                else if (_exprTerminator is ICaseLabelStatement)
                {
                    return "CASELABEL";
                }

                // An unknown terminator type gives null, unlike the empty string given when no
                // terminator is set.
                return null;
            }
        }
    }
}
