/*
 * Escapes and unescapes characters that cannot appear in storage names by swapping each one for a
 * fixed "__...--" token taken from one shared table. Normal2EscapeChars turns each listed
 * character into its token, and Escape2NormalChars turns tokens back. For example, "a b/c" becomes
 * "a__nbsp--b__fslash--c" and then returns to "a b/c".
 */
using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.Utility.StructuredStorage
{
    public class SpecialCharactersConverter
    {

        /// <summary>
        /// Built from the table's keys on the first Normal2EscapeChars call and reused afterwards
        /// for the quick check.
        /// </summary>
        private static string _illegalChars;
        private static readonly Dictionary<char, string> IllegalCharachterReplacementMap = new Dictionary<char, string>()
        {
            {' ',  "__nbsp--"},
            {'/',  "__fslash--"},
            {':',  "__colon--"},
            {'|',  "__olav--"},
            {'(',  "__lp--"},
            {')',  "__rp--"},
            {'[',  "__lsb--"},
            {']',  "__rsb--"},
            {'{',  "__lb--"},
            {'}',  "__rb--"},
            {'<',  "__lt--"},
            {'>',  "__gt--"},
            {'&',  "__amp--"},
            {'"',  "__quot--"},
            {'\'', "__apos--"}
        };

        public static string Escape2NormalChars(string sourceArg)
        {
            string retString = sourceArg;
            // Each token is replaced wherever it occurs, one table entry at a time. The Contains
            // check only skips entries that have nothing to replace.
            foreach (var kvp in IllegalCharachterReplacementMap)
            {
                if (retString.Contains(kvp.Value))
                {
                    retString = retString.Replace(kvp.Value, kvp.Key.ToString());
                }
            }
            return retString;
        }

        public static string Normal2EscapeChars(string source)
        {
            // A null input is passed through unchanged.
            if (source == null) return source;

            if (_illegalChars == null)
            {
                _illegalChars = String.Empty;
                foreach (var kvp in IllegalCharachterReplacementMap)
                {
                    _illegalChars += kvp.Key.ToString();
                }
            }
            // When none of the listed characters occurs, the input instance itself is returned and
            // no new string is built.
            if (source.IndexOfAny(_illegalChars.ToCharArray()) == -1)
            {
                return source;
            }
            else
            {
                string dest = String.Empty;
                foreach (char c in source)
                {
                    if (IllegalCharachterReplacementMap.ContainsKey(c))
                    {
                        string s = IllegalCharachterReplacementMap[c];
                        dest += s;
                    }
                    else
                    {
                        dest += c.ToString();
                    }
                }
                return dest;
            }
        }
    }
}
