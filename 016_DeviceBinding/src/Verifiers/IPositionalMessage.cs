namespace DeviceBinding.Verifiers
{
    /// <summary>
    /// Interface que indica que o Message Check possui informação de posição (Usado em DeviceBinding de Fieldbus)
    /// </summary>
    public interface IPositionalMessage : IDeviceMessage
    {
        /// <summary>
        /// Position and offset where the faulty item sits; together they match the combinedPosition
        /// form.
        /// </summary>
        long Position { get; }
        short PositionOffset { get; }
    }
}
