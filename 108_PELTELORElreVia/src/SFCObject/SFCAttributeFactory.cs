/*
 * Describes and builds the attributes that SFC elements carry. CreateCategories returns four
 * category descriptors that form a two-level tree: Common and Specific at the top, with Times and
 * Actions under Specific. CreateAttributeDescriptions returns fourteen descriptors that hang in
 * that tree through their ParentCategory GUIDs. CreateAttributes builds the actual attribute
 * instances for one element type; each instance's AttributeId equals the Id of one descriptor,
 * which is how values and descriptions are matched. Enum templates for Symbol and Monitoring are
 * looked up in the generic value factory, or built here if the lookup returns null. Their
 * localization tables are cached in static fields that every instance shares.
 */
namespace PELTELOR.ElreVia.SFCObject
{
    #region using

    using System;
    using System.Collections.Specialized;

    using PELTELOR.ElreVia.CommonUtility;
    using PELTELOR.ElreVia.CommonUtility.GenericValue;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;

    #endregion

    /// <summary>
    /// SFCAttributeFactory
    /// </summary>
    [TypeGuid("{11E03A9D-FC7B-4112-850C-AE33FB04A2B4}")]
    public class SFCAttributeFactory : ISFCAttributeFactory, ISFCLocalizer
    {
        /// <summary>
        /// Maps each Symbol enum display identifier to its localized text. It is filled on the
        /// first CreateAttributes call for a step, action association or transition, then reused by
        /// every instance and every later call. It is never rebuilt after that.
        /// </summary>
        private static StringDictionary _localizationSymbol = null;
        /// <summary>
        /// Same lazy, shared cache as the Symbol table, but for the Monitoring enum. It is filled
        /// only the first time a transition type is passed to CreateAttributes.
        /// </summary>
        private static StringDictionary _localizationMonitoring = null;

