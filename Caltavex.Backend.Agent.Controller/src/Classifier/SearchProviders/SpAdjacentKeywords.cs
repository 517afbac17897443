/*
 * Finds pairs of keywords that occur near each other in extracted text, one keyword from each of
 * two token dictionaries. Search reads the allowed distance from the instruction and sizes a FIFO
 * window of tokens from it. It then feeds every file of every RawInfo through ScanInnerFile_,
 * which slides the tokenizer's output through the window. CheckMiddleToken_ checks the token at
 * the window's centre against the smaller dictionary; on a hit, it checks every other token
 * against the larger one. It adds a MatchedItem for the centre and for each neighbour found, with
 * weights halved or averaged rather than used as they are.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Caltavex.Backend.Agent.Controller.Classifier.Blm;
using Caltavex.Common;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.TextExtraction;

namespace Caltavex.Backend.Agent.Controller.Classifier.SearchProviders
{
    public class SpAdjacentKeywords
    {
        #region Class Token_
        /// <summary>
        /// One tokenizer result: the word, with its location and length as the tokenizer reported
        /// them.
        /// </summary>
        class Token_
        {
            int location_;
            int length_;
            string word_ = string.Empty;

            public Token_(string word, int location, int length)
            {
                word_ = word;
                location_ = location;
                length_ = length;
            }

            public string Word
            {
                get
                {
                    return word_;
                }
            }

            public int Location
            {
                get
                {
                    return location_;
                }
            }

            public int Length
            {
                get
                {
                    return length_;
                }
            }
        }
        #endregion Class Token_
    
        public IList<MatchedItem> Search(
            RawInfo[] arrRi,
            SearchInstruction si,
            TokenDictionary firstDict, TokenDictionary secondDict)
        {
            ArgumentGuard.NotNull(firstDict, "firstDict");
            ArgumentGuard.NotNull(secondDict, "secondDict");

            var matchedItems = new List<MatchedItem>();

            int distance = ExtractDistance_(si);

            TokenDictionary smallerDict = firstDict;
            TokenDictionary largerDict = secondDict;

            // The window reaches equally far on both sides of its centre. Putting the smaller
            // dictionary at the centre therefore does not change which pairs are found, only which
            // keyword is reported with which weight.
            if (smallerDict.Count > largerDict.Count)
                ListUtils.Swap(ref smallerDict, ref largerDict);

            // The window holds 2*distance+3 tokens. With the default distance 1 it holds 5, and
            // the centre at index 2 is compared with two tokens on each side.
            var buffer = new FifoBuffer<Token_>((2 * distance) + 3);

            foreach (RawInfo ri in arrRi)
                SearchMatches_(ri, matchedItems, smallerDict, largerDict, buffer);

            return matchedItems;
        }

        private void SearchMatches_(
            RawInfo ri,
            List<MatchedItem> matchedItems,
            TokenDictionary smallerDictionary, TokenDictionary largerDictionary,
            FifoBuffer<Token_> buffer)
        {
            if (ri.TextBytesList == null || ri.TextBytesList.Count == 0)
                return; // should never happen

            // One tokenizer serves all files of this RawInfo, and SetFileToTokenize points it at
            // each file in turn.
            var tokenizer = new CBCTokenizer(CBCTokenizer.TokenTypes.All, 1048576);

            int bufferMiddle = buffer.Size / 2;

            foreach (RawBytes rb in ri.TextBytesList)
                ScanInnerFile_(rb, smallerDictionary, largerDictionary, buffer, bufferMiddle, matchedItems, tokenizer, ri.Context.Id);
        }

        private void ScanInnerFile_(
            RawBytes rb,
            TokenDictionary smallerDictionary, TokenDictionary largerDictionary,
            FifoBuffer<Token_> buffer,
            int bufferMiddle,
            List<MatchedItem> matchedItems, CBCTokenizer tokenizer, int dataItemId)
        {
            if (string.IsNullOrEmpty(rb.FilePath))
                return; // Will return when inspecting tokens in memory (because cant tokenize it)

            tokenizer.SetFileToTokenize(rb.FilePath, rb.Encoding);
            // Clearing the window for each file keeps tokens of one file from counting as
            // neighbours of another.
            buffer.Clear();

            string word;
            int location, length;

            int middleCount = 0;

            bool fileIsDone = false;

            while (true) // breaks when buffer is middle-filled with the last file chars (CheckMiddleWord_ is called for those last chars only)
            {
                // After the last token, bufferMiddle nulls are pushed, each followed by a check,
                // so the trailing tokens still pass through the centre. With bufferMiddle 2, the
                // loop pushes two nulls and stops on the third pass.
                if (!fileIsDone)
                    if (tokenizer.GetNextToken(out word, out length, out location)) // got a token
                        buffer.Add(new Token_(word, location, length));
                    else
                    {
                        fileIsDone = true;
                        // Nothing was added on this pass, so the check is skipped.
                        continue;
                    }
                else if (middleCount++ >= bufferMiddle)
                    break; // no more tokens to add, and the buffer is full with last bufferMiddle tokens
                else 
                    buffer.Add(null); 

                CheckMiddleToken_(buffer, bufferMiddle, smallerDictionary, largerDictionary, matchedItems, dataItemId);
            }

        }

        private void CheckMiddleToken_(FifoBuffer<Token_> buffer, int bufferMiddle,
            TokenDictionary smallerDictionary, TokenDictionary largerDictionary,
            List<MatchedItem> matchedItems, int dataItemId)
        {
            Token_ middleToken = buffer[bufferMiddle];

            // Null padding and empty tokens are never matched.
            if (middleToken == null || middleToken.Length == 0)
                return;

            TokenPatternData middlePatternData = GetTokenPatternData_(middleToken.Word, smallerDictionary);

            if (middlePatternData == null)
                return; // not keyword in dictionary

            var adjacentTokens = new List<KeyValuePair<Token_, TokenPatternData>>();

            // Neighbours are all other slots in the window, on either side. A token near several
            // centre keywords is reported once for each of them.
            for (int i = 0; i < buffer.Count; i++)
                if (i != bufferMiddle)
                {
                    Token_ adjacentToken = buffer[i];

                    if (adjacentToken == null || adjacentToken.Length == 0)
                        continue;

                    TokenPatternData adjacentTokenPatternData = GetTokenPatternData_(adjacentToken.Word, largerDictionary);

                    if (adjacentTokenPatternData != null)
                    {
                        // The neighbour weight is the larger of the two weights halved, rounding
                        // up. Weights 7 and 4 give (7+1)/2 = 4, and weights 6 and 3 give 7/2 = 3.
                        // The value is carried as a string in the copied TokenPatternData and read
                        // back through PublicInfo below.
                        int newPublicInfoPercentage = (Math.Max(adjacentTokenPatternData.Weight, middlePatternData.Weight) + 1) / 2; // round up if needed
                        adjacentTokens.Add(new KeyValuePair<Token_, TokenPatternData>(adjacentToken, new TokenPatternData(adjacentTokenPatternData.Pattern, adjacentTokenPatternData.ItemId, newPublicInfoPercentage.ToString(), adjacentTokenPatternData.RuleId, adjacentTokenPatternData.PredId)));
                    }
                }

            // A centre keyword with no neighbour from the other dictionary is not reported at all.
            if (adjacentTokens.Count == 0)
                return;

            // set middleToken in the middle
            MatchedItem middleMatchedItem = new MatchedItem(middlePatternData.ItemId, middlePatternData.Weight / 2, middlePatternData, dataItemId, middleToken.Word, middleToken.Length, new int[] { middleToken.Location });

            // The centre weight is halved with truncation, so 7 becomes 3. The centre item is
            // added before its neighbours.
            matchedItems.Add(middleMatchedItem);

            foreach (KeyValuePair<Token_, TokenPatternData> kvp in adjacentTokens)
            {
                MatchedItem adjacentMatchedItem = new MatchedItem(kvp.Value.ItemId, Convert.ToInt32(kvp.Value.PublicInfo), kvp.Value, dataItemId, kvp.Key.Word, kvp.Key.Length, new int[] { kvp.Key.Location });
                matchedItems.Add(adjacentMatchedItem);
            }
        }

        private TokenPatternData GetTokenPatternData_(string token, TokenDictionary dictionary)
        {
            IPattern value;

            if (!dictionary.TryGetValue(token, out value))
                return null;

            // Entries of another IPattern type count as absent.
            return value as TokenPatternData;
        }

        int ExtractDistance_(SearchInstruction si)
        {
            // Without a Distance argument the distance is 1. Convert.ToInt32 throws on non-numeric
            // text.
            if (!si.SearchArgument.ContainsKey("Distance"))
                return 1;

            return Convert.ToInt32(si.SearchArgument["Distance"]);
        }
    }
}
