namespace Evsatro.Devices.Verification
{
    using Evsatro.DiagramEditor.Verifications;

    /// <summary>
    /// Device data verified when the editor switches its view.
    /// </summary>
    public interface IVerifiableOnLayoutSwitch
    {
        void Verify(IVerifier verifier, PELTELOR.ElreVia.Core.Views.IEditorView visibleEditorView);
    }
}
