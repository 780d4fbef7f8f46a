/*
 * Shows the cross references of a clicked variable or POU, giving each one its own section that is
 * reused when the same item is clicked again. A dictionary maps a key, made of the signature
 * node's complete path and the item name, to the context holding its section ID.
 * ShowCrossReferences finds or creates that context and builds a table of CrossRefNode rows, from
 * a variable's cross references or from a signature's caller and declarer IDs. It then hands the
 * table and the variable or POU information to the model listener for that section. CloseSection
 * asks the model to close a section and, only if it agrees, forgets every key mapped to it.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy.CrossReferences.TableModel;
using PELTELOR.ElreVia.CodeSpy.CrossReferences.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.CrossReferences
{
   /// <summary>
   /// This class represents the logic layer of the cross references of a source node.
   /// </summary>
   internal sealed class CrossReferencesController : ICrossReferencesViewListener
   {
      /// <summary>
      /// Model listener reference where the model informations are stored.
      /// </summary>
      private ICrossReferencesModelListener _crossReferencesModelListener = null;

      /// <summary>
      /// Contains all 'source node - cross reference section ID' combinations.
      /// </summary>
      private Dictionary<string, CrossReferenceContext> _htCompletePathToContext = null;

      internal CrossReferencesController(ICrossReferencesModelListener crossReferencesModelListener)
      {
         _crossReferencesModelListener = crossReferencesModelListener;
         // The dictionary starts empty, so the first ShowCrossReferences call takes the section 0
         // branch.
         _htCompletePathToContext = new Dictionary<string, CrossReferenceContext>();
      }

      #region ICrossReferencesViewListener members

      /// <summary>
      /// Is called to show cross references.
      /// </summary>
      /// <param name="codeSpyViewListener">The editor ITreeTableViewListener</param>
      /// <param name="signatureNode">The signatureNode</param>
      /// <param name="lmCompiledApplicationSet">List of ILMCompiledApplication of the signatureNode</param>
      /// <param name="var">The corresponding IVariable</param>
      /// <param name="sign">The corresponding ISignature</param>
      /// <param name="localScope">The local scope where the expression is found in.</param>
      /// <param name="expr">The expression for which the location type should be determined.</param>
      public void ShowCrossReferences(ICodeSpyViewListener codeSpyViewListener, SignatureNode signatureNode, ILMCompiledApplicationSet lmCompiledApplicationSet, IVariable var, ISignature sign, IScope3 localScope, IExpression4 expr)
      {
         // Stays empty when var and sign are both null, so the key ends with a dot; a context is
         // still registered, but no table is set.
         string stPouName = string.Empty;
         if (null != var)
         {
            stPouName = var.OrgName;
         }
         else if (null != sign)
         {
            stPouName = sign.OrgName;
         }

         // Example: complete path "App.PLC_PRG" and variable "x" give the key "App.PLC_PRG.x", so
         // clicking x again under that node reuses its section.
         string stCompletePath = string.Format("{0}.{1}", signatureNode.CompletePath, stPouName);
         CrossReferenceContext clickedCrossReferenceContext = null;
         // An empty dictionary uses section ID 0 without calling AddCrossReferenceSection. This
         // also happens after CloseSection has removed every entry.
         if (0 == _htCompletePathToContext.Count)
         {
            clickedCrossReferenceContext = new CrossReferenceContext(signatureNode, 0);
            _htCompletePathToContext.Add(stCompletePath, clickedCrossReferenceContext);
         }
         else
         {
            // A known key keeps its section, so the SetTableModel call below replaces that
            // section's contents instead of opening a new one.
            if (false == _htCompletePathToContext.TryGetValue(stCompletePath, out clickedCrossReferenceContext))
            {
               int iCrossReferenceSectionID = _crossReferencesModelListener.AddCrossReferenceSection();
               clickedCrossReferenceContext = new CrossReferenceContext(signatureNode, iCrossReferenceSectionID);
               _htCompletePathToContext.Add(stCompletePath, clickedCrossReferenceContext);
            }
         }

         if (null != var)
         {
            ICrossReference[] aCrossReferences = var.CrossReferences;

            CrossReferencesTableModel tableModel = new CrossReferencesTableModel();
            foreach (ICrossReference crossRef in aCrossReferences)
            {
               // References whose CodeId is -1 get no row. The others use the default AccessFlag,
               // which CrossRefNode shows with the generic access text.
               if (-1 != crossRef.CodeId)
               {
                  CrossRefNode crossRefNode = new CrossRefNode(lmCompiledApplicationSet, crossRef.CodeId, default(AccessFlag));
                  tableModel.AddCrossRefNode(crossRefNode);
               }
            }

            // GenerateInformation must run with the application set before varInfo is handed to
            // the model listener.
            VariableInformation varInfo = new VariableInformation(expr, localScope);
            varInfo.GenerateInformation(lmCompiledApplicationSet);
            _crossReferencesModelListener.SetTableModel(codeSpyViewListener, clickedCrossReferenceContext.CrossReferenceSectionID, tableModel, varInfo, signatureNode);
         }
         else if (null != sign)
         {
            CrossReferencesTableModel tableModel = new CrossReferencesTableModel();
            // Callers are added before declarers, so the table lists all call rows first, each
            // group in the signature's own ID order.
            foreach (int iSignId in sign.CallerIds)
            {
               CrossRefNode crossRefNode = new CrossRefNode(lmCompiledApplicationSet, iSignId, AccessFlag.CallAccess);
               tableModel.AddCrossRefNode(crossRefNode);
            }
            foreach (int iSignId in sign.DeclarerIds)
            {
               CrossRefNode crossRefNode = new CrossRefNode(lmCompiledApplicationSet, iSignId, AccessFlag.DeclareAccess);
               tableModel.AddCrossRefNode(crossRefNode);
            }

            // The as-cast gives null when sign does not implement ISignature4.
            POUInformation pouInfo = new POUInformation(sign as ISignature4);
            pouInfo.GenerateInformation(lmCompiledApplicationSet);
            _crossReferencesModelListener.SetTableModel(codeSpyViewListener, clickedCrossReferenceContext.CrossReferenceSectionID, tableModel, pouInfo, signatureNode);
         }
      }

      /// <summary>
      /// Is called for closing a cross reference section.
      /// </summary>
      /// <param name="iCrossReferenceSectionID">The section of the cross reference.</param>
      public void CloseSection(int iCrossReferenceSectionID)
      {
         // The mapping is pruned only when the model reports the section as closed; a false result
         // leaves every key in place.
         if (true == _crossReferencesModelListener.CloseSection(iCrossReferenceSectionID))
         {
            // Surviving entries are copied to a temporary dictionary, because removing entries
            // while enumerating the original would throw. Every key whose context holds the closed
            // section ID is dropped.
            Dictionary<string, CrossReferenceContext> htTemp = new Dictionary<string, CrossReferenceContext>();
            foreach (KeyValuePair<string, CrossReferenceContext> contextInfo in _htCompletePathToContext)
            {
               if (contextInfo.Value.CrossReferenceSectionID != iCrossReferenceSectionID)
               {
                  htTemp[contextInfo.Key] = contextInfo.Value;
               }
            }

            // The same dictionary instance is cleared and refilled rather than replaced by htTemp.
            _htCompletePathToContext.Clear();
            foreach(KeyValuePair<string, CrossReferenceContext> contextInfo in htTemp)
            {
               _htCompletePathToContext[contextInfo.Key] = contextInfo.Value;
            }
         }
      }
      #endregion
   }
}
