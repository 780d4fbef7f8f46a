namespace Dnp3.Server.Bindings
{
    using CodeBaseUI.Grid;

    /// <summary>
    /// Data type for the event class.
    /// </summary>
    public enum Dnp3EventClass
    {
        /// <summary>
        /// Text for no class 0.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Dnp3EventClass_NoClass0))]
        NoClass0 = 8,

        /// <summary>
        /// Class 0 text display.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Dnp3EventClass_Class0))]
        Class0 = 0,

        /// <summary>
        /// Class 1 text display.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Dnp3EventClass_Class1))]
        Class1 = 1,

        /// <summary>
        /// Class 2 text display.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Dnp3EventClass_Class2))]
        Class2 = 2,

        /// <summary>
        /// Class 3 text display.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Dnp3EventClass_Class3))]
        Class3 = 4,
    }
}
