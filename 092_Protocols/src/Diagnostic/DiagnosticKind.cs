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
        None,
        // 027 (the DNP3 client) names its client form so.
        VariableForm5 = Client,
        // 061 (the IEC 104 client) names its client form so.
        ControlledStation = Client,
        // 029 (the DNP3 server) names its server form so.
        DnpServer = Server,
        // 079 (the MMS client) names its client form so.
        PlcShell = Client,
        // 064 (the HX CPU) names its per-device (module) form so.
        ByDevice = Module
    }
}
