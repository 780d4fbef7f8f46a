/*
 * Declares the XmlSerializer object model of the OEM customization file, rooted at the
 * OEMCustomization element. It covers profiles with their tasks, the wizard's PLC category tree,
 * Profibus vendor ids, regex task constraints and a default task. Properties without XML
 * attributes map to child elements of the same name, so renaming such a property changes the file
 * layout the serializer expects.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemProfibus
    {
        public string NX5110VendorId { get; set; }

        public string NX5210VendorId { get; set; }

        public string NJ5110VendorId { get; set; }
    }

    [XmlType("PLCCategory")]
    public class OemWizardPLCCategory
    {
        private string _name;

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Read from a PLCSubCategories wrapper element holding PLCSubCategory children. An absent
        /// wrapper leaves the array null, which OemWizardHelper skips.
        /// </summary>
        [XmlArray("PLCSubCategories")]
        [XmlArrayItem("PLCSubCategory")]
        public OemWizardPLCSubCategory[] PLCSubCategories { get; set; }

        /// <summary>
        /// Display text is the localized string for the name, or null when the name is empty.
        /// </summary>
        public override string ToString()
        {
            return Oem.GetString(_name);
        }
    }

    public class OemWizardPLCCategoryData
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    [XmlType("PLC")]
    public class OemWizardPLC
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string ShortName { get; set; }

        [XmlAttribute]
        public string DetailedName { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        // Nota: Serializa RuntimeSystems e não RuntimeSystem por que [XmlArrayItem("RTS")] aplica-se ao array RuntimeSystems
        [XmlArray("RuntimeSystems")]
        [XmlArrayItem("RTS")]
        public RTS[] RuntimeSystems { get; set; }
    }

    public class RTS
    {
        /// <summary>
        /// The element text becomes Value, while Id and Version come from attributes.
        /// </summary>
        [XmlText]
        public string Value { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Version { get; set; }
    }

    [XmlType("PLCsubCategory")]
    public class OemWizardPLCSubCategory
    {
        private string _name;

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// PLC entries sit inside a PLCs wrapper element and are flattened by
        /// OemWizardHelper.GetWizardPlcs.
        /// </summary>
        [XmlArray("PLCs")]
        [XmlArrayItem("PLC")]
        public OemWizardPLC[] PLCs { get; set; }

        public override string ToString()
        {
            return Oem.GetString(_name);
        }
    }

    [XmlType("Profile")]
    public class OemProfile
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Oem.GetTask and Oem.GetTaskToProgram search this array by TaskName or ProgramName,
        /// taking the first match.
        /// </summary>
        public OemTask[] Tasks { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class OemValue
    {
        /// <summary>
        /// Default is an attribute and the accepted-values text is the element content, which
        /// NumericTaskValue and TaskType split into values and ranges.
        /// </summary>
        [XmlAttribute]
        public string Default { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    public class OemWizard
    {
        [XmlArray("PLCCategories")]
        [XmlArrayItem("PLCCategory")]
        public OemWizardPLCCategory[] PLCCategories { get; set; }
    }

    public class OemBaseTask
    {
        [XmlAttribute]
        public string TaskName { get; set; }

        [XmlAttribute]
        public string ProgramName { get; set; }

        /// <summary>
        /// Each setting is optional. A missing element leaves the property null, which
        /// NumericTaskValue and TaskType treat as having no value.
        /// </summary>
        public OemValue Priority { get; set; }

        public OemValue KindOfTask { get; set; }

        public OemValue Interval { get; set; }

        public OemValue WatchdogEnable { get; set; }

        public OemValue WatchdogTime { get; set; }

        public OemValue WatchdogSensitivity { get; set; }
    }

    [XmlType("Profiles")]
    public class OemProfiles
    {
        /// <summary>
        /// Having no wrapper element means Profile elements repeat directly inside the Profiles
        /// element.
        /// </summary>
        [XmlElement("Profile")]
        public OemProfile[] Profiles { get; set; }

        [XmlAttribute]
        public string HalfClusterRedundancyProfile { get; set; }
    }

    public class OemRegularExpression : OemBaseTask
    {
        /// <summary>
        /// This pattern is matched against task names by Oem.GetTaskConstraint.
        /// </summary>
        public string Expression { get; set; }
    }

    /// <summary>
    /// Adds no members to OemBaseTask, but gives profile tasks and the default task their own XML
    /// type name, Task.
    /// </summary>
    [XmlType("Task")]
    public class OemTask : OemBaseTask
    {
    }

    [XmlRoot("OEMCustomization")]
    public class OemSerializable
    {
        public OemProfiles Profiles { get; set; }

        public OemWizard Wizard { get; set; }

        public OemProfibus Profibus { get; set; }

        [XmlArray("TasksConstraints")]
        [XmlArrayItem("Regex")]
        public OemRegularExpression[] TasksConstraints { get; set; }

        public OemTask DefaultTask { get; set; }
    }
}
