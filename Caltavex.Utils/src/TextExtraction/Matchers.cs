using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Caltavex.Utils.TextExtraction
{
    /// <summary>
    /// One place of the text where patterns matched.
    /// </summary>
    public interface IMatch
    {
        /// <summary>The patterns that matched here.</summary>
        IList<IPattern> Patterns { get; }

        /// <summary>The character offset of the match in the text.</summary>
        int GlobalIndex { get; }

        /// <summary>The number of characters matched.</summary>
        int Length { get; }
    }

    /// <summary>
    /// Finds patterns in the text of its tokenizer.
    /// </summary>
    public interface IMatcher
    {
        /// <summary>Sets the patterns to find.</summary>
        void SetPatterns(IEnumerable<IPattern> patterns);

        /// <summary>Scans the text of a file.</summary>
        void SetFileToScan(string path, Encoding encoding);

        /// <summary>Scans a text.</summary>
        void SetTextToScan(string text);

        /// <summary>The next match, in text order, or null when there is none left.</summary>
        IMatch GetNextMatch();
    }

    /// <summary>
    /// The base of the matchers: scans the tokenizer's current text (set through the matcher or
    /// the tokenizer itself) and hands out its matches in order.
    /// </summary>
    public abstract class BaseMatcher : IMatcher
    {
        private sealed class Match_ : IMatch
        {
            public IList<IPattern> Patterns { get; set; }
            public int GlobalIndex { get; set; }
            public int Length { get; set; }
            public string Text;
            public override string ToString() { return Text; }
        }

        private readonly Queue<IMatch> matches_ = new Queue<IMatch>();
        private int generation_ = -1;

        /// <summary>Creates the matcher over the tokenizer.</summary>
        protected BaseMatcher(CBCTokenizer tokenizer)
        {
            if (tokenizer == null) throw new ArgumentNullException("tokenizer");
            Tokenizer = tokenizer;
        }

        /// <summary>The tokenizer holding the text.</summary>
        protected CBCTokenizer Tokenizer { get; private set; }

        /// <summary>Sets the patterns to find.</summary>
        public abstract void SetPatterns(IEnumerable<IPattern> patterns);

        /// <summary>Scans the text of a file.</summary>
        public void SetFileToScan(string path, Encoding encoding)
        {
            Tokenizer.SetFileToTokenize(path, encoding);
        }

        /// <summary>Scans a text.</summary>
        public void SetTextToScan(string text)
        {
            Tokenizer.SetTextToTokenize(text);
        }

        /// <summary>The next match, or null.</summary>
        public IMatch GetNextMatch()
        {
            if (generation_ != Tokenizer.Generation)
            {
                generation_ = Tokenizer.Generation;
                matches_.Clear();
                Tokenizer.Rewind();
                foreach (IMatch m in FindAll().OrderBy(m => m.GlobalIndex)) matches_.Enqueue(m);
            }
            return matches_.Count > 0 ? matches_.Dequeue() : null;
        }

        /// <summary>Finds every match in the tokenizer's text.</summary>
        protected abstract IEnumerable<IMatch> FindAll();

        /// <summary>Makes a match of the text between the offsets.</summary>
        protected IMatch CreateMatch(IList<IPattern> patterns, int start, int end)
        {
            return new Match_ { Patterns = patterns, GlobalIndex = start, Length = end - start, Text = Tokenizer.Text.Substring(start, end - start) };
        }
    }

    /// <summary>
    /// Finds keyword patterns, each a sequence of tokens (words), through a trie of tokens.
    /// </summary>
    public class TrieMatcher : BaseMatcher
    {
        private sealed class Node_
        {
            public readonly Dictionary<string, Node_> Next;
            public readonly List<IPattern> Patterns = new List<IPattern>();
            public Node_(StringComparer comparer) { Next = new Dictionary<string, Node_>(comparer); }
        }

        private readonly StringComparer comparer_ = StringComparer.Ordinal;
        private readonly bool acceptAlternativeTokensAfter_;
        private Node_ root_;

        /// <summary>
        /// Creates the matcher (tokens match in the same case); with 'acceptAlternativeTokensAfter'
        /// a match is followed on to the longer patterns that go on with further tokens, otherwise
        /// only the shortest pattern matching from a token is taken.
        /// </summary>
        public TrieMatcher(CBCTokenizer tokenizer, bool acceptAlternativeTokensAfter) : base(tokenizer)
        {
            acceptAlternativeTokensAfter_ = acceptAlternativeTokensAfter;
            root_ = new Node_(comparer_);
        }

        /// <summary>Builds the trie of the patterns' tokens.</summary>
        public override void SetPatterns(IEnumerable<IPattern> patterns)
        {
            root_ = new Node_(comparer_);
            CBCTokenizer split = new CBCTokenizer(Tokenizer.Types, 1024);
            foreach (IPattern pattern in patterns)
            {
                split.SetTextToTokenize(pattern.Pattern);
                Node_ node = root_;
                string word;
                int length, location;
                while (split.GetNextToken(out word, out length, out location))
                {
                    Node_ next;
                    if (!node.Next.TryGetValue(word, out next)) node.Next[word] = next = new Node_(comparer_);
                    node = next;
                }
                if (node != root_) node.Patterns.Add(pattern);
            }
        }

        /// <summary>Matches the trie from every token of the text.</summary>
        protected override IEnumerable<IMatch> FindAll()
        {
            List<KeyValuePair<string, int>> tokens = new List<KeyValuePair<string, int>>();
            string word;
            int length, location;
            while (Tokenizer.GetNextToken(out word, out length, out location)) tokens.Add(new KeyValuePair<string, int>(word, location));
            for (int i = 0; i < tokens.Count; i++)
            {
                Node_ node = root_;
                for (int j = i; j < tokens.Count && node.Next.TryGetValue(tokens[j].Key, out node); j++)
                {
                    if (node.Patterns.Count > 0)
                    {
                        yield return CreateMatch(node.Patterns, tokens[i].Value, tokens[j].Value + tokens[j].Key.Length);
                        if (!acceptAlternativeTokensAfter_) break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds numeric patterns: in a pattern '#' stands for any digit and every other character for
    /// itself (e.g. "####-####-####-####"). A match may not be part of a longer number.
    /// </summary>
    public class NumericDFAMatcher : BaseMatcher
    {
        private readonly List<KeyValuePair<Regex, IList<IPattern>>> patterns_ = new List<KeyValuePair<Regex, IList<IPattern>>>();

        /// <summary>Creates the matcher over the tokenizer's text.</summary>
        public NumericDFAMatcher(CBCTokenizer tokenizer) : base(tokenizer) { }

        /// <summary>Compiles the patterns.</summary>
        public override void SetPatterns(IEnumerable<IPattern> patterns)
        {
            patterns_.Clear();
            foreach (IGrouping<string, IPattern> group in patterns.GroupBy(p => p.Pattern))
            {
                string regex = @"(?<!\d)" + Regex.Escape(group.Key).Replace(@"\#", @"\d") + @"(?!\d)";
                patterns_.Add(new KeyValuePair<Regex, IList<IPattern>>(new Regex(regex, RegexOptions.Compiled), group.ToList()));
            }
        }

        /// <summary>Finds every pattern in the text.</summary>
        protected override IEnumerable<IMatch> FindAll()
        {
            foreach (KeyValuePair<Regex, IList<IPattern>> pattern in patterns_)
            {
                foreach (System.Text.RegularExpressions.Match m in pattern.Key.Matches(Tokenizer.Text))
                {
                    yield return CreateMatch(pattern.Value, m.Index, m.Index + m.Length);
                }
            }
        }
    }
}
