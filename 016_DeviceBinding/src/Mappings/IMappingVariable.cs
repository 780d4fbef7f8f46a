namespace DeviceBinding.Mappings {
    using System.Collections.ObjectModel;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Variable name given for a device mapping, resolved against the project object it belongs to.
    /// </summary>
    public interface IMappingVariable
    {
        IMetaObject MetaObject { get; }

        /// <summary>
        /// Nome da variável.
        /// </summary>
        string VariableName { get; set; }

        /// <summary>
        /// Variável com prefixo do objeto aplicativo. Para variáveis globais verifica a necessidade das aspas (ex: '\"Application\".VarObjName").
        /// </summary>
        string AccessName { get; set; }

        /// <summary>
        /// Tamanho da variável para os tipos Literal, VarConstant ou Variable. Caso contrario -1.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Number of array dimensions; compare with ArrayDimensions.
        /// </summary>
        int Dimension { get; set; }

        ReadOnlyCollection<IArrayDimension> ArrayDimensions { get; }

        /// <summary>
        /// Mensagem de erro caso a variável informada seja inválida.
        /// </summary>
        string ErrorText { get; }

        /// <summary>
        /// Descrição das variáveis criadas para mapeamentos nos dispositivos.
        /// </summary>
        string VariableType { get; }

        string IecDataType { get; }

        /// <summary>
        /// Index do bit trocado na variável de mapeamento. Caso a variável não possui bit retorna <c>null</c>
        /// </summary>
        int? BitIndex { get; }

        /// <summary>
        /// VarConstant flags that describe the resolved variable.
        /// </summary>
        VarConstant Constant { get; }

        IVariable Variable { get; }

        IDirectVariable DirectVariable { get; }

        /// <summary>
        /// Needed before names can be resolved; a different object may resolve the same name
        /// differently.
        /// </summary>
        void SetMetaObject(IMetaObject metaObject);

        /// <summary>
        /// Bit test against the mask; the default Constant (6) matches both replaced (4) and
        /// non-replaced (2) constants.
        /// </summary>
        bool IsConstant(VarConstant constant = VarConstant.Constant);

        /// <summary>
        /// Pair each Suspend with ResumePropertyReload so that reloads start again.
        /// </summary>
        void SuspendPropertyReload();
        
        void ResumePropertyReload();
    }

    /// <summary>
    /// Flag values; Constant = NonReplacedConstant | ReplacedConstant (2 | 4 = 6).
    /// </summary>
    public enum VarConstant
    {
        NoConstant = 1,
        NonReplacedConstant = 2,
        ReplacedConstant = 4,
        Constant = 6,

        /// <summary>
        /// The names that 017 and the verifiers use for the same flags: None matches no constant,
        /// Instance is a constant kept per instance (non-replaced), AllInstances one shared by all
        /// instances (replaced), and Any, Address and Value match both kinds.
        /// </summary>
        None = 0,
        OnlyNonReplaced = NonReplacedConstant,
        OnlyReplaced = ReplacedConstant,
        Instance = NonReplacedConstant,
        AllInstances = ReplacedConstant,
        Any = Constant,
        Address = Constant,
        Value = Constant,
    }
}
