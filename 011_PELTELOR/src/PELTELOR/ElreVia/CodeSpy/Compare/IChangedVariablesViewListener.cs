namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Defines the listener interface used by a changed variables view to call
    /// its contoller.
    /// </summary>
    public interface IChangedVariablesViewListener
    {
        /// <summary>
        /// Determines the table model from a given comparison. As there can exist
        /// multiple models per signature, the one to be displayed is the first one
        /// containing entries.
        /// </summary>
        /// <param name="changedSignature">The signature pair (changed variables to be retrieved
        /// in the first place).</param>
        /// <exception cref="NoChangedSignatureException">thrown if changedSig argument
        /// isn't de-referensable</exception>
        void        DetermineTableModel             (ChangedSignature changedSignature);

        /// <summary>
        /// Passes the call on to the view's model to initiate a sort on the underlying model.
        /// </summary>
        /// <param name="whichTable">Column to sort in ascending/descending order.</param>
        void        Sort                            (int whichTable);

        /// <summary>
        /// Passes the call on to the model to initiate an export of the variable model.
        /// </summary>
        /// <param name="filePath">Path and filename of the output file.</param>
        void        Export                          (string filePath);
    }
}
