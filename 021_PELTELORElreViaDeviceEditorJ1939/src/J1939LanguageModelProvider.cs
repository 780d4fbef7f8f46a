/*
 * Publishes collected J1939 errors to the language model manager as a generated program POU
 * carrying a force_precompile_checks attribute. UpdatePrecompileMessages stores the error list and
 * the primary project's context, withdraws any earlier model registered under a fixed GUID, and
 * registers this provider again when there are errors. GetLanguageModel then serialises the stored
 * errors into the XML the manager reads.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class J1939LanguageModelProvider : ILanguageModelProvider
    {
        #region Private members
        private int _iProjectHandle = -1;
        private System.Guid _applicationGuid;
        private LList<Errors.IJ1939Error> _lErrors;
        private readonly Guid _J1939ErrorGuid = new Guid("{384C2166-5581-4F30-92B7-BA128AC44E68}");
        #endregion Privates

        public void UpdatePrecompileMessages(LList<Errors.IJ1939Error> lErrors)
        {
            // Without a primary project the handle and application id keep their previous values;
            // the handle starts at -1.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                _iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                _applicationGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            }
            _lErrors = lErrors;

            // The old model is always removed first, so an empty error list clears earlier errors
            // without registering anything new.
            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_iProjectHandle, _J1939ErrorGuid);
            // Check for lower compiler versions.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
            {
                // Registration needs both a version reported as at least the one given here and a
                // non-empty error list.
                if (_lErrors.Count > 0)
                {
                    APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
                }
            }

        }

        #region ILanguageModelProvider implementation

        /// <summary>
        /// Returns XML of the form language-model (application-id) containing one pou (id, name)
        /// with interface and body elements; the interface is a fixed PROGRAM declaration named
        /// J1939_Errors and the body holds the errors' LanguageModel texts in list order.
        /// </summary>
        public string GetLanguageModel()
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xtw = new XmlTextWriter(sw);
            xtw.WriteStartElement("language-model");
            xtw.WriteAttributeString("application-id", XmlConvert.ToString(_applicationGuid));

            xtw.WriteStartElement("pou");
            // Guid has to be constant, otherwise ILanguageModelMgr.RemoveLanguageModelOfObject does not work
            xtw.WriteAttributeString("id", XmlConvert.ToString(_J1939ErrorGuid));
            string POUName = "J1939_Errors";
            xtw.WriteAttributeString("name", POUName);

            // Not including accessed variables as they are interpreted as errors by the pretty printer
            string prototype = @"
            {{attribute 'signature_flag' := '1073742080'}}
            {{attribute 'pou_flag' := '32'}}
            {{attribute 'force_precompile_checks'}}
            {{implicit}}
            PROGRAM {0}
            VAR
            END_VAR
            ";

            const string lineFormat = @"
{0}
";

            // Braces in the prototype are doubled because String.Format treats single braces as
            // placeholders; only {0} is replaced, by the POU name.
            string hardCodedInterface = String.Format(prototype, POUName);

            StringBuilder sb = new StringBuilder();
            foreach (Errors.IJ1939Error err in _lErrors)
            {
                sb.Append(err.LanguageModel);
            }

            // The error texts are joined with no separator and placed between a leading and a
            // trailing newline.
            string hardCodedLines = String.Format(lineFormat, sb);

            xtw.WriteElementString("interface", hardCodedInterface);
            xtw.WriteElementString("body", hardCodedLines);

            // Closes pou, then language-model; closing the writer flushes everything into the
            // StringWriter before its text is returned.
            xtw.WriteEndElement();
            xtw.WriteEndElement();
            xtw.Close();

            return sw.ToString();
        }

        #endregion
    }
    }
