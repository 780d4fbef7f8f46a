/*
 * Four visitors walk an SFC element tree, each recursing on its own: segments visit their elements
 * in order, branches visit each of their segments, and macros visit their inner segment. Two of
 * them build Structured Text surrogate source, one collecting a VAR block of step variables and
 * one collecting assignment lines that tie steps, actions and transitions to a shared BOOL
 * variable named by DUMMY_VAR. The other two gather attribute text, either as searchable blocks
 * carrying position ids or as translation strings filtered by LocalizationContent flags. Each
 * collector only appends to its buffer, so results are read from its property after Accept has run
 * over the tree, and one instance serves one walk.
 */
namespace PELTELOR.ElreVia.SFCObject
{
    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.ProjectLocalization;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Declares one variable per step that has both a variable name and a type. Action
    /// associations, jumps and transitions add nothing.
    /// </summary>
    internal class SFCSurrogateDeclarationsCollector : ISFCElementVisitor
    {
        /// <summary>
        /// The one BOOL variable that every line from SFCSurrogateImplementationsCollector either
        /// reads or assigns, so both collectors must use this same name.
        /// </summary>
        public static readonly String DUMMY_VAR = "__srg";

        /// <summary>
        /// The namespace is passed unchanged to ISFCStep.GetVariableType for each visited step.
        /// </summary>
        public SFCSurrogateDeclarationsCollector(String stNamespace)
        {
            _stNamespace = stNamespace;
            _sbStepVariableDeclaration = new LStringBuilder();
        }

        /// <summary>
        /// Rebuilt on every read from the step declarations collected so far. The result is
        /// "{implicit on}", VAR, a hidden "__srg: BOOL;", each step declaration, END_VAR and
        /// "{implicit off}". If no step qualified, the block holds only the dummy variable.
        /// </summary>
        public String SurrogateDeclaration
        {
            get
            {
                LStringBuilder sb = new LStringBuilder();
                sb.Append("{implicit on}\r\nVAR\r\n");
                sb.Append("{attribute 'hide'}\r\n");
                sb.AppendFormat("{0}: BOOL;\r\n", DUMMY_VAR);
                sb.Append(_sbStepVariableDeclaration.ToString());
                sb.Append("END_VAR\r\n{implicit off}\r\n");
                return sb.ToString();
            }
        }

        public void VisitActionAssociation(ISFCActionAssociation sfcaa) { }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            for (int i = 0; i < sfcbranch.SegmentCount; ++i)
                sfcbranch.GetSegment(i).Accept(this);
        }

