namespace CdsObjectsHelper.LanguageModel.Services
{
    /// <summary>
    /// Evaluates the dimensions of array types.
    /// </summary>
    public interface IGetArrayDimensionEvaluator
    {
    }
}
