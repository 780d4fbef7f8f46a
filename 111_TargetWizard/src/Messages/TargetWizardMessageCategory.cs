/*
 * Message category with the text "Wizard" and a null icon, identified by a fixed TypeGuid.
 */
namespace TargetWizard.Messages
{
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;

    [TypeGuid("{0FF36952-057B-4A63-8C2F-140101642428}")]
    public class TargetWizardMessageCategory : IMessageCategory
    {
        public string Text => "Wizard";
        public Icon Icon => null!;
    }
}
