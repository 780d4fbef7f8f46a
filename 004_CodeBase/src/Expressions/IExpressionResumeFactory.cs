/*
 * Factory contract that turns expression text into an ExpressionResume.
 */
namespace CodeBase.Expressions
{
    public interface IExpressionResumeFactory
    {
        ExpressionResume GetExpression(string expressionText);
    }
}