        /// <summary>
        /// Category IDs. The ParentCategory values of the descriptors and subcategories refer to
        /// these, so changing one detaches everything that points at it.
        /// </summary>
        public static readonly Guid GUID_CATEGORY_COMMON = new Guid("{6F37AE05-4D8F-4ddc-9E69-C0E6BD6962C2}");
        public static readonly Guid GUID_CATEGORY_SPECIFIC = new Guid("{1C5C6E05-2BB7-4258-BCEE-FD16A540C63C}");
        public static readonly Guid GUID_CATEGORY_TIMES = new Guid("{D336BA06-8A67-4e6b-9697-50F83BA6BDDE}");
        public static readonly Guid GUID_CATEGORY_ACTIONS = new Guid("{20F0FC67-978D-438b-979F-EEF294F34EE4}");
        /// <summary>
        /// Attribute IDs used twice: once as a descriptor Id and once as an instance AttributeId.
        /// Both uses must stay equal for a value to find its description.
        /// </summary>
        public static readonly Guid GUID_ATTRIBUTE_NAME = new Guid("{38391C6D-6D4A-42f8-8EE7-9F45E5ADAFA8}");
        public static readonly Guid GUID_ATTRIBUTE_COMMENT = new Guid("{7D894980-AEEA-405c-A0F6-E2B26429C58F}");
        public static readonly Guid GUID_ATTRIBUTE_EXCLUDE = new Guid("{01580B27-6378-448b-8ECB-0E4B795B58D6}");
        public static readonly Guid GUID_ATTRIBUTE_SYMBOL = new Guid("{BC882C11-1E91-4dd8-A6B8-2075724ED18B}");
        public static readonly Guid GUID_ATTRIBUTE_QUALIFIER = new Guid("{E174FC0D-80B0-4a9e-A530-CA239C249A50}");
        public static readonly Guid GUID_ATTRIBUTE_INITSTEP = new Guid("{6844A48E-46C2-4cc8-A185-A478F3B99CC0}");
        public static readonly Guid GUID_ATTRIBUTE_PARALLEL = new Guid("{23BDAA98-72EC-41f7-817B-9DEDE5697086}");
        public static readonly Guid GUID_ATTRIBUTE_MINTIME = new Guid("{CACF1A68-236E-47c2-B7B1-1CF9199718CB}");
        public static readonly Guid GUID_ATTRIBUTE_MAXTIME = new Guid("{B693554C-1B01-4a8d-AFDE-9E3A46F7465D}");
        public static readonly Guid GUID_ATTRIBUTE_MAINACTION = new Guid("{700A583F-B4D4-43e4-8C14-629C7CD3BEC8}");
        public static readonly Guid GUID_ATTRIBUTE_ENTRYACTION = new Guid("{A6B08BD8-B696-47e3-9CBF-7408B61C9FF8}");
        public static readonly Guid GUID_ATTRIBUTE_EXITACTION = new Guid("{A2621E18-7DE3-4ea6-AE6D-89E9E0B7BEFD}");
        public static readonly Guid GUID_ATTRIBUTE_DUPLICATION = new Guid("{62E1754B-7629-4E63-9CEC-10AE0C536F1F}");
        public static readonly Guid GUID_ATTRIBUTE_MONITORING = new Guid("{8294DF19-5962-4DEE-A874-1051DABB0E3E}");
        /// <summary>
        /// Keys passed to GetEnumValueTemplate, so that a template already known to the generic
        /// value factory is reused instead of built again.
        /// </summary>
        public static readonly Guid GUID_ENUMTEMPLATE_SYMBOL = new Guid("{79A4FDD5-C859-4de4-AA8D-C03372C880C2}");
        public static readonly Guid GUID_ENUMTEMPLATE_DUPLICATION = new Guid("{9DFC4417-2275-46E9-83E1-AE0366813CC3}");
        public static readonly Guid GUID_ENUMTEMPLATE_MONITORING = new Guid("{6ECFF51C-9B8F-4338-AAB0-67C2B31B07E9}");
        /// <summary>
        /// Building blocks for resource keys. For example, TOKEN_ATTRIBUTE + "_Name_" +
        /// TOKEN_DESCRIPTION yields "Attribute_Name_Description", and TOKEN_CATEGORY + "_Times_" +
        /// TOKEN_DESCRIPTION yields "Category_Times_Description".
        /// </summary>
        public static readonly string TOKEN_CATEGORY = "Category";
        public static readonly string TOKEN_ATTRIBUTE = "Attribute";
        public static readonly string TOKEN_TITLE = "Title";
        public static readonly string TOKEN_DESCRIPTION = "Description";

        /// <summary>
        /// Liefert ein Array der Kategoriebeschreibungsobjekte.
        /// </summary>
        /// <returns>ISFCAttributeCategory[]</returns>
        public ISFCAttributeCategory[] CreateCategories()
        {
            // Each call creates new category objects. Common and Specific come before Times and
            // Actions, whose ParentCategory is Specific.
            return new ISFCAttributeCategory[]
            { CreateCommonCategory(),
              CreateSpecificCategory(),
              CreateTimesCategory(),
              CreateActionsCategory()
            };
        }

        /// <summary>
        /// Liefert ein Array der Attribut-Beschreibungsobjekte.
        /// </summary>
        /// <returns>ISFCAttributeDescription[]</returns>
        public ISFCAttributeDescription[] CreateAttributeDescriptions()
        {
            // One new descriptor per GUID_ATTRIBUTE_ constant, fourteen in all. Their localized
            // descriptions are looked up again on every call.
            return new ISFCAttributeDescription[]
            { CreateNameAttribute(),
              CreateCommentAttribute(),
              CreateExcludeAttribute(),
              CreateSymbolAttribute(),
              CreateQualifierAttribute(),
              CreateInitStepAttribute(),
              CreateParallelAttribute(),
              CreateMinTimeAttribute(),
              CreateMaxTimeAttribute(),
              CreateDuplicationAttribute(),
              CreateMonitoringAttribute(),
              CreateMainActionAttribute(),
              CreateEntryActionAttribute(),
              CreateExitActionAttribute()
            };
        }

