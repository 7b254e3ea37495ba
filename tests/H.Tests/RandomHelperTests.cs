/*
 * Checks RandomHelper's number, character and shuffle helpers. Many calls are repeated in loops,
 * and the asserts cover only ranges, counts, distinctness and membership, since exact values vary
 * from run to run. The asserted bounds show that upper limits are exclusive for the integer forms
 * and inclusive for NextChar.
 */
using System.Linq;
using Xunit;

namespace H.Tests
{
    public class RandomHelperTests
    {
        [Fact]
        public void NextFamilyStaysWithinItsBounds()
        {
            for (int i = 0; i < 200; i++)
            {
                // Next(5) stays in 0..4 and Next(3, 6) in 3..5, so the upper bound is never
                // returned.
                Assert.InRange(RandomHelper.Next(5), 0, 4);
                Assert.InRange(RandomHelper.Next(3, 6), 3, 5);
                Assert.InRange(RandomHelper.Next(), 0, int.MaxValue - 1);
                // 0.9999999999 serves as the upper limit to check that the value stays below 1.
                Assert.InRange(RandomHelper.NextDouble(), 0.0, 0.9999999999);
            }
            byte[] buffer = new byte[64];
            RandomHelper.NextBytes(buffer);
            // All 64 bytes staying zero is practically impossible, so one non-zero byte shows the
            // buffer was filled.
            Assert.Contains(buffer, b => b != 0);
        }

        [Fact]
        public void GetRandomValuesGivesThatManyDigits()
        {
            // The argument is the length of the string, and every character must be a digit.
            string value = RandomHelper.GetRandomValues(12);
            Assert.Equal(12, value.Length);
            Assert.True(value.All(char.IsDigit));
        }

        [Fact]
        public void GetNotEquesArrayGivesDistinctValuesInRange()
        {
            for (int i = 0; i < 200; i++)
            {
                // Six distinct values drawn from 1..7, because 8 is excluded.
                int[] values = RandomHelper.GetNotEquesArray(1, 8, 6);
                Assert.Equal(6, values.Distinct().Count());
                Assert.All(values, v => Assert.InRange(v, 1, 7));
                // Asking for five distinct values from 0..4 must return a permutation of all five.
                Assert.Equal(new[] { 0, 1, 2, 3, 4 }, RandomHelper.GetNotEquesArray(0, 5, 5).OrderBy(v => v));
            }
            Assert.Single(RandomHelper.GetNotEquesArray(1, 8, 0));
        }

        [Fact]
        public void NextWithExcludedNumbersNeverReturnsThem()
        {
            for (int i = 0; i < 100; i++)
            {
                // As the asserts read it, this asks for five values in 0..9 with 5 and 3 excluded,
                // and neither ever appears.
                int[] values = RandomHelper.Next(0, 10, 5, 5, 3);
                Assert.Equal(5, values.Length);
                Assert.All(values, v => { Assert.InRange(v, 0, 9); Assert.NotEqual(3, v); Assert.NotEqual(5, v); });
                // Here 4 is excluded from 0..9; the number of values is not asserted.
                Assert.All(RandomHelper.Next(0, 10, 3, 4), v => { Assert.InRange(v, 0, 9); Assert.NotEqual(4, v); });
                Assert.All(RandomHelper.Next(1, 5, 3), v => Assert.InRange(v, 1, 4));
            }
            // Each call draws one value from 0..9 with 5 and 3 excluded. Over 100 calls 6 turns up
            // unless every draw avoided it, a chance of about (7/8)^100, so excluding numbers does
            // not shut out the others.
            Assert.Contains(6, Enumerable.Range(0, 100).SelectMany(i => RandomHelper.Next(0, 10, 1, 5, 3)));
        }

        [Fact]
        public void NextCharAndNextLetterStringStayInTheRangeEitherWayRound()
        {
            for (int i = 0; i < 100; i++)
            {
                Assert.InRange(RandomHelper.NextChar('c', 'f'), 'c', 'f');
                // Reversed bounds give the same inclusive range.
                Assert.InRange(RandomHelper.NextChar('f', 'c'), 'c', 'f');
            }
            string word = RandomHelper.NextLetterString('a', 'b', 30);
            Assert.Equal(30, word.Length);
            Assert.True(word.All(c => c == 'a' || c == 'b'));
        }

        [Fact]
        public void ShufflesArePermutationsAndBadIndexesChangeNothing()
        {
            int[] source = Enumerable.Range(0, 15).ToArray();
            int[] shuffled = (int[])source.Clone();
            RandomHelper.DotNotSort(ref shuffled);
            // Sorting the shuffled array must give back the source, proving it is a permutation.
            Assert.Equal(source, shuffled.OrderBy(i => i));
            RandomHelper.RandomSort(ref shuffled);
            Assert.Equal(source, shuffled.OrderBy(i => i));
            int[] kept = (int[])source.Clone();
            // Index 15 is past the last element, -1 is negative, and (3, 3) names the same index
            // twice; none of them may change the array.
            RandomHelper.RandomSort(ref kept, 1, 15);
            RandomHelper.RandomSort(ref kept, -1, 2);
            RandomHelper.RandomSort(ref kept, 3, 3);
            Assert.Equal(source, kept);
            RandomHelper.RandomSort(ref kept, 0, 1);
            // Indexes 0 and 1 swap the first two elements and leave the rest, giving 1, 0, 2, 3.
            Assert.Equal(new[] { 1, 0, 2, 3 }, kept.Take(4));
        }
    }
}
