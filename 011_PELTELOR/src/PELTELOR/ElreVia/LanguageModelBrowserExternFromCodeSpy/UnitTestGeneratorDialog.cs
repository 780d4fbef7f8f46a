/*
 * Shows a dialog that collects the settings for generating a unit test and hands them back through
 * genSettings. On construction it restores an autocomplete history for each of the four text
 * fields from option storage, then fills the library list and the signature list from the language
 * model manager. Clicking Go appends each field's current text to that field's history, writes the
 * histories back as XML under the same keys, and closes the dialog. Switching between Compile and
 * Precompile rebuilds the signature list from the matching context. Two small private wrapper
 * classes let the combo boxes show readable text while still holding the underlying objects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.CodeSpy;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Options;
using System.IO;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{

    public partial class UnitTestGeneratorDialog : Form
    {
        /// <summary>
        /// Each read builds a new settings object from the current control values, so later edits
        /// never change an object already returned.
        /// </summary>
        public UnitTestGeneratorSettings genSettings
        {
            get
            {
                UnitTestGeneratorSettings settings = new UnitTestGeneratorSettings();
                settings.outputPath = textBoxOutPath.Text;
                settings.testName = textBoxTestName.Text;
                settings.testCategories = textBoxTestCategories.Text;
                settings.summaryText = textBoxTestDescription.Text;
                settings.jiraPoint = textBoxJiraPunkt.Text;
                // The cast to int drops any fraction. Both spinners have a minimum of -1, which
                // the labels define as "any", so Value -1 gives nOfWarn = -1.
                settings.nOfWarn = (int) numericUpDownWarnings.Value;
                settings.nOfErr = (int) numericUpDownErrors.Value;
                // With nothing selected, SelectedItem is null and the ?. makes libContext null
                // instead of throwing.
                settings.libContext = ((libPreCompCtxtWrapper)comboBoxLibrary.SelectedItem)?.context;
                // A signature counts as chosen whenever a signature entry is selected, so freezing is
                // switched on by the selection alone, with no separate checkbox.
                settings.freezeParseTree = comboBoxFreezeSignature.SelectedItem is signatureWrapper;
                // The signature list is rebuilt whenever this choice changes, so the flag always
                // matches the context the chosen signature came from.
                settings.usePrecompilNotCompileForFreeze = radioButtonPrecompile.Checked;
                // The placeholder string is not a signatureWrapper, so as yields null.
                // signatureToFreeze is therefore null exactly when freezeParseTree is false.
                settings.signatureToFreeze = (comboBoxFreezeSignature.SelectedItem as signatureWrapper)?.signature;
                
                return settings;
            }
        }

        public UnitTestGeneratorDialog()
        {
            InitializeComponent();
            // Reads the same root key that goButton_Click writes. Each of the four keys holds one
            // XML-serialized AutoCompleteStringCollection.
            IOptionKey rootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentStorage);
            // One serializer handles all four keys because every stored value has the same type.
            XmlSerializer dropDownSerializer = new XmlSerializer(typeof(AutoCompleteStringCollection));
            // Only the categories field falls back to a built-in list when nothing is stored. The
            // other three fields keep their empty custom source until a first Go click saves a
            // history.
            if (rootKey.HasValue("lmmBrowserUnitTestGeneratorCategoriesAutoComplete", typeof(string)))
            {
                StringReader reader
                    = new StringReader((string) rootKey["lmmBrowserUnitTestGeneratorCategoriesAutoComplete"]);
                textBoxTestCategories.AutoCompleteCustomSource =
                    (AutoCompleteStringCollection) dropDownSerializer.Deserialize(reader);
            }
            else
            {
                textBoxTestCategories.AutoCompleteCustomSource = getDefaultCategoriesAutoComplete();
            }
            
            if (rootKey.HasValue("lmmBrowserUnitTestGeneratorNameAutoComplete", typeof(string)))
            {
                StringReader reader
                    = new StringReader((string) rootKey["lmmBrowserUnitTestGeneratorNameAutoComplete"]);
                textBoxTestName.AutoCompleteCustomSource =
                    (AutoCompleteStringCollection) dropDownSerializer.Deserialize(reader);
            }
            if (rootKey.HasValue("lmmBrowserUnitTestGeneratorDescriptionAutoComplete", typeof(string)))
            {
                StringReader reader
                    = new StringReader((string) rootKey["lmmBrowserUnitTestGeneratorDescriptionAutoComplete"]);
                textBoxTestDescription.AutoCompleteCustomSource =
                    (AutoCompleteStringCollection) dropDownSerializer.Deserialize(reader);
            }
            if (rootKey.HasValue("lmmBrowserUnitTestGeneratorJiraAutoComplete", typeof(string)))
            {
                StringReader reader
                    = new StringReader((string) rootKey["lmmBrowserUnitTestGeneratorJiraAutoComplete"]);
                textBoxJiraPunkt.AutoCompleteCustomSource =
                    (AutoCompleteStringCollection) dropDownSerializer.Deserialize(reader);
            }

            // Runs after InitializeComponent, because the signature query reads the radio buttons,
            // and Compile starts checked.
            fillComboBoxLibrary();
            fillComboBoxSignatures();
        }

        /// <summary>
        /// Builds a fresh collection on every call, so changes made in the dialog never alter the
        /// defaults. It is used only when no stored categories exist.
        /// </summary>
        AutoCompleteStringCollection getDefaultCategoriesAutoComplete()
        {
            AutoCompleteStringCollection autoCompleteStringCollection = new AutoCompleteStringCollection();
            autoCompleteStringCollection.AddRange(new string[]
            {
                "64 bit",
                "Array Tests",
                "Breakpoint Tests",
                "CheckFunction Tests",
                "Codegeneratortests",
                "Crossref",
                "DependencySorter Tests",
                "Enumerations",
                "Error Tests",
                "Expression Duplication",
                "Fast Online Change",
                "Implicit conversion",
                "Implicit Reference Type",
                "Initial Values",
                "Initialization code",
                "Interface Relink Tests",
                "Interface Tests",
                "LateLanguageModel",
                "Lazy Types",
                "Library Tests",
                "Literal Folding",
                "LMUtils",
                "Locator Local Offset",
                "Memory Allocator Tests",
                "Online Change Tests",
                "Online Change: Add Function",
                "Online Change: severe changes",
                "Optimizer",
                "Parse Tree Tests",
                "PersistentVars",
                "Pragma Tests",
                "Precompile Check",
                "Precompile Tests",
                "Property Tests",
                "ReferenceAssignment",
                "Setup Testing",
                "Signature Tests",
                "Stack Size Checks",
                "TestToDimensionIndexes Tests",
                "Typifier Tests: Assignment of variables",
                "Typifier Tests: Assignment of variables - Alias",
                "Typifier Tests: Assignment of variables - Safety Types",
                "Typifier Tests: Assignment with decrement by literal",
                "Typifier Tests: Assignment with increment by literal",
                "Typifier Tests: Assignment with increment by literal (overflow)",
                "Typifier Tests:Commutative Operators",
                "Typifier Tests: Comparisons",
                "Typifier Tests: Comparisons",
                "Typifier Tests: Non-Commutative Operators",
                "Typifier Tests: Pointer",
                "Typifier Tests: References",
                "VAR_INST",
                "Variable Length Array Tests",
            });
            return autoCompleteStringCollection;
        }

        /// <summary>
        /// With no library contexts the list stays empty, and genSettings then reports a null
        /// libContext.
        /// </summary>
        void fillComboBoxLibrary()
        {
            IPreCompileContext[] preCompCons = APEnvironment.LanguageModelMgr.LibraryContexts;
            if (preCompCons == null || preCompCons.Length == 0)
                return;
            foreach (IPreCompileContext pc in preCompCons)
            {
                comboBoxLibrary.Items.Add(new libPreCompCtxtWrapper(pc));
            }
        }

        /// <summary>
        /// Clears the items first so repeated refills from the radio buttons do not pile up.
        /// </summary>
        void fillComboBoxSignatures()
        {
            comboBoxFreezeSignature.Items.Clear();
            // Uses the first object named "Application" in the primary project as the source of
            // signatures.
            Guid appGuid = APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle,
                "Application")[0];
            ICompileContextCommon compCon = null;
            if (radioButtonPrecompile.Checked)
            {
                compCon = APEnvironment.LanguageModelMgr.GetPrecompileContext(appGuid);
            }
            else
            {
                // Code is generated before the compile context is fetched, so the context holds
                // current signatures. The precompile branch reads its context without generating
                // anything.
                APEnvironment.LanguageModelMgr.GenerateCode(appGuid, false, true);
                compCon = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid);
            }

            // A null context and a null signature list both end up in the placeholder branch.
            if (compCon?.AllSignatures != null)
            {
                foreach (ISignature sig in compCon.AllSignatures)
                {
                    comboBoxFreezeSignature.Items.Add(new signatureWrapper(sig));
                }
            }
            else
            {
                // A plain string rather than a wrapper, so selecting it does not turn on
                // parse-tree freezing.
                comboBoxFreezeSignature.Items.Add("No signatures in current context.");
            }
            
        }
        
        /// <summary>
        /// Runs before the dialog closes with its OK result. For each field the current text is
        /// added to the history first and then serialized, so the entry just typed is offered next
        /// time. Empty text is added as well.
        /// </summary>
        void goButton_Click(object sender, EventArgs e)
        {
            XmlSerializer dropDownSerializer = new XmlSerializer(typeof(AutoCompleteStringCollection));
            IOptionKey rootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentStorage);
            StringWriter writer = new StringWriter();
            textBoxTestCategories.AutoCompleteCustomSource.Add(textBoxTestCategories.Text);
            dropDownSerializer.Serialize(writer, textBoxTestCategories.AutoCompleteCustomSource);
            rootKey["lmmBrowserUnitTestGeneratorCategoriesAutoComplete"] = writer.ToString();
            // A new writer for each field keeps each key to exactly one collection; reusing the
            // old writer would append the XML of later fields to earlier ones.
            writer = new StringWriter();
            textBoxTestName.AutoCompleteCustomSource.Add(textBoxTestName.Text);
            dropDownSerializer.Serialize(writer, textBoxTestName.AutoCompleteCustomSource);
            rootKey["lmmBrowserUnitTestGeneratorNameAutoComplete"] = writer.ToString();
            writer = new StringWriter();
            textBoxTestDescription.AutoCompleteCustomSource.Add(textBoxTestDescription.Text);
            dropDownSerializer.Serialize(writer, textBoxTestDescription.AutoCompleteCustomSource);
            rootKey["lmmBrowserUnitTestGeneratorDescriptionAutoComplete"] = writer.ToString();
            writer = new StringWriter();
            textBoxJiraPunkt.AutoCompleteCustomSource.Add(textBoxJiraPunkt.Text);
            dropDownSerializer.Serialize(writer, textBoxJiraPunkt.AutoCompleteCustomSource);
            rootKey["lmmBrowserUnitTestGeneratorJiraAutoComplete"] = writer.ToString();
            Close();
            
        }

        /// <summary>
        /// This event fires when Compile becomes checked and when it becomes unchecked, so both
        /// directions of the toggle refresh the list.
        /// </summary>
        void radioButtonCompile_CheckedChanged(object sender, EventArgs e)
        {
            // Clears the selection before the refill so no signature from the previous context
            // stays selected.
            comboBoxFreezeSignature.SelectedIndex = -1;
            fillComboBoxSignatures();
        }


        /// <summary>
        /// Wraps a library context so the combo box shows its LibraryPath while genSettings can
        /// still reach the context object.
        /// </summary>
        private class libPreCompCtxtWrapper
        {
            public IPreCompileContext context;

            public libPreCompCtxtWrapper(IPreCompileContext p)
            {
                context = p;
            }

            public override string ToString()
            {
                return context.LibraryPath;
            }
        }

        /// <summary>
        /// Wraps a signature so the combo box shows its OrgName, and lets genSettings tell real
        /// signatures apart from the placeholder string.
        /// </summary>
        private class signatureWrapper
        {
            public ISignature signature;
            public signatureWrapper(ISignature sig)
            {
                signature = sig;
            }
            public override string ToString()
            {
                return signature.OrgName;
            }
        }

    }

    /// <summary>
    /// Plain data carrier filled by genSettings. A count of -1 means any number of warnings or
    /// errors is accepted, and signatureToFreeze is meaningful only when freezeParseTree is true.
    /// </summary>
    public class UnitTestGeneratorSettings
    {
        public UnitTestGeneratorSettings()
        {
        }

        public string outputPath;
        public string testName;
        public string testCategories;
        public string summaryText;
        public string jiraPoint;
        public int nOfWarn;
        public int nOfErr;
        public IPreCompileContext libContext;
        public bool freezeParseTree;
        public bool usePrecompilNotCompileForFreeze;
        public ISignature signatureToFreeze;
    }
}
