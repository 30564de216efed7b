/*
 * Tests a text value against a find pattern built from one of six match modes and, when asked,
 * performs the replacement. TryMatch turns every mode into a .NET regular expression, runs
 * Regex.IsMatch, and outside Find export mode runs Regex.Replace with the same pattern and
 * options. EscapeAsPattern separately turns a wildcard string into a pattern anchored at both
 * ends.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

public sealed class TextMatcher {
    public TextMatcher() {
    }

    /// <summary>
    /// Example: "a*b?" escapes to "a\*b\?" and becomes "^a.*b.$", so the whole text must match.
    /// </summary>
    public static string EscapeAsPattern(string text) {
        return "^" + Regex.Escape(text).Replace("\\*", ".*").Replace("\\?", ".") + "$";
    }

    public static bool TryMatch(string strText, string strFind, string strReplace, MatchMode SearchType, bool MatchCase, bool WholeWord, bool MatchAll, out string strResult, ExportMode ReplaceType) {
        string strNewFind = string.Empty;
        string strNewReplace = string.Empty;
        RegexOptions options = RegexOptions.None;
        switch (SearchType) {
            case MatchMode.Wildcards:
                strNewFind = strFind;
                // The loop repeats because one pass can leave double stars: "a***b" becomes "a**b"
                // and then "a*b".
                while (strNewFind.Contains("**")) {
                    strNewFind = strNewFind.Replace("**", "*");
                }

                // "?" becomes ".", so a lone star matches any non-empty value.
                if (strNewFind == "*" && !string.IsNullOrEmpty(strText)) {
                    strNewFind = "?";
                }

                // Example: "a?c*" escapes to "a\?c\*" and becomes "a.c.*".
                strNewFind = Regex.Escape(strNewFind).Replace(Regex.Escape("?"), ".").Replace(Regex.Escape("*"), ".*");
                strNewReplace = strReplace;
                if (!MatchCase) {
                    options = options | RegexOptions.IgnoreCase;
                }

                // MatchAll anchors both ends and takes priority, so WholeWord is not applied when
                // MatchAll is set.
                if (MatchAll) {
                    strNewFind = "^" + strNewFind + "$";
                } else if (WholeWord) {
                    strNewFind = "\\b" + strNewFind + "\\b";
                }

                break;
            case MatchMode.Normal:
            case MatchMode.StartsWith:
            case MatchMode.EndsWith:
            case MatchMode.Contains:
                // Normal and Contains give the same unanchored literal pattern; StartsWith adds ^
                // and EndsWith adds $. Example: "a.b" with EndsWith becomes "a\.b$".
                strNewFind = (SearchType == MatchMode.StartsWith ? "^" : "") + Regex.Escape(strFind) + (SearchType == MatchMode.EndsWith ? "$" : "");
                strNewReplace = strReplace;
                if (!MatchCase) {
                    options = options | RegexOptions.IgnoreCase;
                }

                if (MatchAll) {
                    strNewFind = "^" + strNewFind + "$";
                } else if (WholeWord) {
                    strNewFind = "\\b" + strNewFind + "\\b";
                }

                break;
            case MatchMode.RegularExpression:
                // The pattern is used as given and MatchAll and WholeWord are ignored; an invalid
                // pattern makes Regex.IsMatch throw ArgumentException.
                strNewFind = strFind;
                strNewReplace = strReplace;
                if (!MatchCase) {
                    options = options | RegexOptions.IgnoreCase;
                }

                break;
        }

        if (Regex.IsMatch(strText, strNewFind, options)) {
            // In Find mode any match returns true with a null result and no replacement.
            if (ReplaceType == ExportMode.Find) {
                strResult = null;
                return true;
            }

            // The replacement text reaches Regex.Replace unescaped, so $ sequences in it act as
            // substitutions in every mode. A true return needs the text to change: replacing "a"
            // with "a" matches but returns false.
            strResult = Regex.Replace(strText, strNewFind, strNewReplace, options);
            return strText != strResult;
        }

        strResult = null;
        return false;
    }

    public enum MatchMode { Normal, StartsWith, EndsWith, Contains, Wildcards, RegularExpression }
}
