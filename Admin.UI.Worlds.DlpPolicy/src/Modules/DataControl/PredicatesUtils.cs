/*
 * Helpers for the data-control screens that move predicates between the inclusive grid, the
 * exclusive grid and the repository. PredicateBag pairs a predicate with its screen location; grid
 * rows hold it in Tag and drags carry it, and IsItemInGrid and ExtractPrdicateBagFromDrag read it
 * back. GetFlatPredicateList expands a complex predicate into its leaf predicates.
 * GetPredicateFormType picks an editor form type, an extra data value and a help topic by
 * branching on the predicate type, then on its search provider or context parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Caltavex.Common;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Xceed.Grid;


namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// Pairs a predicate with the screen area it is shown in; this pair is what grid rows keep in
    /// Tag and what drag operations carry.
    /// </summary>
    public class PredicateBag
    {
        public enum PredicateScreenLocation
        {
            InclusiveGrid,
            ExclusiveGrid,
            Repository
        }

        private BasePredicate _pred;
        private PredicateScreenLocation _location;

        public PredicateBag(BasePredicate pred, PredicateScreenLocation location)
        {
            _pred = pred;
            _location = location;
        }

        public BasePredicate Pred
        {
            get { return _pred; }
            set { _pred = value; }
        }

        public PredicateScreenLocation ScreenLocation
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// The text is the wrapped predicate's Name, so Pred must be set before this is called.
        /// </summary>
        public override string ToString()
        {
            return _pred.Name;
        }
    }

    internal class PredicatesUtils
    {
        #region __checks if an item alreay exists in provided grid

        /// <summary>
        /// Matches by Name, not by reference, so a different object with the same name counts as
        /// already present; a null predicate or grid gives false.
        /// </summary>
        public static bool IsItemInGrid(BasePredicate sbp, GridControl gd)
        {
            if (sbp == null || gd == null)
                return false;

            for (int i = 0; i < gd.DataRows.Count; i++)
            {
                GridElement ge = gd.DataRows[i];
                // Each data row is expected to carry a PredicateBag in its Tag; rows whose bag
                // holds a null predicate are skipped.
                PredicateBag pb = ge.Tag as PredicateBag;
                BasePredicate pred = pb.Pred;
                if (pred != null)
                    if (sbp.Name == pred.Name)
                        return true;

            }
            return false;
        }

        #endregion

        #region __Flattening predicate logic

        /// <summary>
        /// This function will run over the provided topmost predicate, and return
        /// a "flattened" list of all inner predicates using recursion
        /// </summary>
        /// <param name="head"></param>
        /// <returns></returns>
        public static List<BasePredicate> GetFlatPredicateList(BasePredicate head)
        {
            List<BasePredicate> data = new List<BasePredicate>();

            // Recursion stops at non-complex predicates, which are returned alone; a complex one
            // adds only its descendants' leaves, never itself. Example: Complex(A, Complex(B, C))
            // yields [A, B, C] in depth-first order, and a complex predicate with no children
            // yields an empty list.
            if (head.Type == PredicateTypes.Complex)
            {
                ComplexPredicate cp = head as ComplexPredicate;
                foreach (BasePredicate child in cp.Children)
                {
                    List<BasePredicate> bp = GetFlatPredicateList(child);
                    data.AddRange(bp);
                }
            }
            else
                data.Add(head);

            return data;
        }

        #endregion

        #region __Drag and drop helpers

        public static PredicateBag ExtractPrdicateBagFromDrag(DragEventArgs e)
        {
            // The bag comes back only when the drag carries data stored under the PredicateBag
            // type; otherwise the caller receives null.
            PredicateBag bag = e.Data.GetData(typeof(PredicateBag)) as PredicateBag;
            if (bag != null)
                return bag;

            return null;
        }

        #endregion

        #region __Helper forms creation methods

        /// <summary>
        /// Returns the form type to open, or null when no form applies; both out values are
        /// assigned on every path, and helpTopic starts empty.
        /// </summary>
        public static Type GetPredicateFormType(BasePredicate pred, out Object additionalData, out string helpTopic)
        {
            helpTopic = String.Empty;
            // Each case casts to the concrete class that matches the Type value, so Type and the
            // runtime class must agree.
            switch (pred.Type)
            {
                case PredicateTypes.Token:
                    TokenPredicate tokenPred = (TokenPredicate)pred;
                    return _CreateTokenPredicateForm(tokenPred, out additionalData, out helpTopic);
                case PredicateTypes.Context:
                    ContextPredicate contextPred = (ContextPredicate)pred;
                    return _CreateContextPredicateForm(contextPred, out additionalData, out helpTopic);
                case PredicateTypes.Complex:
                    ComplexPredicate complexPred = (ComplexPredicate)pred;
                    return _CreateComplexPredicateForm(complexPred, out additionalData, out helpTopic);
            }

            // Reached for predicate types that have no case here.
            additionalData = null;
            return null;
        }

        //complex predicates are held by DataTools
        private static Type _CreateComplexPredicateForm(ComplexPredicate pred, out Object additionalData, out string helpTopic)
        {
            // add new built-in complex predicates here
            // the criteria for determining which form to show based on the predicate should reside within this method
            if (!String.IsNullOrEmpty(pred.Name) && pred.Name != "")  // add new built-in predicates here
            {
                // Any complex predicate with a non-empty name maps to the read-only descriptive
                // form, with an explanation key string as additionalData.
                additionalData = "AllDataRuleClassificationRule_Explanation";
                helpTopic = HelpTopics.PolicyWorld.Classification.AllDataRule;
                return typeof(DescriptiveImmutableClassificationRule);
            }

            // A complex predicate with a null or empty name gets no form.
            helpTopic = String.Empty;
            additionalData = null;
            return null;

        }
        //token predicates are held by DataFingerPrints
        private static Type _CreateTokenPredicateForm(TokenPredicate pred, out Object additionalData, out string helpTopic)
        {
            helpTopic = String.Empty;
            // The rule's provider id is converted to Int32 and cast to SearchProvidersIds; ids
            // without a case below fall through to a null result.
            Int32 searchProviderId = Convert.ToInt32(pred.TokenRule.SearchProviderId);
            switch ((SearchProvidersIds)searchProviderId)
            {
                // Pattern and User providers share the pattern editor.
                case SearchProvidersIds.Pattern:
                case SearchProvidersIds.User:
                    {
                        additionalData = null;
                        helpTopic = HelpTopics.PolicyWorld.Classification.PatternRuleEditor;
                        return typeof(PatternModifier);
                    }
                case SearchProvidersIds.Keyword:
                    {
                        additionalData = null;
                        helpTopic = HelpTopics.PolicyWorld.Classification.KeywordRuleEditor;
                        return typeof(KeywordRule);
                    }
                case SearchProvidersIds.Source:
                    {
                        additionalData = null;
                        helpTopic = HelpTopics.PolicyWorld.Classification.FingerprintRuleEditor;
                        return typeof(DataFingerPrintsClassificationRule);
                    }
            }

            additionalData = null;
            return null;
        }

        //context predicates are held in this module
        private static Type _CreateContextPredicateForm(ContextPredicate pred, out Object additionalData, out string helpTopic)
        {
            helpTopic = String.Empty;
            additionalData = null;

            // Chooses by exact, case-sensitive comparison of ContextParameter; any value not
            // listed returns null with empty outputs.
            if (pred.ContextParameter == "DataFormat")
            {
                // CompareAll selects the read-only descriptive form with its explanation key;
                // other compare modes open FileTypesRule with "DataFormat" as additionalData.
                if (pred.CompareMode == CompareModes.CompareAll)
                {
                    additionalData = "AllFileFormatsClassificationRule_Explanation";
                    helpTopic = HelpTopics.PolicyWorld.Classification.AllFileFormats;
                    return typeof(DescriptiveImmutableClassificationRule);
                }
                else
                {
                    additionalData = "DataFormat";
                    helpTopic = HelpTopics.PolicyWorld.Classification.FileTypeSelection;
                    return typeof(FileTypesRule);
                }

            }

            else if (pred.ContextParameter == "DataLocation")
            {
                // DataLocation opens the text rule editor but passes "FileName", not its own
                // parameter name, unlike the text properties below.
                additionalData = "FileName";
                helpTopic = HelpTopics.PolicyWorld.Classification.FileNameRuleEditor;
                return typeof(FilePropertiesTextRule);
            }

            else if (pred.ContextParameter == "FileSize")
            {
                // FileSize sets no additionalData, so it stays at the null assigned at the top of
                // the method.
                helpTopic = HelpTopics.PolicyWorld.Classification.FileSizeRuleEditor;
                return typeof(FilePropertiesSizeRule);
            }

            else if (pred.ContextParameter == "FileCreationTime")
            {
                // The three time parameters return no form type; only additionalData is set, and
                // helpTopic stays empty.
                additionalData = "FileCreationTime";
                return null;
            }
            else if (pred.ContextParameter == "FileModificationTime")
            {
                additionalData = "FileModificationTime";
                return null;
            }
            else if (pred.ContextParameter == "FileAccessTime")
            {
                additionalData = "FileAccessTime";
                return null;
            }
            else if (pred.ContextParameter == "FileTitle")
            {
                // FileTitle, FileSubject, AuthorUserName, FileCompany, FileTemplate and
                // AllFileProperties all share FilePropertiesTextRule and differ only in the
                // parameter name passed as additionalData and in their help topics.
                additionalData = "FileTitle";
                helpTopic = HelpTopics.PolicyWorld.Classification.FileTitleRuleEditor;
                return typeof(FilePropertiesTextRule);
            }
            else if (pred.ContextParameter == "FileSubject")
            {
                additionalData = "FileSubject";
                helpTopic = HelpTopics.PolicyWorld.Classification.FileSubjectRuleEditor;
                return typeof(FilePropertiesTextRule);
            }
            else if (pred.ContextParameter == "AuthorUserName")
            {
                additionalData = "AuthorUserName";
                helpTopic = HelpTopics.PolicyWorld.Classification.FileAuthorRuleEditor;
                return typeof(FilePropertiesTextRule);
            }
            else if (pred.ContextParameter == "FileCompany")
            {
                additionalData = "FileCompany";
                helpTopic = HelpTopics.PolicyWorld.Classification.FileCompanyRuleEditor;
                return typeof(FilePropertiesTextRule);
            }
            else if (pred.ContextParameter == "FileTemplate")
            {
                additionalData = "FileTemplate";
                helpTopic = HelpTopics.PolicyWorld.Classification.TemplateRuleEditor;
                return typeof(FilePropertiesTextRule);
            }
            else if (pred.ContextParameter == "AllFileProperties")
            {
                additionalData = "AllFileProperties";
                helpTopic = HelpTopics.PolicyWorld.Classification.AllFilePropertiesRuleEditor;
                return typeof(FilePropertiesTextRule);
            }
            else
                return null;
        }

        #endregion
    }
}
