namespace DeviceBinding.Verifiers
{
    using System.Collections.Generic;
    using CdsObjectsHelper.Messages;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Runs every registered verifier over bindings and collects the messages.
    /// </summary>
    public interface IDeviceMasterVerifier
    {
        /// <summary>
        /// Builds the shared context once so that checks across devices see the same set of
        /// bindings.
        /// </summary>
        IDeviceVerifierMasterContext CreateMasterContext(IMetaObjectStub stub, IEnumerable<IDeviceBinding> deviceBindings);

        /// <summary>
        /// Executa a verificação de acordo com os métodos atributos
        /// </summary>
        /// <param name="masterContext"><see cref="IDeviceVerifierMasterContext"/> contexto da execução</param>
        /// <param name="messager">IMessager responsavel por armazenar as mensagens</param>
        bool Verify(IDeviceVerifierMasterContext masterContext, IMessager messager);

        /// <summary>
        /// Overloads differ only in the scope they build a context for.
        /// </summary>
        bool Verify(IEnumerable<IMetaObjectStub> stubs, IMessager messager);
        bool Verify(IMetaObjectStub stub, IMessager messager);
        bool Verify(IDeviceBinding deviceBinding, IMessager messager);
        /// <summary>
        /// Check of a single property that returns one message instead of writing to a messager.
        /// </summary>
        IDeviceMessage Verify(IDeviceBinding deviceBinding, string propertyName);
    }
}
