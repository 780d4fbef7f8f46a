using System;
using System.Globalization;
using System.Linq;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CdsObjectsHelper.LanguageModel.Services
{
    /// <summary>
    /// Counts the elements of an array type: the product of the lengths of its dimensions. A border
    /// is a literal, or a constant whose initial value is looked up in the scope given.
    /// </summary>
    [TypeGuid("{9DEA60F7-16C3-4E5F-A6D3-1389410B2237}")]
    internal class CountArrayElements : ICountArrayElements
    {
        public int Execute(Guid applicationGuid, Guid scopeGuid, IArrayType arrayType)
        {
            Guard.IsNotNull(arrayType, nameof(arrayType));

            int count = 1;
            foreach (IArrayDimension dimension in arrayType.Dimensions)
            {
                count *= GetBorder(applicationGuid, scopeGuid, dimension.UpperBorder) - GetBorder(applicationGuid, scopeGuid, dimension.LowerBorder) + 1;
            }

            return count;
        }

        private static int GetBorder(Guid applicationGuid, Guid scopeGuid, IExpression border)
        {
            if (border is ILiteralExpression literal)
            {
                return (int)literal.LongValue;
            }

            string text = border.ToString().Trim();
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
            {
                return value;
            }

            // A constant border: its initial value, which may name another constant.
            IPreCompileContext context = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().GetPrecompileContext(applicationGuid);
            IExpression initial = context?.GetIdentifierInfo(scopeGuid, text)?.FirstOrDefault()?.Variable?.Initial;
            if (initial == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The array border '{0}' is neither a number nor an initialised constant.", text));
            }

            return GetBorder(applicationGuid, scopeGuid, initial);
        }
    }
}
