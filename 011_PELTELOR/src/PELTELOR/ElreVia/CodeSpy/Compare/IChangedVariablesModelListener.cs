namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Defines a listener interface to the changed variable model.
    /// </summary>
    public interface IChangedVariablesModelListener
    {
        /// <summary>
        /// Passes the new display model to be displayed in the live
        /// changed variables view.
        /// </summary>
        /// <param name="model">The live (selectable) variable model
        /// to be displayed.</param>
        void        DisplayModel                    (CompareCompileInfoModelChangedVariables model);
    }
}
