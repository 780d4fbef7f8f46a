namespace DeviceBinding.Verifiers
{
    using System.Reflection;

    /// <summary>
    /// The verifier is also its own message, so one instance holds a single result at a time.
    /// </summary>
    public interface ILegacyDeviceVerifier : IDeviceMessage
    {
        /// <summary>
        /// Executa a verificação no <see cref="IDeviceBinding"/>, caso retorne <Code>True</Code> é um problema
        /// </summary>
        /// <param name="deviceBinding"><see cref="IDeviceBinding"/> alvo da verificação</param>
        /// <returns> bool This method returns true when the message criteria is true (indicating something went wrong)</returns>
        bool Verifier(IDeviceBinding deviceBinding);
    }

    /// <summary>
    /// Call MoveNext to get each further message; a false return means there are no more.
    /// </summary>
    public interface ILegacyMultipleMessagesVerifier : ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Avança para a próxima mensagem
        /// </summary>
        /// <returns>Indica se foi possível avançar para proxima mensagem</returns>
        bool MoveNext();
    }

    /// <summary>
    /// Interface que indica que o Message Check possui informação de posição (Usado em DeviceBinding de Fieldbus)
    /// </summary>
    public interface ILegacyPositionable
    {
        /// <summary>
        /// Position of the faulty item within the fieldbus data.
        /// </summary>
        long Position { get; }
        short PositionOffset { get; }
    }

    /// <summary>
    /// Interface geral p/ verificação de device binding que armazena informações do propertyInfo para validação
    /// </summary>
    public interface ILegacyPropertyVerifiable : ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Must be called before Verifier so that the check knows which property it targets.
        /// </summary>
        void SetPropertyVerifierInfo(ILegacyPropertyVerifiableInfo info);
    }

    /// <summary>
    /// Names the property under check and describes it.
    /// </summary>
    public interface ILegacyPropertyVerifiableInfo
    {
        string PropertyName { get; }
        IPropertyDescription PropertyDescription { get; }
    }

    /// <summary>
    /// Interface geral para armazenar a m_PropertyInfo, para evitar a duplicação
    /// </summary>
    /// <remarks>
    /// Deve extender IPropertyVerifier
    /// </remarks>
    public interface ILegacyPropertyVerifier : ILegacyDeviceVerifier, IDeviceMessage
    {
        /// <summary>
        /// Sets the property that Verifier will read.
        /// </summary>
        void SetPropertyInfo(PropertyInfo propertyInfo);
    }
}
