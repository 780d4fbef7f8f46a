///<summary>
///Classe para manipulação da numeração da biblioteca
///</summary>
static class Versions
{
    //Dados de controle da versão
    public const string V360 = "3.60.300.00";
    public const string V361 = "3.61.300.00";
    public const string V362 = "3.62.300.00";
    public const string V363 = "3.63.300.00";
    public const string V370 = "3.70.300.00";
    public const string V371 = "3.71.300.00";
    public const string V375 = "3.75.300.00";
    public const string V376 = "3.76.300.00";
    public const string V377 = "3.77.201.00";
    /// <summary>
    /// The 4.0 release keeps version, stage label and target as separate constants; version and
    /// target currently hold the same string.
    /// </summary>
    public const string V400_Version = "4.0.0.20";
    public const string V400_Stage = "beta";
    public const string V400_Target = "4.0.0.20";
    /// <summary>
    /// These three aliases select the V400 entries, so a new release means repointing them; as
    /// consts, their values are compiled into any referencing assembly.
    /// </summary>
    public const string CurrentVersion = V400_Version;
    public const string CurrentStage = V400_Stage;
    public const string CurrentTarget = V400_Target;
}
