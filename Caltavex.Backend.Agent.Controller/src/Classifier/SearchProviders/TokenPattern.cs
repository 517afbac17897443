using System;
using System.Collections.Generic;
using Caltavex.Utils.TextExtraction;

namespace Caltavex.Backend.Agent.Controller.Classifier.SearchProviders
{
	/// <summary>
	/// Struct containing pattern (string) and "public" name provided
	/// by the client (can be an empty string)
	/// </summary>
	public class TokenPatternData : IPattern
	{
		#region Members
		string pattern_;
		/// <summary>
		/// May be empty but is stored as given; the constructor does not turn null into an empty
		/// string.
		/// </summary>
		string publicInfo_; // empty if no public name "tag" was provided
		long itemId_;
		long ruleId_;
		long predId_;
		#endregion


		/// <summary> C'tor </summary>
		/// <param name="pattern">literal string</param>
		/// <param name="publicInfo">public name "tag"</param>
		/// <param name="itemId">pattern source rule item id</param>
		/// <param name="ruleId">matching rule id</param>
		/// <param name="predId">predicate id</param>
		public TokenPatternData(string pattern, long itemId, string publicInfo, long ruleId, long predId)
		{
			// The arguments are stored as given with no null or range check; note that itemId
			// comes before publicInfo in the parameter list.
			pattern_ = pattern;
			itemId_ = itemId;
			publicInfo_ = publicInfo;
			ruleId_ = ruleId;
			predId_ = predId;
		}

		#region Properties
		/// <summary> Literal string </summary>
		public string Pattern { get { return pattern_; } }

		/// <summary> Public name "tag" of the token </summary>
		public string PublicInfo { get { return publicInfo_; } }

		/// <summary> Weight of the token, held in its public name "tag"; an empty tag counts as 0 </summary>
		public int Weight { get { return string.IsNullOrEmpty(publicInfo_) ? 0 : Convert.ToInt32(publicInfo_); } }

		/// <summary> Uniquely identifies the item containing the token </summary>
		public long ItemId { get { return itemId_; } }

		/// <summary> Uniquely identifies the rule containing the token </summary>
		public long RuleId { get { return ruleId_; } }

		/// <summary> Uniquely identifies the token predicate </summary>
		public long PredId { get { return predId_; } }
		#endregion
	}
	/// <summary>
	/// Represents an Token Dictionary in a pattern engine.
	/// </summary>
	public class TokenDictionary : IEnumerable<IPattern>
	{
		#region Members
		long dictionaryId_;
		long tokenPredId_;
		bool caseSensitive_;
		/// <summary>
		/// Keyed by pattern text, so two patterns with the same text (under the comparer) cannot
		/// both be held.
		/// </summary>
		Dictionary<string, IPattern> dictionary_; // string Key = pattern text
		#endregion

