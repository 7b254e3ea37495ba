/*
 * Checks StringHelper's prefix and suffix matching and removal, truncation to a length cap with a
 * marker, and splitting by a separator string or into fixed-size chunks joined by a separator.
 * Each fact compares literal inputs with literal expected strings, so these values define the
 * behaviour a change must keep.
 */
using Xunit;

namespace H.Tests
{
    public class StringHelperTests
    {
        [Fact]
        public void PrefixAndPostfixMatchOneOrAnyOfSeveral()
        {
            Assert.True(StringHelper.AdaptPrefix("abcdef", "abc"));
            Assert.False(StringHelper.AdaptPrefix("ab", "abc"));
            // With several candidates one match is enough: the long candidate fails, but "ab"
            // matches.
            Assert.True(StringHelper.AdaptPrefix("abcdef", "xyz-long-prefix", "ab"));
            // Neither "b" nor "c" begins "abcdef", so a candidate that occurs later in the string
            // does not count.
            Assert.False(StringHelper.AdaptPrefix("abcdef", "b", "c"));
            Assert.True(StringHelper.AdaptPostfix("abcdef", "def"));
            Assert.False(StringHelper.AdaptPostfix("ef", "def"));
            Assert.True(StringHelper.AdaptPostfix("abcdef", "x", "ef"));
            Assert.False(StringHelper.AdaptPostfix("abcdef", "x", "e"));
        }

        [Fact]
        public void RemoveStartAndRemoveEndTakeOffOnlyAMatchingAffix()
        {
            Assert.Equal("def", StringHelper.RemoveStart("abcdef", "abc"));
            // "bc" occurs inside the string but not at its start, so the input comes back
            // unchanged.
            Assert.Equal("abcdef", StringHelper.RemoveStart("abcdef", "bc"));
            Assert.Equal("abc", StringHelper.RemoveEnd("abcdef", "def"));
            Assert.Equal("abcdef", StringHelper.RemoveEnd("abcdef", "de"));
        }

        [Fact]
        public void GetFirstAndLastStringCutWithTheMarkerOnlyWhenTooLong()
        {
            // A cap of 6 with a 3-character marker keeps 6 - 3 = 3 leading characters, so the
            // result is exactly as long as the cap.
            Assert.Equal("abc...", StringHelper.GetFirstString("abcdefgh", 6, "..."));
            Assert.Equal("ab", StringHelper.GetFirstString("ab", 6, "..."));
            // When the cap is smaller than the marker, only the marker comes back, even though it
            // is longer than the cap.
            Assert.Equal("...", StringHelper.GetFirstString("abcdefgh", 2, "..."));
            // The mirror case keeps the last 6 - 3 = 3 characters and puts the marker in front.
            Assert.Equal("...fgh", StringHelper.GetLastString("abcdefgh", 6, "..."));
            Assert.Equal("ab", StringHelper.GetLastString("ab", 6, "..."));
        }

        [Fact]
        public void SplitStringKeepsEmptyPieces()
        {
            // Adjacent separators give an empty middle piece instead of being merged.
            Assert.Equal(new[] { "a", "", "b" }, StringHelper.SplitString("a,,b", ","));
            // A multi-character separator is matched as a whole.
            Assert.Equal(new[] { "a", "b" }, StringHelper.SplitString("a<>b", "<>"));
        }

        [Fact]
        public void SplitStringPutsTheShortChunkLastAndSplitStringOfFirst()
        {
            // Ten characters in chunks of 4 give 4 + 4 + 2, with the short chunk last and no
            // separator after it.
            Assert.Equal("abcd|efgh|ij", StringHelper.SplitString("abcdefghij", "|", 4));
            Assert.Equal("abcd|efgh", StringHelper.SplitString("abcdefgh", "|", 4));
            // A string no longer than one chunk comes back with no separator.
            Assert.Equal("abc", StringHelper.SplitString("abc", "|", 4));
            // SplitStringOf puts the short chunk first instead: 10 mod 4 = 2 leading characters,
            // then full chunks.
            Assert.Equal("ab|cdef|ghij", StringHelper.SplitStringOf("abcdefghij", "|", 4));
            Assert.Equal("abcd|efgh", StringHelper.SplitStringOf("abcdefgh", "|", 4));
            Assert.Equal("abc", StringHelper.SplitStringOf("abc", "|", 4));
        }
    }
}
