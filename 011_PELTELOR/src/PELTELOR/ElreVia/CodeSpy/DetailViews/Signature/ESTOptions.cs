namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
    /// <summary>
    /// Enumeration of the syntax highlighting option, which are defined in the control service (OptionStorage)
    /// and which where introduced by the interim verion 3.1.1.4 which provides plenty more precise syntax highlighting
    /// for XST.
    /// </summary>
    public enum ESTOptions
    {
        /// <summary>
        /// Default value, meaning no syntax highlighting option applies. The other values are
        /// option ids and are not flags, so they must not be combined with a bitwise OR. Their
        /// numbers are fixed, because they are looked up in the option storage of the control
        /// service.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Syntax highlighting for boolean literals.
        /// </summary>
        Boolean_Literal = 1,

        /// <summary>
        /// Syntax highlighting for date literals.
        /// </summary>
        DATE_Literal = 2,

        /// <summary>
        /// Syntax highlighting for date and time literals.
        /// </summary>
        DATE_AND_TIME_Literal = 3,

        /// <summary>
        /// Syntax highlighting for time literals.
        /// </summary>
        TIME_Literal = 4,

        /// <summary>
        /// Syntax highlighting for time_of_day literals.
        /// </summary>
        TIME_OF_DAY_Literal = 5,

        /// <summary>
        /// Syntax highlighting for double byte strings.
        /// </summary>
        DoubleByte_String_Literal = 6,

        /// <summary>
        /// Syntax highlighting for single byte strings.
        /// </summary>
        SingleByte_String_Literal = 7,

        /// <summary>
        /// Syntax highlighting for integer literals.
        /// </summary>
        Integer_Literal = 8,

        /// <summary>
        /// Syntax highlighting for real literals.
        /// </summary>
        Real_Literal = 9,

        /// <summary>
        /// Syntax highlighting for normal comments, not to be displayed in the declaration area.
        /// </summary>
        Comment_Normal = 10,

        /// <summary>
        /// Syntax highlighting for comments documenting library or application.
        /// </summary>
        Comment_Docu = 11,

        /// <summary>
        /// Syntax highlighting for 'pragma' preprocessor commands, such as conditional compiling.
        /// </summary>
        Pragma = 12,

        /// <summary>
        /// Syntax highlighting for a direct variable.
        /// </summary>
        Direct_Variable=13,

        /// <summary>
        /// Syntax highlighting for an identifier.
        /// </summary>
        Identifier  =14,

        /// <summary>
        /// Syntax highlighting for an operator.
        /// </summary>
        Operator    =15,

        /// <summary>
        /// Syntax highlighting for a keyword.
        /// </summary>
        Keyword     =16,

        /// <summary>
        /// Syntax highlighting of erroneous characters.
        /// </summary>
        Error       =17,

        /// <summary>
        /// Syntax highlighting for "Region" areas in ST.
        /// </summary>
        Region      =18,

        /// <summary>
        /// Syntax highlighting of implicit code.
        /// </summary>
        Implicit    =19,

        /// <summary>
        /// Syntax hightlighting for a disassembler command.
        /// </summary>
        Disassembly =20

    }
}