		/// <summary>
		/// Creates a new instance of <see cref="TokenDictionary"/>.
		/// </summary>
		public TokenDictionary(long dictionaryId, long tokenPredId, bool caseSensitive)
		{
			dictionaryId_ = dictionaryId;
			tokenPredId_ = tokenPredId;
			caseSensitive_ = caseSensitive;

			// The comparer fixes how keys match for the whole life of the dictionary: with case
			// sensitivity off, "Secret" and "SECRET" are the same key, so adding both throws.
			StringComparer c = caseSensitive_ ? StringComparer.InvariantCulture : StringComparer.InvariantCultureIgnoreCase;
			dictionary_ = new Dictionary<string, IPattern>(c);
		}
		#region Properties
		/// <summary>
		/// Gets the unique id of this token dictionary.
		/// </summary>
		public long DictionaryId { get { return dictionaryId_; } }
		/// <summary>
		/// Gets the unique id of the token predicate object.
		/// </summary>
		public long TokenPredicateId { get { return tokenPredId_; } }
		/// <summary>
		/// Associates a new <see cref="IPattern"/> instance with the specified token and adds them to the token dictionary.
		/// </summary>
		/// <param name="pattern">The object used to search for a certain token</param>
		public void Add(IPattern pattern)
		{
			// Dictionary.Add throws on a duplicate pattern text and on a null Pattern; use the
			// indexer to overwrite an entry instead.
			dictionary_.Add(pattern.Pattern, pattern);
		}
		/// <summary>
		/// Determines whether the token dictionary contains the specified token.
		/// </summary>
		/// <param name="pattern">
		/// The token to locate in this token dictionary.
		/// </param>
		/// <returns></returns>
		public bool ContainsPattern(string pattern)
		{
			return dictionary_.ContainsKey(pattern);
		}
		/// <summary>
		/// Gets an <see cref="ICollection{T}"/> containing all the patterns in the dictionary.
		/// </summary>
		public ICollection<string> Patterns
		{
			// A live view of the keys, not a copy; it reflects later Add, Remove or Clear calls.
			get { return dictionary_.Keys; }
		}
		/// <summary>
		/// Gets an <see cref="ICollection{T}"/> containing all the tagged patterns in the dictionary.
		/// </summary>
		public ICollection<IPattern> TaggedPatterns
		{
			get { return dictionary_.Values; }
		}
		/// <summary>
		/// Removes the specified pattern for a token.
		/// </summary>
		/// <param name="pattern">
		/// The token to remove.
		/// </param>
		/// <returns></returns>
		public bool Remove(string pattern)
		{
			return dictionary_.Remove(pattern);
		}
		/// <summary>
		/// Attempts to get the value associated with the specified token.
		/// </summary>
		/// <param name="pattern">
		/// A token value to locate in the dictionary.
		/// </param>
		/// <param name="taggedPattern">
		/// When this method returns, contains the pattern object from the dictionary if the token is found, else null.
		/// </param>
		/// <returns>
		/// True if the dictionary contains an element with the specified token; otherwise, false.
		/// </returns>
		public bool TryGetValue(string pattern, out IPattern taggedPattern)
		{
			return dictionary_.TryGetValue(pattern, out taggedPattern);
		}
		/// <summary>
		/// Gets or sets the object associated with the specified pattern.
		/// </summary>
		/// <param name="pattern"></param>
		/// <returns></returns>
		public IPattern this[string pattern]
		{
			get
			{
				// Throws KeyNotFoundException when the pattern is absent; use TryGetValue when
				// absence is expected.
				return dictionary_[pattern];
			}
			set
			{
				// Adds or replaces without throwing; the key given here is not checked against
				// value.Pattern.
				dictionary_[pattern] = value;
			}
		}
		/// <summary>
		/// Removes all the tokens from the dictionary.
		/// </summary>
		public void Clear()
		{
			dictionary_.Clear();
		}
		/// <summary>
		/// Gets the number of tokens in the dictionary.
		/// </summary>
		public int Count
		{
			get { return dictionary_.Count; }
		}
		#endregion


		#region IEnumerable members
		/// <summary>
		/// Implementation of <see cref="System.Collections.IEnumerable.GetEnumerator()"/>.
		/// </summary>
		/// <returns><see cref="System.Collections.IEnumerator"/> instance.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Both enumerators yield values only, in the dictionary's own order; changing the
			// dictionary during enumeration throws.
			foreach (IPattern tokenPattern in dictionary_.Values)
			{
				yield return tokenPattern;
			}
		}

		/// <summary>
		/// Implementation of <see cref="IEnumerable{T}"/> for <see cref="TokenDictionary"/>.
		/// </summary>
		/// <returns><see cref="IEnumerator{T}"/> instance.</returns>
		IEnumerator<IPattern> IEnumerable<IPattern>.GetEnumerator()
		{
			foreach (IPattern tokenPattern in dictionary_.Values)
			{
				yield return tokenPattern;
			}
		}
		#endregion
	}
}