        /// <summary>
        /// Liefert ein Array der Attribut-Instanzen f黵 ein vorgegebenes SFCElement.
        /// Die Attributfabrik erkennt这es sich bei dem 黚ergebenen Type um das Attribut bzw.
        /// das Transition-Attribut handelt.
        /// </summary>
        /// <param name="type">System.Type</param>
        /// <returns>ISFCAttribute[]</returns>
        public ISFCAttribute[] CreateAttributes(Type type)
        {
            // Stays null unless the type is an SFC element, so callers get null rather than an
            // empty array for other types.
            ISFCAttribute[] retVal = null;
            LList<ISFCAttribute> attrList = new LList<ISFCAttribute>();

            // Type.IsAssignableFrom returns false for a null argument, so a null type also yields
            // null. Worked example for a type that implements only one of the interfaces: a step
            // gets 11 attributes (Name, Comment, Exclude, Symbol, InitStep, Duplication, MinTime,
            // MaxTime, MainAction, EntryAction, ExitAction). A transition gets 6, an action
            // association 5, and a branch 4.
            if (typeof(ISFCElement).IsAssignableFrom(type))
            {
                // One generic value factory creates every value for this call, including the enum
                // templates and enum values below.
                IGenericValueFactory genVF = APEnvironment.CreateGenericValueFactory();
                SFCAttribute attrName = new SFCAttribute();

                // Name, Comment and Exclude are added for every SFC element. Name and Comment are
                // plain strings with no default set here.
                attrName.AttributeId = GUID_ATTRIBUTE_NAME;
                attrName.Value = genVF.CreateString();
                attrList.Add(attrName);

                SFCAttribute attrComment = new SFCAttribute();

                attrComment.AttributeId = GUID_ATTRIBUTE_COMMENT;
                attrComment.Value = genVF.CreateString();
                attrList.Add(attrComment);

                SFCAttribute attrExclude = new SFCAttribute();

                attrExclude.AttributeId = GUID_ATTRIBUTE_EXCLUDE;
                attrExclude.Value = genVF.CreateBool();
				// The default is given as the text "FALSE" and then copied into Value, so a new
				// attribute starts out equal to its default.
				attrExclude.Value.Default = "FALSE";
			    attrExclude.Value.Value = attrExclude.Value.Default;
                attrList.Add(attrExclude);

                // Symbol is added for steps, action associations and transitions only. A branch,
                // jump or macro gets it only if its type also implements one of these interfaces.
                if (typeof(ISFCStep).IsAssignableFrom(type) || typeof(ISFCActionAssociation).IsAssignableFrom(type) || (typeof(ISFCTransition).IsAssignableFrom(type)))
                {
                    SFCAttribute attrSymbol = new SFCAttribute();

                    attrSymbol.AttributeId = GUID_ATTRIBUTE_SYMBOL;
                    // If the lookup returns null, a template is built here. It has base type INT
                    // and five case-insensitive entries numbered 0 to 4.
                    IEnumValueTemplate esource = genVF.GetEnumValueTemplate(GUID_ENUMTEMPLATE_SYMBOL);
                    if (esource == null)
                    {
                        esource = genVF.CreateTemplate(typeof(IEnumValueTemplate)) as IEnumValueTemplate;
                        esource.BaseType = "INT";
                        esource.TemplateGuid = GUID_ENUMTEMPLATE_SYMBOL;
                        esource.CaseSensitive = false;
                        esource.Add("Unspecified", 0, null);
                        esource.Add("None", 1, null);
                        esource.Add("Read", 2, null);
                        esource.Add("Write", 3, null);
                        esource.Add("ReadWrite", 4, null);
                    }
                    // Built once from whichever template is in use on that first call. Each
                    // display identifier, such as "Read", is looked up under the resource key
                    // "EnumValue_Symbol_Read". StringDictionary.Add throws if two entries share an
                    // identifier, since its keys are case-insensitive.
                    if (_localizationSymbol == null)
                    {
                        _localizationSymbol = new StringDictionary();

                        for (int index = 0; index < esource.Count; ++index)
                        {
                            string identifier = esource.GetDisplayIdentifierAt(index);
                            _localizationSymbol.Add(identifier, Common.GetString("EnumValue_Symbol_" + identifier));
                        }
                    }

                    // The table is set on the template before the value is created, so the new
                    // enum value is built from a template that already carries localized names.
                    esource.LocalizationTable = _localizationSymbol;
                    IEnumValue eValue = genVF.Create(esource);
                    attrSymbol.Value = eValue;
					// Default is the text "0". In the template built above, 0 is the "Unspecified"
					// entry.
					attrSymbol.Value.Default = "0";
			        attrSymbol.Value.Value = attrSymbol.Value.Default;
                    attrList.Add(attrSymbol);
                }

                // InitStep is a Boolean that only steps receive, with default FALSE.
                if (typeof(ISFCStep).IsAssignableFrom(type))
                {
                    SFCAttribute attrInitStep = new SFCAttribute();

                    attrInitStep.AttributeId = GUID_ATTRIBUTE_INITSTEP;
                    attrInitStep.Value = genVF.CreateBool();
					attrInitStep.Value.Default = "FALSE";
			        attrInitStep.Value.Value = attrInitStep.Value.Default;
                    attrList.Add(attrInitStep);
                }

                // Duplication is a Boolean for steps and transitions, with default FALSE. Branches
                // and action associations do not receive it.
                if (typeof(ISFCStep).IsAssignableFrom(type) || typeof(ISFCTransition).IsAssignableFrom(type))
                {
                    SFCAttribute attr = new SFCAttribute();

                    attr.AttributeId = GUID_ATTRIBUTE_DUPLICATION;
                    attr.Value = genVF.CreateBool();
                    attr.Value.Default = "FALSE";
                    attr.Value.Value = attr.Value.Default;
                    attrList.Add(attr);
                }

                // Monitoring is added for transitions only. If the template is built here, its
                // entries are None=0, Variable=1 and Call=2, so the default "0" selects None.
                if (typeof(ISFCTransition).IsAssignableFrom(type))
                {
                    SFCAttribute attr = new SFCAttribute();

                    attr.AttributeId = GUID_ATTRIBUTE_MONITORING;
                    IEnumValueTemplate esource = genVF.GetEnumValueTemplate(GUID_ENUMTEMPLATE_MONITORING);
                    if (esource == null)
                    {
                        esource = genVF.CreateTemplate(typeof(IEnumValueTemplate)) as IEnumValueTemplate;
                        esource.BaseType = "INT";
                        esource.TemplateGuid = GUID_ENUMTEMPLATE_MONITORING;
                        esource.CaseSensitive = false;
                        esource.Add("None", 0, null);
                        esource.Add("Variable", 1, null);
                        esource.Add("Call", 2, null);
                    }
                    // Filled once, with resource keys such as "EnumValue_Monitoring_Call". Later
                    // calls reuse this table even if the template they receive differs.
                    if (_localizationMonitoring == null)
                    {
                        _localizationMonitoring = new StringDictionary();

                        for (int index = 0; index < esource.Count; ++index)
                        {
                            string identifier = esource.GetDisplayIdentifierAt(index);
                            _localizationMonitoring.Add(identifier, Common.GetString("EnumValue_Monitoring_" + identifier));
                        }
                    }

                    esource.LocalizationTable = _localizationMonitoring;
                    IEnumValue eValue = genVF.Create(esource);
                    attr.Value = eValue;
                    attr.Value.Default = "0";
                    attr.Value.Value = attr.Value.Default;
                    attrList.Add(attr);
                }

                // This if/else-if chain is ordered. A type that implements ISFCStep gets the time
                // and action strings and skips the Parallel and Qualifier cases, even if it also
                // implements ISFCBranch or ISFCActionAssociation. MinTime and MaxTime are stored
                // as strings with no default.
                if (typeof(ISFCStep).IsAssignableFrom(type))
                {
                    SFCAttribute attrMinTime = new SFCAttribute();

                    attrMinTime.AttributeId = GUID_ATTRIBUTE_MINTIME;
                    attrMinTime.Value = genVF.CreateString();
                    attrList.Add(attrMinTime);

                    SFCAttribute attrMaxTime = new SFCAttribute();

                    attrMaxTime.AttributeId = GUID_ATTRIBUTE_MAXTIME;
                    attrMaxTime.Value = genVF.CreateString();
                    attrList.Add(attrMaxTime);

                    SFCAttribute attrMainAction = new SFCAttribute();

                    attrMainAction.AttributeId = GUID_ATTRIBUTE_MAINACTION;
                    attrMainAction.Value = genVF.CreateString();
                    attrList.Add(attrMainAction);

                    SFCAttribute attrEntryAction = new SFCAttribute();

                    attrEntryAction.AttributeId = GUID_ATTRIBUTE_ENTRYACTION;
                    attrEntryAction.Value = genVF.CreateString();
                    attrList.Add(attrEntryAction);

                    SFCAttribute attrExitAction = new SFCAttribute();

                    attrExitAction.AttributeId = GUID_ATTRIBUTE_EXITACTION;
                    attrExitAction.Value = genVF.CreateString();
                    attrList.Add(attrExitAction);
                }
                else if (typeof(ISFCBranch).IsAssignableFrom(type))
                {
                    SFCAttribute attrParallel = new SFCAttribute();

                    attrParallel.AttributeId = GUID_ATTRIBUTE_PARALLEL;
                    attrParallel.Value = genVF.CreateBool();
					attrParallel.Value.Default = "FALSE";
			        attrParallel.Value.Value = attrParallel.Value.Default;
                    attrList.Add(attrParallel);
                }
                else if (typeof(ISFCActionAssociation).IsAssignableFrom(type))
                {
                    SFCAttribute attrQualifier = new SFCAttribute();

                    attrQualifier.AttributeId = GUID_ATTRIBUTE_QUALIFIER;
                    attrQualifier.Value = genVF.CreateString();
                    attrList.Add(attrQualifier);
                }
            }

            // Every SFC element receives at least Name, Comment and Exclude, so for those types
            // the list is never empty here and an array is returned.
            if (attrList.Count > 0)
            {
                retVal = attrList.ToArray();
            }

            return retVal;
        }

