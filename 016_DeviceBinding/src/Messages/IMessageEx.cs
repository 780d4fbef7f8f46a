namespace DeviceBinding.Messages
{
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Extendido interface <see cref="IMessage"/> e acrescenta <see cref="IsDeniedSave"/>
    /// </summary>
    public interface IMessageEx : IMessage
    {
        /// <summary>
        /// Uma mensage que é lançada se a essa condição for verdadeira, impossibilitando a gravação do projeto até que a mesma seja resolvida.
        /// </summary>
        bool IsDeniedSave { get; }
    }
}
