/*
 * Keeps the values of an object's persistent variables in a recipe named "PersVars", stored in a
 * recipe definition called "PersistentVariables" under the first recipe manager object of the
 * object's parent application. SaveActualValues creates the manager and the definition if they are
 * missing and builds the definition's variable list from the object's signature. It saves the
 * definition, then reads the controller's current values into PersVars. RestoreValues only looks
 * up that same chain and, when the application is logged in, writes PersVars back to the
 * controller. Both methods rely on the fixed names "PersistentVariables" and "PersVars" to find
 * each other's data, and both validate the definition before opening online access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RecipeManObject
{
    [TypeGuid("{ABD59FCC-1239-4AA7-B387-A94DFCC0F50D}")]
    public class VarPersistentValueStorage : IVarPersistentValueStorage
    {
        /// <summary>
        /// Returns false when any link in the chain is missing: the online application, the recipe
        /// manager, the "PersistentVariables" definition or the "PersVars" recipe. Returns true
        /// once the write was attempted, even if no online access could be created.
        /// </summary>
        public bool RestoreValues(int projectHandle, Guid objectGuid)
        {
            // The object's parent is treated as its application, so the recipe manager is searched
            // among that parent's children.
            var objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                projectHandle, objectGuid);

            var appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                projectHandle, objStub.ParentObjectGuid);

            var guidRecipeManObject = Guid.Empty;
            var guidRecipeDef = Guid.Empty;
            IRecipeDefinitionObject2 rdo2 = null;

            // The login check comes before any search, so an offline application returns false
            // without touching the object tree.
            var application = APEnvironment.OnlineMgr.GetApplication(appStub.ObjectGuid);

            if (application == null || !application.IsLoggedIn)
            {
                return false;
            }

            IMetaObjectStub rmoStub = null;
            // Takes the first child whose type implements IRecipeManObject. If no child matches,
            // the guid stays empty, and rmoStub, which then holds the last child inspected or
            // null, is never used.
            foreach (Guid objAppSubElementGuid in appStub.SubObjectGuids)
            {
                rmoStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    projectHandle, objAppSubElementGuid);
                if (typeof(IRecipeManObject).IsAssignableFrom(rmoStub.ObjectType))
                {
                    guidRecipeManObject = objAppSubElementGuid;
                    break;
                }
            }

            if (guidRecipeManObject == Guid.Empty)
            {
                return false;
            }

            IMetaObjectStub recipeDefStub = null;
            // A definition only counts when its type fits and its name is exactly
            // "PersistentVariables". Any other recipe definitions under the same manager are
            // ignored.
            foreach (Guid objRecipeManSubElementGuid in rmoStub.SubObjectGuids)
            {
                recipeDefStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    projectHandle, objRecipeManSubElementGuid);
                if (typeof(IRecipeDefinitionObject).IsAssignableFrom(recipeDefStub.ObjectType)
                    && recipeDefStub.Name == "PersistentVariables")
                {
                    guidRecipeDef = objRecipeManSubElementGuid;
                    break;
                }
            }

            if (guidRecipeDef == Guid.Empty)
            {
                return false;
            }

            // A read-only copy is enough here, because the recipe list is only inspected and the
            // values go to the controller through online access.
            rdo2 = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidRecipeDef).Object
                as IRecipeDefinitionObject2;

            bool existsPersVars = false;
            // existsPersVars becomes true only when a recipe named "PersVars" is found, so an
            // empty recipe list leads to the false return below.
            foreach (IRecipe recipe in rdo2.Recipes)
            {
                if (recipe.Name == "PersVars")
                {

                    existsPersVars = true;
                    break;
                }

                existsPersVars = false;
            }

            if (!existsPersVars)
            {
                return false;
            }

            // restore the values in the recipe
            if (rdo2 != null)
            {
                // Reports variables of unsupported types to the message storage before the
                // transfer. The write itself still goes ahead afterwards.
                CheckForInvalidTypes(rdo2);
                // The using block disposes the online access even if WriteRecipe throws.
                using (IRecipeDefinitionOnlineAccess onlAccess2 = rdo2.CreateOnlineAccess())
                {
                    if (onlAccess2 != null)
                    {
                        // Sends the stored "PersVars" values to the logged-in controller, with the
                        // arguments given here.
                        onlAccess2.WriteRecipe("PersVars"
                        , 300, true
                        );
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns -1 when the manager or definition cannot be obtained, or when the application is
        /// not logged in after the definition was saved. Returns 1 when the user declines to
        /// overwrite an existing "PersVars" recipe, and 0 after values were read from the
        /// controller.
        /// </summary>
        public int SaveActualValues(
            int projectHandle,
            Guid objectGuid,
            ISignature2 signature)
        {
            IObject obj = null;
            // Every lookup and change after the first one uses the primary project, even though
            // the object's stub is taken from projectHandle.
            var primProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var guidRecipeManObject = Guid.Empty;
            var guidRecipeDefinition = Guid.Empty;

            var objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                projectHandle, objectGuid);

            // The application stub is resolved in the primary project, using the parent guid found
            // through projectHandle.
            var appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                primProj, objStub.ParentObjectGuid);

            IMetaObject objRdo = null;
            IMetaObjectStub rmoStub = null;
            // Same search as in RestoreValues: the first child implementing IRecipeManObject
            // becomes the manager.
            foreach (var objAppSubElementGuid in appStub.SubObjectGuids)
            {
                rmoStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    primProj, objAppSubElementGuid);
                if (typeof(IRecipeManObject).IsAssignableFrom(rmoStub.ObjectType))
                {
                    guidRecipeManObject = objAppSubElementGuid;
                    break;
                }
            }

            // May be null. Every online-modification bracket below is therefore guarded, and Begin
            // and End are only called when it exists.
            var ouAccess = APEnvironment.OnlineUIMgrOrNull;

            if (guidRecipeManObject == Guid.Empty)
            {
                // was not found -> create it
                var undoManager = APEnvironment.ObjectMgr.GetUndoManager(primProj);
                try
                {
                    // Groups the creation into one compound undo action. It is closed in the
                    // finally block even when creation or AddObject throws.
                    undoManager.BeginCompoundAction("CreateRecipeMgr");
                    obj = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(
                        RecipeManObjectFactory).Create();
                    // When the new manager supports IRecipeManObject3, RecipesInPlc is switched
                    // off before the manager is added to the project.
                    if (obj is IRecipeManObject3)
                    {
                        ((IRecipeManObject3)obj).RecipesInPlc = false;
                    }
                    // Without this bracket, adding an object to an application that is logged in
                    // could be refused. It is closed in the finally block in every case.
                    if (ouAccess != null)
                    {
                        // allow adding the object while the application is online
                        ouAccess.BeginAllowOnlineModification();
                    }

                    // The new manager goes under the application with a fresh guid and the
                    // localized name. Position -1 is passed as the insert position.
                    guidRecipeManObject = APEnvironment.ObjectMgr.AddObject(
                        primProj, // int objectHandle
                        appStub.ObjectGuid, // Guid parent
                        Guid.NewGuid(), // Guid guid
                        obj, // IObject obj
                        Strings.RecipeManObject_Name, // string name
                        -1); // int pos
                }
                finally
                {
                    if (ouAccess != null)
                    {
                        ouAccess.EndAllowOnlineModification();
                    }

                    undoManager.EndCompoundAction();
                }
            }

            // The stub is fetched again by guid because, after a creation, rmoStub still holds the
            // last non-matching child from the search loop.
            if (guidRecipeManObject != Guid.Empty)
            {
                rmoStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    primProj, guidRecipeManObject);
            }
            else
            {
                // Reached only when AddObject returned an empty guid.
                return -1;
            }

            IMetaObjectStub recipeDefStub = null;
            // Looks for a "PersistentVariables" definition, the same rule RestoreValues uses, so
            // whatever is created here is found there.
            foreach (Guid objRecipeManSubElementGuid in rmoStub.SubObjectGuids)
            {
                recipeDefStub = APEnvironment.ObjectMgr.GetMetaObjectStub(
                    primProj, objRecipeManSubElementGuid);
                if (typeof(IRecipeDefinitionObject).IsAssignableFrom(recipeDefStub.ObjectType)
                    && recipeDefStub.Name == "PersistentVariables")
                {
                    guidRecipeDefinition = objRecipeManSubElementGuid;
                    break;
                }
            }

            // Unlike the manager, the definition is created outside a compound undo action, but
            // with the same online-modification bracket.
            if (guidRecipeDefinition == Guid.Empty)
            {
                // was not found -> create it
                try
                {
                    // allow adding the object while the application is online (see above)
                    if (ouAccess != null)
                    {
                        ouAccess.BeginAllowOnlineModification();
                    }

                    obj = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(
                        RecipeDefinitionObjectFactory).Create();
                    // The name must be exactly "PersistentVariables", because both searches match
                    // on it.
                    guidRecipeDefinition = APEnvironment.ObjectMgr.AddObject(
                        primProj, // int objectHandle
                        guidRecipeManObject, // Guid parent
                        Guid.NewGuid(), // Guid guid
                        obj, // IObject obj
                        @"PersistentVariables", // string name "PersistentVariables"
                        -1); // int pos
                }
                finally
                {
                    if (ouAccess != null)
                    {
                        ouAccess.EndAllowOnlineModification();
                    }
                }
            }

            if (guidRecipeDefinition == Guid.Empty)
            {
                return -1;
            }

            // retrieve the recipe definition object
            // find recipe PersVars
            bool duplicatePresVars = true;
            // duplicatePresVars ends up true when no "PersVars" recipe exists and false when one
            // does. With an empty recipe list it keeps its initial true, so the recipe is created
            // later.
            var objRdo2 = (IRecipeDefinitionObject)APEnvironment.ObjectMgr.GetObjectToRead(primProj, guidRecipeDefinition).Object;
            foreach (IRecipe rprecipe in objRdo2.Recipes)
            {
                if (rprecipe.Name == "PersVars")
                {
                    duplicatePresVars = false;
                    break;
                }
                else
                {
                    duplicatePresVars = true;
                }
            }

            // An existing "PersVars" recipe would be overwritten by the read below, so the user is
            // asked first. Answering No returns 1 before any variable is changed, though a manager
            // or definition created above stays in place.
            if (duplicatePresVars == false)
            {
                var queryDialogResult = APEnvironment.MessageService.Prompt(
                                Strings.OverwritePersistentVariables,
                                PromptChoice.YesNo,
                                PromptResult.OK,
                                "PromptOverwriteValues");
                if (queryDialogResult.Equals(PromptResult.No))
                {
                    return 1;
                }
            }

            // start progress indicator
            var lengthyOperation = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                lengthyOperation.NextTask(APEnvironment.Engine.ResourceManager.GetString(
                    typeof(Strings), "SavingPersistentValues"), 1, string.Empty);

                // Storing PersistentVariables in RecipeObject
                objRdo = APEnvironment.ObjectMgr.GetObjectToModify(primProj, guidRecipeDefinition);
                IRecipeDefinitionObject2 rdo2 = null;
                try
                {
                    rdo2 = objRdo.Object as IRecipeDefinitionObject2;

                    // check if "PersVars" Recipe already existing and create it if not    
                    if (duplicatePresVars)
                    {
                        var recipe = rdo2.CreateRecipe("PersVars");
                        rdo2.Recipes.Add(recipe);
                    }

                    // With a reference context, the variable list is rebuilt from the compiled
                    // signature and stale entries are removed. Without one, the signature argument
                    // is used and entries are only ever added.
                    var cContext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(appStub.ObjectGuid);
                    if (cContext != null)
                    {
                        ISignature cSignature = cContext.GetSignature(objStub.ObjectGuid);
                        // Collects every variable name that is kept or created. Anything not
                        // listed here is removed after the loop.
                        LDictionary<string, string> SavedVars = new LDictionary<string, string>();

                        foreach (IVariable iVar in cSignature.All)
                        {
                            // map_to
                            string stName = iVar.OrgName;
                            string stSignature = cSignature.OrgName;
                            // A variable carrying the map_to attribute is stored under the
                            // attribute's value. The signature prefix is then dropped, so none of
                            // the prefix renaming below applies to it.
                            if (iVar.HasAttribute("map_to"))
                            {
                                stName = iVar.GetAttributeValue("map_to");
                                stSignature = null;
                            }
                            // Expands the name into leaf element names, so a structured variable
                            // becomes one recipe entry per leaf.
                            string[] subElements = GetRecursiveSubelements(cContext, stName, stSignature).ToArray();
                            foreach (string subElem in subElements)
                            {
                                // Names containing "__" are skipped and never added to SavedVars,
                                // so any existing entries with such names are removed below.
                                if (!subElem.Contains("__"))
                                {
                                    var SelectedVar_stGvlName = subElem;
                                    var boolNeedRemove = false;
                                    // This check uses the bare signature name without a dot. A
                                    // leaf named "MyVarsX" would count as already prefixed when
                                    // the signature is "MyVars".
                                    if ((stSignature != null) && (!SelectedVar_stGvlName.StartsWith(stSignature)))
                                    {
                                        boolNeedRemove = true;
                                    }
                                    bool bNotExisting = true; 
                                    // Check for equal entries in recipe (with org name)
                                    foreach(IRecipeVariable existingRecipeVar in rdo2.Variables)
                                    {
                                        if (existingRecipeVar.VariableName == SelectedVar_stGvlName)
                                        {
                                            if (boolNeedRemove) 
                                            {
                                                existingRecipeVar.VariableName = stSignature + "." + SelectedVar_stGvlName;
                                            }
                                            bNotExisting = false;
                                            SavedVars[existingRecipeVar.VariableName] = existingRecipeVar.VariableName;
                                            break;
                                        }
                                        else
                                        {
                                            bNotExisting = true;
                                        }
                                    }
                                    // Second pass, runs only when the exact match failed. A leaf
                                    // "Counter" is compared as "MyVars.Counter". A leaf
                                    // "MyVars.Counter" is compared as "Counter", and a matching
                                    // entry is renamed to "MyVars.Counter".
                                    if (bNotExisting) {
                                        // Check for equal entries in recipe (without org name)
                                        boolNeedRemove = false;
                                        var checkingName = SelectedVar_stGvlName;
                                        if ((stSignature != null) && (!SelectedVar_stGvlName.StartsWith(stSignature)))
                                        {
                                            checkingName = stSignature + "." + SelectedVar_stGvlName;
                                        }

                                        if ((stSignature != null) && (SelectedVar_stGvlName.StartsWith(stSignature + ".")))
                                        {
                                            checkingName = SelectedVar_stGvlName.Substring(stSignature.Length + 1);
                                            boolNeedRemove = true;
                                        }
                                        foreach(IRecipeVariable existingRecipeVar in rdo2.Variables)
                                        {
                                            if (existingRecipeVar.VariableName == checkingName)
                                            {
                                                if (boolNeedRemove) 
                                                {
                                                    existingRecipeVar.VariableName = SelectedVar_stGvlName;
                                                }
                                                bNotExisting = false;
                                                SavedVars[existingRecipeVar.VariableName] = existingRecipeVar.VariableName;
                                                break;
                                            }
                                            else
                                            {
                                                bNotExisting = true;
                                            }
                                        }
                                    }
                                    // No existing entry matched in either form. The new entry gets
                                    // the signature prefix unless the leaf already starts with it,
                                    // for example "Counter" becomes "MyVars.Counter".
                                    if (bNotExisting) {
                                        var createdRecipeVar = rdo2.CreateVariable();
                                        var updatedName = SelectedVar_stGvlName;
                                        if ((stSignature != null) && (!SelectedVar_stGvlName.StartsWith(stSignature)))
                                        {
                                            updatedName = stSignature + "." + SelectedVar_stGvlName;
                                        }
                                        createdRecipeVar.VariableName = updatedName;
                                        rdo2.Variables.Add(createdRecipeVar);
                                        SavedVars[createdRecipeVar.VariableName] = createdRecipeVar.VariableName;
                                    }
                                }                       
                                
                            }
                        }
    
                            
                        // Removals are collected first and applied afterwards, because removing
                        // from rdo2.Variables while enumerating it would break the enumeration.
                        var vars2Remove = new LList<IRecipeVariable>();
                        foreach (IRecipeVariable rVar in rdo2.Variables)
                        {
                            if (!SavedVars.ContainsKey(rVar.VariableName))
                            {
                                vars2Remove.Add(rVar);
                            }
                        }
                        foreach (IRecipeVariable rVar in vars2Remove)
                        {
                            rdo2.Variables.Remove(rVar);
                        }
                    }
                    // PersistentVariables of simple datatypes directly go to the recipe
                    // PersistentVariables of array or user defined data type are exploded first
                    else {
                        // Variables of simple types are compared with and without the signature
                        // prefix and added once. Struct and array variables are first broken down
                        // into their simple members.
                        foreach (var varPersistent in signature.All)
                        {
                            // this persistent variable is user defined or array instance -> explode
                            if (varPersistent.Type.Class == TypeClass.Userdef
                                || varPersistent.Type.Class == TypeClass.Array)
                            {
                                // toExplode holds the members for the current round, toExpand
                                // gathers everything met so far plus new structured members,
                                // saveList collects simple members to store, and exploded records
                                // members already handled.
                                List<IPersistentVariable> toExplode = new List<IPersistentVariable>();
                                List<IPersistentVariable> toExpand = new List<IPersistentVariable>();
                                List<IPersistentVariable> saveList = new List<IPersistentVariable>();
                                List<IPersistentVariable> exploded = new List<IPersistentVariable>();

                                // add persistent variable itself for explosion
                                var variabl2Expl = APEnvironment.CreatePersistentVariable();
                                variabl2Expl.Name = varPersistent.OrgName;
                                variabl2Expl.Type = varPersistent.Type.ToString();
                                variabl2Expl.TypeUserdef = varPersistent.Type.Class.ToString();
                                toExplode.Add(variabl2Expl);

                                var precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(appStub.ObjectGuid) as IPreCompileContext4;
                                bool stillExploding = true;
                                // toExpand is never cleared, so each round revisits every member
                                // met so far, and the exploded list filters out repeats.
                                // stillExploding follows the last member of the round: a round
                                // that adds no new member ends on an already exploded one and
                                // stops the loop.
                                while (stillExploding)
                                {
                                    bool needToExplode = false;
                                    toExpand.AddRange(toExplode.ToArray());
                                    foreach(var explodableMember in toExplode)
                                    {
                                        // Skip members which have been exploded already
                                        foreach(var explodedMember in exploded)
                                        {
                                            if (explodableMember.Name == explodedMember.Name)
                                            {
                                                needToExplode = true;
                                                break;
                                            }
                                            needToExplode = false;
                                        }
                                        if (needToExplode)
                                        {
                                            stillExploding = false;
                                            continue; 
                                        }
                                        else
                                        {
                                            stillExploding = true;
                                        }
                                        // The member is marked as handled before it is resolved,
                                        // so a member skipped by the continue statements below is
                                        // not retried in later rounds.
                                        exploded.Add(explodableMember);

                                        bool isUserdef;
                                        // A struct member is resolved by parsing its type text and
                                        // finding its signature. Anything that is not a
                                        // user-defined type, in practice arrays, is expanded with
                                        // the precompile context instead.
                                        if (explodableMember.TypeUserdef == TypeClass.Userdef.ToString())
                                        {
                                            // user defined data type: struct data type or array of struct
                                            ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(appStub.ObjectGuid);
                                            // Without a compile context, scope or parser the
                                            // member is skipped; it is already recorded as exploded.
                                            if (cc == null)
                                                continue;
                                            var rootScope = cc.CreateGlobalIScope() as IScope2;
                                            var scan = APEnvironment.LanguageModelMgr.CreateScanner(explodableMember.Type, false, false, false, false);
                                            var parser = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser4;
                                            if (parser == null || rootScope == null)
                                                continue;

                                            var expression = parser.ParseExpression(); 
                                            var signatures = rootScope.FindSignature(expression);
                                            ISignature signat = null;
                                            // Only a lookup that returns exactly one signature is
                                            // used. No match, or an ambiguous one, skips the
                                            // member.
                                            if (signatures != null && signatures.Length == 1)
                                            {
                                                signat = signatures[0];
                                            }
                                            if (signat == null)
                                                continue;
                                            
                                            foreach(var explosionMember in signat.All)
                                            {
                                                // only save the members of the explosion filtering the unreachable ones out
                                                if (!explosionMember.Name.StartsWith(@"__"))
                                                {
                                                    // use original name because element may be nested.
                                                    string variableName = explodableMember.Name + @"." + explosionMember.OrgName;
                                                    var str_TypeClass = explosionMember.Type.Class.ToString();
                                                    var str_Type = explosionMember.Type.ToString();
                                                    IPersistentVariable explMemberToSave = APEnvironment.CreatePersistentVariable();
                                                    explMemberToSave.Name = variableName;
                                                    explMemberToSave.TypeUserdef = str_TypeClass;
                                                    explMemberToSave.Type = str_Type;
                                                    
                                                    // user defined or array member has to be exploded further
                                                    if (explMemberToSave.TypeUserdef == TypeClass.Userdef.ToString()
                                                        || explMemberToSave.Type.StartsWith("ARRAY"))
                                                    {
                                                        toExpand.Add(explMemberToSave);
                                                    }
                                                    // simple member of the array or struct
                                                    else
                                                    {
                                                        saveList.Add(explMemberToSave);
                                                    }
                                                }
                                            }
                                        }
                                        else {
                                            // not user defined data type
                                            foreach (IIdentifierInfo iIdentInfo in precompileContext.FindSubelements(Guid.Empty,
                                                objStub.Name + "." + explodableMember.Name, 
                                                FindSubelementsFlags.OnlyCurrentApplication,
                                                out isUserdef))
                                            {
                                                // The sub-element name is appended with no added
                                                // dot, unlike the struct path above.
                                                String varName = explodableMember.Name + iIdentInfo.Name;
                                                var str_TypeClass = iIdentInfo.Type.Class.ToString();
                                                var str_Type = iIdentInfo.Type.ToString();
                                                IPersistentVariable explMemberToSave = APEnvironment.CreatePersistentVariable();
                                                explMemberToSave.Name = varName;
                                                explMemberToSave.TypeUserdef = str_TypeClass;
                                                explMemberToSave.Type = str_Type;

                                                if (explMemberToSave.TypeUserdef == TypeClass.Userdef.ToString()
                                                    || explMemberToSave.Type.StartsWith("ARRAY"))
                                                {
                                                    toExpand.Add(explMemberToSave);
                                                }
                                                else
                                                {
                                                    saveList.Add(explMemberToSave);
                                                }
                                            }
                                        }
                                    }
                                    // Copy the members exploded for another depth to the next list
                                    toExplode.Clear();
                                    toExplode.AddRange(toExpand.ToArray());
                                }
                                // Create recipe variable for every explosion element 
                                foreach (var explVar in saveList)
                                {
                                    // Entries with empty names are skipped, so no recipe variable
                                    // without a name is created.
                                    if (!string.IsNullOrEmpty(explVar.Name))
                                    {
                                        // not having the same name
                                        bool NotExisting = true;
                                        string CheckingName = explVar.Name;
                                        // Uses the same two-step check as for simple variables:
                                        // first the exact name, then the name with the signature's
                                        // OrgName and a dot in front.
                                        foreach (var storedVariables in rdo2.Variables)
                                        {
                                            if (storedVariables.VariableName == CheckingName)
                                            {
                                                NotExisting = false;
                                                break;
                                            }
                                            else
                                            {
                                                NotExisting = true;
                                            }
                                        }

                                        // prefixed with FB instance name
                                        if (NotExisting) {
                                            if (!CheckingName.StartsWith(signature.OrgName))
                                            {
                                                CheckingName = signature.OrgName + "." + CheckingName;
                                            }

                                            foreach (var storedVariables in rdo2.Variables)
                                            {
                                                if (storedVariables.VariableName == CheckingName)
                                                {
                                                    NotExisting = false;
                                                    break;
                                                }
                                                else
                                                {
                                                    NotExisting = true;
                                                }
                                            }                                            
                                        } 

                                        // The new entry takes CheckingName, which carries the
                                        // signature prefix unless the exploded name already
                                        // started with it.
                                        if (NotExisting) {
                                                IRecipeVariable rVar = rdo2.CreateVariable();
                                                rVar.VariableName = CheckingName;
                                                rdo2.Variables.Add(rVar);
                                        }
                                    }
                                }
                                // Skips the simple-variable handling below, because this variable
                                // is represented by its exploded members.
                                continue;
                            }
                            // Persistent variable of simple data type
                            string SelectedPersVar_Name = varPersistent.OrgName;
    
                            // Check for equal entries in recipe
                            bool NotExisting2 = true;
                            // The NotExisting2 flag reflects the last comparison, or the break on
                            // a match, so it is false only when an equal name was found. An empty
                            // variable list leaves it true.
                            foreach(var storedVariables in rdo2.Variables)
                            {
                                if (storedVariables.VariableName == SelectedPersVar_Name)
                                {
                                    NotExisting2 = false;
                                    break;
                                }
                                else
                                {
                                    NotExisting2 = true;
                                }
                            }

                            if (NotExisting2) {
                                // normal persistent variable; add FB instance prefix
                                if (!SelectedPersVar_Name.StartsWith(signature.OrgName))
                                {
                                    SelectedPersVar_Name = signature.OrgName + "." + SelectedPersVar_Name;
                                }

                                foreach(var storedVariables in rdo2.Variables)
                                {
                                    if (storedVariables.VariableName == SelectedPersVar_Name)
                                    {
                                        NotExisting2 = false;
                                        break;
                                    }
                                    else
                                    {
                                        NotExisting2 = true;
                                    }
                                }                                
                            }

                            // they are not equal
                            if (NotExisting2)
                            {
                                var createdRecipeVar = rdo2.CreateVariable();
                                createdRecipeVar.VariableName = SelectedPersVar_Name;
                                rdo2.Variables.Add(createdRecipeVar); 
                            }
                        }
    
                    }
                }
                finally
                {
                    // Hands the modified definition back to the object manager. The second
                    // argument is passed as true here.
                    APEnvironment.ObjectMgr.SetObject(objRdo, true);
                }

                // the persistent values are read from the controller into the recipe,
                // memorized and appear as default values on the next login
                var application = APEnvironment.OnlineMgr.GetApplication(appStub.ObjectGuid);

                if (application == null || !application.IsLoggedIn)
                {
                    return -1;
                }

                if (rdo2 != null)
                {
                    // Reports variables of unsupported types before the read, as in RestoreValues.
                    CheckForInvalidTypes(rdo2);
                    using (IRecipeDefinitionOnlineAccess onlAccess2 = rdo2.CreateOnlineAccess())
                    {
                        if (onlAccess2 != null)
                        {
                            // Reads the controller's current values into the "PersVars" recipe.
                            // This is what RestoreValues later writes back.
                            onlAccess2.ReadToRecipe(@"PersVars", 3000, null);
                        }
                    }
                }
            }
            finally
            {
                // stop progress indicator
                lengthyOperation.Finish();
            }
            
            return 0;
        }

        /// <summary>
        /// Returns the names of the leaf elements under stElem, depth first. An element with no
        /// sub-elements, or with a single sub-element ending in "^", counts as a leaf and is
        /// returned as given. For example, a variable without sub-elements yields just its own
        /// name.
        /// </summary>
        private static LList<string> GetRecursiveSubelements(ICompileContext comcon, string stElem, string stSignatureName)
        {
            LList<string> returnLlist = new LList<string>();
            bool enteredUserDefined;
            // The signature name is only passed for the top level. Recursive calls pass null, so
            // nested elements are resolved by their own names.
            string[] arrStName = comcon.SubElements(stSignatureName, stElem, out enteredUserDefined);
            if (arrStName == null || arrStName.Length == 0)
            {
                returnLlist.Add(stElem);
            }
            else if (arrStName.Length == 1 && arrStName[0].EndsWith("^"))
            {
                returnLlist.Add(stElem);
            }
            else
            {
                foreach (string subElem in arrStName)
                {
                    returnLlist.AddRange(GetRecursiveSubelements(comcon, subElem, null));
                }
            }
            return returnLlist;
        }

        /// <summary>
        /// Factory guid used through the factory manager to create a new recipe manager object when
        /// the application has none.
        /// </summary>
        private static readonly Guid RecipeManObjectFactory = // IRecipeManObject
                              new Guid("{E0FF89FC-3462-44FD-9A21-620B3680F5E6}");

        /// <summary>
        /// Factory guid used through the factory manager to create the "PersistentVariables" recipe
        /// definition when the manager has none.
        /// </summary>
        private static readonly Guid RecipeDefinitionObjectFactory = // IRecipeDefinitionObject
                              new Guid("{9A012DC5-D96A-468E-B79B-735DAE2DBD47}");

        /// <summary>
        /// The assertion only fires in debug builds. The checker writes its findings about
        /// unsupported variable types to the message storage instead of throwing.
        /// </summary>
        private static void CheckForInvalidTypes(IRecipeDefinitionObject rdo)
        {
            Debug.Assert(rdo != null, "rdo != null");

            RecipeDefinitionChecker rdc = new RecipeDefinitionChecker();
            rdc.CheckForInvalidTypesToMessageStorage(rdo);
        }
    }
}