        /// <summary>
        /// Passes the id straight to Common.GetString. This is the same lookup used to build the
        /// category and attribute descriptions in this class.
        /// </summary>
        public string GetLocalizedString(string id)
        {
            return Common.GetString(id);
        }

        /// <summary>
        /// Ermittelt den TypeGuid dieser Attributfabrik.
        /// </summary>
        /// <value>The type GUID.</value>
        public static Guid TypeGuid
        {
            // Reads the TypeGuid attribute on this class by reflection on every access; the [0]
            // index relies on that attribute being present. Each category factory method calls
            // this once.
            get
            {
                return ((TypeGuidAttribute)typeof(SFCAttributeFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }


        /// <summary>
        /// Guid.Empty as ParentCategory marks a top-level category. Name, Comment, Exclude and
        /// Symbol descriptors point to this one.
        /// </summary>
        private SFCAttributeCategory CreateCommonCategory()
        {
            SFCAttributeCategory category = new SFCAttributeCategory();

            category.Id = GUID_CATEGORY_COMMON;
            category.Identifier = "Common";
            category.Description = Common.GetString(TOKEN_CATEGORY + "_Common_" + TOKEN_DESCRIPTION);
            category.ParentCategory = Guid.Empty;
            category.Factory = TypeGuid;

            return category;
        }

        /// <summary>
        /// The second top-level category. InitStep, Duplication, Monitoring, Qualifier and Parallel
        /// hang here, and it is also the parent of the Times and Actions categories.
        /// </summary>
        private SFCAttributeCategory CreateSpecificCategory()
        {
            SFCAttributeCategory category = new SFCAttributeCategory();

            category.Id = GUID_CATEGORY_SPECIFIC;
            category.Identifier = "Specific";
            category.Description = Common.GetString(TOKEN_CATEGORY + "_Specific_" + TOKEN_DESCRIPTION);
            category.ParentCategory = Guid.Empty;
            category.Factory = TypeGuid;

            return category;
        }

        /// <summary>
        /// Child of Specific. The MinTime and MaxTime descriptors use it as their parent.
        /// </summary>
        private SFCAttributeCategory CreateTimesCategory()
        {
            SFCAttributeCategory category = new SFCAttributeCategory();

            category.Id = GUID_CATEGORY_TIMES;
            category.Identifier = "Times";
            category.Description = Common.GetString(TOKEN_CATEGORY + "_Times_" + TOKEN_DESCRIPTION);
            category.ParentCategory = GUID_CATEGORY_SPECIFIC;
            category.Factory = TypeGuid;

            return category;
        }

        /// <summary>
        /// Child of Specific. The MainAction, EntryAction and ExitAction descriptors use it as
        /// their parent.
        /// </summary>
        private SFCAttributeCategory CreateActionsCategory()
        {
            SFCAttributeCategory category = new SFCAttributeCategory();

            category.Id = GUID_CATEGORY_ACTIONS;
            category.Identifier = "Actions";
            category.Description = Common.GetString(TOKEN_CATEGORY + "_Actions_" + TOKEN_DESCRIPTION);
            category.ParentCategory = GUID_CATEGORY_SPECIFIC;
            category.Factory = TypeGuid;

            return category;
        }

        /// <summary>
        /// Every descriptor follows this pattern: the Id links it to instances from
        /// CreateAttributes, ParentCategory places it in the category tree, and the description
        /// comes from a resource key such as "Attribute_InitStep_Description".
        /// </summary>
        private SFCAttributeDescription CreateInitStepAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_INITSTEP;
            description.ParentCategory = GUID_CATEGORY_SPECIFIC;
            description.Identifier = "InitStep";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_InitStep_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = false;
            description.MultiLineEdit = false;

            return description;
        }

        /// <summary>
        /// The matching instance is created only for steps and transitions, even though the
        /// descriptor is always returned.
        /// </summary>
        private SFCAttributeDescription CreateDuplicationAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_DUPLICATION;
            description.ParentCategory = GUID_CATEGORY_SPECIFIC;
            description.Identifier = "Duplication";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_Duplication_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = false;
            description.MultiLineEdit = false;

            return description;
        }

        /// <summary>
        /// The matching instance is created only for transitions, and its value is the Monitoring
        /// enum.
        /// </summary>
        private SFCAttributeDescription CreateMonitoringAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_MONITORING;
            description.ParentCategory = GUID_CATEGORY_SPECIFIC;
            description.Identifier = "Monitoring";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_Monitoring_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = false;
            description.MultiLineEdit = false;

            return description;
        }

