namespace Protocols.Diagnostic
{
    /// <summary>
    /// The explicit 0 on System fixes the numbering, so Module, Client and Server are 1, 2 and 3.
    /// </summary>
    public enum DiagnosticKind
    {
        System = 0, 
        Module, 
        Client, 
        Server,
        None
    }
}
