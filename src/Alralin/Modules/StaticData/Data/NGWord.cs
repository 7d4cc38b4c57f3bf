/*
 * Holds entries of a word list and provides helpers that test or mask text against the list from
 * StaticDataManager. Input and words are compared after NFKC normalization and invariant
 * lowercasing, so full-width, compatibility and case variants match. Sanitize first finds the
 * matching words, then locates them in a normalized copy whose index maps lead back to the
 * original text.
 */
#region --- Using Directives ---

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using Alralin.Modules.Managers;

using Newtonsoft.Json;

using Alralin.Modules.Data.interfaces;
using System.Text.RegularExpressions;

#endregion

namespace Alralin.Modules.StaticData.Data
{
	[System.Serializable]
	public class NGWord : INGWord
	{
		#region - Properties -

		[JsonProperty(PropertyName = "id")]
		public int Id { get; private set; }
		[JsonProperty(PropertyName = "text")]
		public string Text { get; private set; }
		[JsonProperty(PropertyName = "description")]
		public string Description { get; private set; }

		#endregion


		#region - Methods -

		public override string ToString()
		{
			return string.Format("[NGWord Id:{0}, Text:{1}]", Id, Text.First());
		}

		#endregion
	}


    public static class NGWordHelpers
    {
        /// <summary>
        /// Returns true as soon as one normalized word is a substring of the normalized input;
        /// FirstOrDefault yields null when no word matches.
        /// </summary>
        public static bool Contains(string str)
        {
            var words = StaticDataManager.Instance.GetNGWords();

            var normalized = Normalize(str);

            var match = words.FirstOrDefault(i => normalized.Contains(Normalize(i)));

            return !string.IsNullOrEmpty(match);
        }

        /// <summary>
        /// Masks every occurrence of each matched word with one replacer per character, so the
        /// string keeps its length when the replacer is a single character. Positions are found in
        /// the normalized text and mapped back to the original characters.
        /// </summary>
        public static string Sanitize(string str, string replacer = "*")
        {
            var matches = GetMatches(str);

            var starts = new List<int>();
            var ends = new List<int>();
            var normalized = NormalizeWithMap(str, starts, ends);

            foreach (var match in matches)
            {
                var word = Normalize(match);
                if (word.Length == 0) continue;

                // IndexOfAll escapes the word for Regex, so its characters match literally, and
                // reports non-overlapping matches from left to right, so "aa" in "aaa" is found
                // only at index 0.
                var indexes = normalized.IndexOfAll(word);

                foreach (var index in indexes)
                {
                    // The element maps turn normalized indexes into original ones. For example,
                    // the ligature "ﬁ" normalizes to "fi", both characters map to start 0 and end
                    // 1, so a match on "fi" masks one original character.
                    var start = starts[index];
                    var length = ends[index + word.Length - 1] - start;
                    var repeated = string.Concat(Enumerable.Repeat(replacer, length).ToArray());

                    str = str.Remove(start, length).Insert(start, repeated);
                }
            }

            return str;
        }

        static List<string> GetMatches(string str)
        {
            var words = StaticDataManager.Instance.GetNGWords();

            var normalized = Normalize(str);

            var matches = words.Where(i => normalized.Contains(Normalize(i))).ToList();

            return matches;
        }

        static IEnumerable<int> IndexOfAll(this string sourceString, string subString)
        {
            return from Match match in Regex.Matches(sourceString, Regex.Escape(subString)) select match.Index;
        }

        static string Normalize(string text)
        {
            return text.Normalize(NormalizationForm.FormKC).ToLowerInvariant();
        }

        /// <summary>
        /// Walks the text by text element so surrogate pairs and combining sequences stay together,
        /// and normalizes each element on its own. For every output character it records where that
        /// character's element starts and ends in the original, so both lists always match the
        /// returned string in length.
        /// </summary>
        static string NormalizeWithMap(string text, List<int> starts, List<int> ends)
        {
            var builder = new StringBuilder();
            var elements = StringInfo.GetTextElementEnumerator(text);
            while (elements.MoveNext())
            {
                var element = elements.GetTextElement();
                var normalizedElement = Normalize(element);
                for (int i = 0; i < normalizedElement.Length; i++)
                {
                    starts.Add(elements.ElementIndex);
                    ends.Add(elements.ElementIndex + element.Length);
                }
                builder.Append(normalizedElement);
            }
            return builder.ToString();
        }
    }
}