        public void VisitJump(ISFCJump sfcjump)
        {
        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            sfcmacro.GetSegment().Accept(this);
        }

        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int i = 0; i < sfcsegment.ElementCount; ++i)
                sfcsegment.GetElement(i).Accept(this);
        }

        public void VisitStep(ISFCStep sfcstep)
        {
            string stVarType = sfcstep.GetVariableType(_stNamespace);
            if (sfcstep.VariableName != null && stVarType != null)
            {
                string stVarName = sfcstep.VariableName;
                if (stVarName != null)
                {
                    _sbStepVariableDeclaration.AppendLine("{attribute 'hide'}");
                    _sbStepVariableDeclaration.AppendLine("{attribute 'ignore-duplicate'}");
                    // Doubled braces in the format escape to literal braces, so for a variable
                    // named Init this writes {attribute 'Name' := 'Init'}.
                    _sbStepVariableDeclaration.AppendFormat("{{attribute 'Name' := '{0}'}}\r\n", stVarName);
                    // Tab-indented declaration. With name Init and type T this writes "\tInit :
                    // T;" followed by CRLF.
                    _sbStepVariableDeclaration.AppendFormat("\t{0} : {1};\r\n", stVarName, stVarType);
                }
            }
        }

        public void VisitTransition(ISFCTransition sfctrans)
        {
        }

        private String _stNamespace;
        private LStringBuilder _sbStepVariableDeclaration;
    }

    internal class SFCSurrogateImplementationsCollector : ISFCElementVisitor
    {
        public SFCSurrogateImplementationsCollector()
        {
        }

        /// <summary>
        /// The lines accumulated in visiting order. Reading the property does not reset the buffer.
        /// </summary>
        public String SurrogateImplementation
        {
            get
            {
                return _sbImpl.ToString();
            }
        }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            for (int i = 0; i < sfcbranch.SegmentCount; ++i)
                sfcbranch.GetSegment(i).Accept(this);
        }

        public void VisitTransition(ISFCTransition sfctrans)
        {
            _sbImpl.AppendFormat("{0} := {1}{2};\r\n", SFCSurrogateDeclarationsCollector.DUMMY_VAR, Common.GetPositionPragma(sfctrans.Name.Id), sfctrans.Name.Value.Value);
        }

        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int i = 0; i < sfcsegment.ElementCount; ++i)
                sfcsegment.GetElement(i).Accept(this);
        }

        /// <summary>
        /// Output order per step is fixed: first the step variable's _x from the dummy, then main,
        /// entry and exit actions, then each action association.
        /// </summary>
        public void VisitStep(ISFCStep sfcstep)
        {
            if (sfcstep.VariableName != null)
            {
                _sbImpl.AppendFormat("{0}{1}._x := {2};\r\n", Common.GetPositionPragma(sfcstep.Id), sfcstep.VariableName, SFCSurrogateDeclarationsCollector.DUMMY_VAR);
            }
            // The test calls GetIdentifier on the attribute, while the emitted name comes from
            // GetIdentifier on the attribute's Value.Value. An action slot whose identifier is
            // empty produces no line.
            if (Common.GetIdentifier(sfcstep.MainAction).Length > 0)
            {
                string actionName = Common.GetIdentifier(sfcstep.MainAction.Value.Value);
                _sbImpl.AppendFormat("\t{0}{1} := {2};\r\n", Common.GetPositionPragma(sfcstep.MainAction.Id), actionName, SFCSurrogateDeclarationsCollector.DUMMY_VAR);
            }
            if (Common.GetIdentifier(sfcstep.EntryAction).Length > 0)
            {
                string entryActionName = Common.GetIdentifier(sfcstep.EntryAction.Value.Value);
                _sbImpl.AppendFormat("\t{0}{1} := {2};\r\n", Common.GetPositionPragma(sfcstep.EntryAction.Id), entryActionName, SFCSurrogateDeclarationsCollector.DUMMY_VAR);
            }
            if (Common.GetIdentifier(sfcstep.ExitAction).Length > 0)
            {
                string exitActionName = Common.GetIdentifier(sfcstep.ExitAction.Value.Value);
                _sbImpl.AppendFormat("\t{0}{1} := {2};\r\n", Common.GetPositionPragma(sfcstep.ExitAction.Id), exitActionName, SFCSurrogateDeclarationsCollector.DUMMY_VAR);
            }
            // Action associations are visited after the step's own actions, so their lines follow
            // the exit action line.
            for (int i = 0; i < sfcstep.ActionCount; ++i)
                sfcstep.GetActionAssociation(i).Accept(this);
        }

        /// <summary>
        /// Only the association's Name is emitted. Its qualifier is not written.
        /// </summary>
        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {
            string actionName = Common.GetIdentifier(sfcaa.Name);
            _sbImpl.AppendFormat("\t{0}{1} := {2};\r\n", Common.GetPositionPragma(sfcaa.Name.Id), actionName, SFCSurrogateDeclarationsCollector.DUMMY_VAR);
        }

        public void VisitJump(ISFCJump sfcjump)
        {
        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            sfcmacro.GetSegment().Accept(this);
        }

        private LStringBuilder _sbImpl = new LStringBuilder();
    }

    /// <summary>
    /// Search for text in all attributes and SFC element's ST attributes
    /// </summary>
    internal class SFCTextsCollector : ISFCElementVisitor
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="impl">The SFC object to search</param>
        public SFCTextsCollector(ISFCImplementationObject impl)
        {
            _impl = impl;
        }

        public Core.Objects.SearchableTextBlock[] TextBlocks
        {
            get { return this._searchableTextBlocks.ToArray(); }
        }

        /// <summary>
        /// Blocks built here have two position ids, element id then attribute id, with a zero
        /// offset for each. An attribute is kept unless its description exists and is Hidden. Empty
        /// text is stored as null.
        /// </summary>
        void Process(ISFCElement element, ISFCAttribute attribute)
        {
            ISFCAttributeDescription desc = _impl.GetAttributeDescription(attribute.AttributeId);
            if (desc == null || !desc.Hidden)
            {
                var textBlock = new Core.Objects.SearchableTextBlock();
                textBlock.Text = attribute.Value.Value;
                if (string.IsNullOrEmpty(textBlock.Text))
                    textBlock.Text = null;
                textBlock.PositionIds = new long[] { element.Id, attribute.Id };
                textBlock.PositionOffsets = new int[2];
                _searchableTextBlocks.Add(textBlock);
            }
        }

        /// <summary>
        /// This single-id variant filters differently. It drops the attribute only when its
        /// description implements ISFCAttributeDescription2 and EditorVisibilityHint is false, so a
        /// null or older description is kept.
        /// </summary>
        void Process(ISFCAttribute attribute)
        {
            ISFCAttributeDescription2 attDesc2 = _impl.GetAttributeDescription(attribute.AttributeId) as ISFCAttributeDescription2;
            if (attDesc2 == null || attDesc2.EditorVisibilityHint)
            {
                var textBlock = new Core.Objects.SearchableTextBlock();
                textBlock.Text = attribute.Value.Value;
                if (string.IsNullOrEmpty(textBlock.Text))
                    textBlock.Text = null;
                textBlock.PositionIds = new long[] { attribute.Id };
                textBlock.PositionOffsets = new int[1];
                _searchableTextBlocks.Add(textBlock);
            }
        }

        /// <summary>
        /// Attributes already passed to the two-id Process are excluded here so they are not added
        /// a second time with one id. Matching uses IndexOf on the attribute objects.
        /// </summary>
        void ProcessAttributes(ISFCElement element, params ISFCAttribute[] excludes)
        {
            LList<ISFCAttribute> lExcludes = new LList<ISFCAttribute>();
            if (excludes != null)
                lExcludes.AddRange(excludes);
            foreach (ISFCAttribute attribute in element.Attributes)
            {
                if (lExcludes.IndexOf(attribute) < 0)
                    Process(attribute);
            }
        }

        #region ISFCElementVisitor Members
        /// <summary>
        /// Only parallel branches have their Name handled as an element-bound attribute. Other
        /// branches go through the generic attribute pass with no exclusions.
        /// </summary>
        public void VisitBranch(ISFCBranch sfcbranch)
        {
            if (sfcbranch.Parallel)
            {
                Process(sfcbranch, sfcbranch.Name);
                ProcessAttributes(sfcbranch, sfcbranch.Name);
            }
            else
                ProcessAttributes(sfcbranch);
            for (int i = 0; i < sfcbranch.SegmentCount; ++i)
                sfcbranch.GetSegment(i).Accept(this);
        }

        /// <summary>
        /// Transitions have no child segments, so visiting stops here.
        /// </summary>
        public void VisitTransition(ISFCTransition sfctrans)
        {
            Process(sfctrans, sfctrans.Name);
            ProcessAttributes(sfctrans, sfctrans.Name);
        }

        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int i = 0; i < sfcsegment.ElementCount; ++i)
                sfcsegment.GetElement(i).Accept(this);
        }

        public void VisitStep(ISFCStep sfcstep)
        {
            Process(sfcstep, sfcstep.Name);
            ProcessAttributes(sfcstep, sfcstep.Name);
            for (int i = 0; i < sfcstep.ActionCount; ++i)
                sfcstep.GetActionAssociation(i).Accept(this);
        }

        /// <summary>
        /// Qualifier and Name are both bound to the association's id, and both are excluded from
        /// the generic pass that follows.
        /// </summary>
        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {
            Process(sfcaa, sfcaa.Qualifier);
            Process(sfcaa, sfcaa.Name);
            ProcessAttributes(sfcaa, sfcaa.Qualifier, sfcaa.Name);
        }

        public void VisitJump(ISFCJump sfcjump)
        {
            Process(sfcjump, sfcjump.Name);
            ProcessAttributes(sfcjump, sfcjump.Name);
        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            Process(sfcmacro, sfcmacro.Name);
            ProcessAttributes(sfcmacro, sfcmacro.Name);
            sfcmacro.GetSegment().Accept(this);
        }
        #endregion

        private ISFCImplementationObject _impl;
        private LList<Core.Objects.SearchableTextBlock> _searchableTextBlocks = new LList<Core.Objects.SearchableTextBlock>();
    }

    /// <summary>
    /// Search for translation relevant text in all attributes and SFC element's ST attributes
    /// </summary>
    internal class SFCTranslationCollector : ISFCElementVisitor
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="impl">The SFC object to search</param>
        /// <param name="content">Content of the localization file</param>
        public SFCTranslationCollector(ISFCImplementationObject impl, LocalizationContent content)
        {
            _impl = impl;
            _content = content;
        }

        /// <summary>
        /// Get the result of the search
        /// </summary>
        public System.Collections.Generic.IList<string> Result
        {
            // The collector's own list is returned, so further visits change what an earlier
            // caller holds.
            get { return _texts; }
        }

        /// <summary>
        /// The element is not used. The attribute text is tokenized like any other.
        /// </summary>
        private void Process(ISFCElement element, ISFCAttribute attribute)
        {
            Add(attribute.Value.Value);
        }

        /// <summary>
        /// The parent element is found through IdParent. If this attribute is that element's
        /// comment, its whole text is taken without tokenizing, and only when the Comments flag is
        /// set. The return keeps a comment from also being scanned for identifiers and literals.
        /// </summary>
        private void Process(ISFCAttribute attribute)
        {
            ISFCElement element = _impl.FindItem(attribute.IdParent) as ISFCElement;
            if (element != null && element.Comment.AttributeId == attribute.AttributeId)
            {
                if (_content.HasFlag(LocalizationContent.Comments))
                    _texts.Add(attribute.Value.Value);
                return;
            }
            Add(attribute.Value.Value);
        }

        /// <summary>
        /// Null or empty text adds nothing. Other text is tokenized until Eof: identifier tokens
        /// are kept under the Identifier flag, and string, wide string and unfinished string tokens
        /// under the Literal flag. For "x := 'a';" with both flags set, two entries are added.
        /// Duplicates are not removed.
        /// </summary>
        private void Add(string stText)
        {
            if (!string.IsNullOrEmpty(stText))
            {
                // The cast fails with InvalidCastException if the language model manager does not
                // implement ILanguageModelManager21.
                IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stText, false, false, false, false);
                IToken token;
                while (scanner.GetNext(out token) != TokenType.Eof)
                {
                    switch (token.Type)
                    {
                        case TokenType.Identifier:
                            if (_content.HasFlag(LocalizationContent.Identifier))
                                _texts.Add(scanner.GetTokenText(token));
                            break;
                        case TokenType.StringLiteral:
                        case TokenType.WStringLiteral:
                        case TokenType.UnfinishedString:
                            if (_content.HasFlag(LocalizationContent.Literal))
                                _texts.Add(scanner.GetTokenText(token));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Same exclusion rule as in SFCTextsCollector, so a Name or Qualifier already handled
        /// through the two-argument Process is not scanned twice.
        /// </summary>
        void ProcessAttributes(ISFCElement element, params ISFCAttribute[] excludes)
        {
            LList<ISFCAttribute> lExcludes = new LList<ISFCAttribute>();
            if (excludes != null)
                lExcludes.AddRange(excludes);
            foreach (ISFCAttribute attribute in element.Attributes)
            {
                if (lExcludes.IndexOf(attribute) < 0)
                    Process(attribute);
            }
        }

        #region ISFCElementVisitor Members
        public void VisitBranch(ISFCBranch sfcbranch)
        {
            if (sfcbranch.Parallel)
            {
                Process(sfcbranch, sfcbranch.Name);
                ProcessAttributes(sfcbranch, sfcbranch.Name);
            }
            else
                ProcessAttributes(sfcbranch);
            for (int i = 0; i < sfcbranch.SegmentCount; ++i)
                sfcbranch.GetSegment(i).Accept(this);
        }

        public void VisitTransition(ISFCTransition sfctrans)
        {
            Process(sfctrans, sfctrans.Name);
            ProcessAttributes(sfctrans, sfctrans.Name);
        }

        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int i = 0; i < sfcsegment.ElementCount; ++i)
                sfcsegment.GetElement(i).Accept(this);
        }

        /// <summary>
        /// A step's associations are visited after its own attributes, so their texts follow in the
        /// result.
        /// </summary>
        public void VisitStep(ISFCStep sfcstep)
        {
            Process(sfcstep, sfcstep.Name);
            ProcessAttributes(sfcstep, sfcstep.Name);
            for (int i = 0; i < sfcstep.ActionCount; ++i)
                sfcstep.GetActionAssociation(i).Accept(this);
        }

        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {
            Process(sfcaa, sfcaa.Qualifier);
            Process(sfcaa, sfcaa.Name);
            ProcessAttributes(sfcaa, sfcaa.Qualifier, sfcaa.Name);
        }

        public void VisitJump(ISFCJump sfcjump)
        {
            Process(sfcjump, sfcjump.Name);
            ProcessAttributes(sfcjump, sfcjump.Name);
        }

        /// <summary>
        /// The macro's own Name and attributes are added before anything inside its segment.
        /// </summary>
        public void VisitMacro(ISFCMacro sfcmacro)
        {
            Process(sfcmacro, sfcmacro.Name);
            ProcessAttributes(sfcmacro, sfcmacro.Name);
            sfcmacro.GetSegment().Accept(this);
        }
        #endregion

        private ISFCImplementationObject _impl;
        private LocalizationContent _content;
        private LList<String> _texts = new LList<String>();
    }
}
