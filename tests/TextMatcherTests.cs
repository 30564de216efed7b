/*
 * Drives TextMatcher.TryMatch through each match mode and option. In Replace export mode the out
 * result holds the replaced text, while Find mode reports the same match with a null result.
 */
using Xunit;
using static TextMatcher;

public class TextMatcherTests
{
    /// <summary>
    /// A null expected value means no match. For example, Normal treats the dot literally, so a.c
    /// matches xa.cx but not abc. StartsWith replaces only the leading ab of abab, and a lone *
    /// turns abc into ZZZ.
    /// </summary>
    [Theory]
    [InlineData(MatchMode.Normal, "a.c", "xa.cx", "xZx")]
    [InlineData(MatchMode.Normal, "a.c", "abc", null)]
    [InlineData(MatchMode.StartsWith, "ab", "abab", "Zab")]
    [InlineData(MatchMode.StartsWith, "ab", "cab", null)]
    [InlineData(MatchMode.EndsWith, "ab", "abab", "abZ")]
    [InlineData(MatchMode.EndsWith, "ab", "abc", null)]
    [InlineData(MatchMode.Contains, "b", "abc", "aZc")]
    [InlineData(MatchMode.Contains, "(", "a(b", "aZb")]
    [InlineData(MatchMode.Wildcards, "a?c*", "abcd", "Z")]
    [InlineData(MatchMode.Wildcards, "*", "abc", "ZZZ")]
    [InlineData(MatchMode.RegularExpression, "[0-9]+", "a12b3", "aZbZ")]
    public void EachModeFindsAndReplaces(MatchMode mode, string find, string text, string expected)
    {
        string result;
        Assert.Equal(expected != null, TryMatch(text, find, "Z", mode, false, false, false, out result, ExportMode.Replace));
        Assert.Equal(expected, result);
        Assert.Equal(expected != null, TryMatch(text, find, "Z", mode, false, false, false, out result, ExportMode.Find));
        Assert.Null(result);
    }

    /// <summary>
    /// Each option narrows a Normal search: whole word rejects cat inside concat, and match all
    /// needs the whole text to equal the find string.
    /// </summary>
    [Theory]
    [InlineData("Oslo", "oslo", true, false, false, false)]
    [InlineData("Oslo", "OSLO", false, false, false, true)]
    [InlineData("cat", "concat cat", false, true, false, true)]
    [InlineData("cat", "concat", false, true, false, false)]
    [InlineData("cat", "cat food", false, false, true, false)]
    [InlineData("cat", "cat", false, false, true, true)]
    public void CaseWholeWordAndMatchAllNarrowTheMatch(string find, string text, bool matchCase, bool wholeWord, bool matchAll, bool matches)
    {
        string result;
        Assert.Equal(matches, TryMatch(text, find, null, MatchMode.Normal, matchCase, wholeWord, matchAll, out result, ExportMode.Find));
    }

    [Fact]
    public void AReplacementThatChangesNothingReturnsFalse()
    {
        string result;
        // Replacing b with b leaves the text unchanged, which is expected to count as no match.
        Assert.False(TryMatch("abc", "b", "b", MatchMode.Normal, false, false, false, out result, ExportMode.Replace));
    }
}
