namespace DeviceBinding.Verifiers
{
    using System;

    /// <summary>
    /// Registra os verificadores
    /// </summary>
    public interface IVerifyBuilder
    {
        /// <summary>
        /// Adiciona o verificar do tipo <see cref="ILegacyDeviceVerifier"/> para verificar usando o atributo
        /// </summary>
        /// <typeparam name="TVerifier">O tipo do verificador</typeparam>
        /// <typeparam name="TAttribute">O tipo do Atributo</typeparam>
        void RegisterLegacyVerifierToAttribute<TVerifier, TAttribute>() where TVerifier : ILegacyDeviceVerifier, new() where TAttribute : Attribute;

        /// <summary>
        /// Adiciona o verificar do tipo <see cref="ILegacyDeviceVerifier"/> para verificar usando o atributo
        /// </summary>
        /// <typeparam name="TVerifier">O tipo do verificador</typeparam>
        /// <typeparam name="TAttribute">O tipo do Atributo</typeparam>
        void RegisterLegacyVerifierFromAttribute<TVerifier, TAttribute>() where TVerifier : ILegacyDeviceVerifier where TAttribute : Attribute;

        /// <summary>
        ///  Adiciona o verificar do tipo <see cref="ILegacyDeviceVerifier"/> para verificar usando o atributo
        /// </summary>
        /// <typeparam name="TVerifier">O tipo do verificador</typeparam>
        /// <typeparam name="TAttribute">O tipo do Atributo</typeparam>
        /// <param name="create">Função que recebe o atributo e cria o verificador</param>
        void RegisterLegacyVerifierCreator<TVerifier, TAttribute>(Func<TAttribute, TVerifier> create) where TVerifier : ILegacyDeviceVerifier where TAttribute : Attribute;

        /// <summary>
        /// Adds an IDeviceVerifier for properties carrying TAttribute; with no creator given,
        /// building it from the attribute is left to the builder.
        /// </summary>
        void RegisterVerifierFromAttribute<TVerifier, TAttribute>() where TVerifier : IDeviceVerifier where TAttribute : Attribute;

        /// <summary>
        /// Adiciona o verificar do tipo <see cref="IDeviceVerifier"/> para verificar usando o atributo
        /// </summary>
        /// <typeparam name="TVerifier">O tipo do verificador</typeparam>
        /// <typeparam name="TAttribute">O tipo do Atributo</typeparam>
        /// <param name="create">Função que recebe o atributo e cria o verificador</param>
        void RegisterVerifierCreator<TVerifier, TAttribute>(Func<TAttribute, TVerifier> create) where TVerifier : IDeviceVerifier where TAttribute : Attribute;
    }

    /// <summary>
    /// Gets the builder and registers verifiers with it.
    /// </summary>
    public interface IVerifyInitializer
    {
        void Initialize(IVerifyBuilder builder);
    }
}