        /// <summary>
        /// Describes the string Name attribute that every SFC element carries.
        /// </summary>
        private SFCAttributeDescription CreateNameAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_NAME;
            description.ParentCategory = GUID_CATEGORY_COMMON;
            description.Identifier = "Name";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_Name_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = false;
            description.MultiLineEdit = false;

            return description;
        }

        /// <summary>
        /// The only descriptor with MultiLineEdit set to true.
        /// </summary>
        private SFCAttributeDescription CreateCommentAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_COMMENT;
            description.ParentCategory = GUID_CATEGORY_COMMON;
            description.Identifier = "Comment";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_Comment_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = true;
            description.MultiLineEdit = true;
            
            return description;
        }

        /// <summary>
        /// The only descriptor with Hidden set to true, although every SFC element still receives
        /// an Exclude value.
        /// </summary>
        private SFCAttributeDescription CreateExcludeAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_EXCLUDE;
            description.ParentCategory = GUID_CATEGORY_COMMON;
            description.Identifier = "Exclude";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_Exclude_" + TOKEN_DESCRIPTION);
            description.Hidden = true;
            description.ReadOnly = false;
            description.EditorVisibilityHint = false;
            description.MultiLineEdit = false;

            return description;
        }

        /// <summary>
        /// Listed under Common even though only steps, action associations and transitions receive
        /// a Symbol instance.
        /// </summary>
        private SFCAttributeDescription CreateSymbolAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_SYMBOL;
            description.ParentCategory = GUID_CATEGORY_COMMON;
            description.Identifier = "Symbol";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_Symbol_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = true;
            description.MultiLineEdit = false;

            return description;
        }

        /// <summary>
        /// Placed under Specific. The matching instance is created only for action associations.
        /// </summary>
        private SFCAttributeDescription CreateQualifierAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_QUALIFIER;
            description.ParentCategory = GUID_CATEGORY_SPECIFIC;
            description.Identifier = "Qualifier";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_Qualifier_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = false;
            description.MultiLineEdit = false;


            return description;
        }

        /// <summary>
        /// Placed under Specific. The matching Boolean instance is created only for branch types
        /// that are not steps.
        /// </summary>
        private SFCAttributeDescription CreateParallelAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_PARALLEL;
            description.ParentCategory = GUID_CATEGORY_SPECIFIC;
            description.Identifier = "Parallel";
			description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_Parallel_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = false;
            description.MultiLineEdit = false;

            return description;
        }

        /// <summary>
        /// Together with MaxTime, MainAction, EntryAction, ExitAction, Comment and Symbol, this
        /// descriptor has EditorVisibilityHint set to true.
        /// </summary>
        private SFCAttributeDescription CreateMinTimeAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_MINTIME;
            description.ParentCategory = GUID_CATEGORY_TIMES;
            description.Identifier = "MinTime";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_MinTime_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = true;
            description.MultiLineEdit = false;

            return description;
        }

        /// <summary>
        /// Placed under Times next to MinTime. Both are stored as plain strings on steps.
        /// </summary>
        private SFCAttributeDescription CreateMaxTimeAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_MAXTIME;
            description.ParentCategory = GUID_CATEGORY_TIMES;
            description.Identifier = "MaxTime";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_MaxTime_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = true;
            description.MultiLineEdit = false;

            return description;
        }

        /// <summary>
        /// The three action descriptors sit under Actions and match string instances created only
        /// for steps.
        /// </summary>
        private SFCAttributeDescription CreateMainActionAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_MAINACTION;
            description.ParentCategory = GUID_CATEGORY_ACTIONS;
            description.Identifier = "MainAction";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_MainAction_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = true;
            description.MultiLineEdit = false;

            return description;
        }

        private SFCAttributeDescription CreateEntryActionAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_ENTRYACTION;
            description.ParentCategory = GUID_CATEGORY_ACTIONS;
            description.Identifier = "EntryAction";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_EntryAction_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = true;
            description.MultiLineEdit = false;

            return description;
        }

        private SFCAttributeDescription CreateExitActionAttribute()
        {
            SFCAttributeDescription description = new SFCAttributeDescription();

            description.Id = GUID_ATTRIBUTE_EXITACTION;
            description.ParentCategory = GUID_CATEGORY_ACTIONS;
            description.Identifier = "ExitAction";
            description.Description = Common.GetString(TOKEN_ATTRIBUTE + "_ExitAction_" + TOKEN_DESCRIPTION);
            description.Hidden = false;
            description.ReadOnly = false;
            description.EditorVisibilityHint = true;
            description.MultiLineEdit = false;

            return description;
        }
    }
}
