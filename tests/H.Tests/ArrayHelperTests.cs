/*
 * Tests pin down how ArrayHelper's static helpers resize, filter, remove from, join and shuffle
 * arrays. They cover which value each RegulateArrayLeng overload pads with and which overload
 * accepts a null array. They also show that the filters return new arrays, while the Remove
 * variants replace the caller's variable through ref. The assembly attribute below turns off
 * parallel runs, so every test class in this assembly runs one after another.
 */
using System;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace H.Tests
{
    public class ArrayHelperTests
    {
        [Fact]
        public void RegulateArrayLengCutsLongArraysAndPadsShortOnesWithEachOverloadsDefault()
        {
            Assert.Equal(new[] { 1, 2 }, ArrayHelper.RegulateArrayLeng(new[] { 1, 2, 3 }, 2));
            Assert.Equal(new[] { 1, 0, 0 }, ArrayHelper.RegulateArrayLeng(new[] { 1 }, 3));
            Assert.Equal(new[] { 1, 9, 9 }, ArrayHelper.RegulateArrayLeng(new[] { 1 }, 3, 9));
            // The nullable int overload pads with null but the nullable decimal one pads with 0m,
            // so the pad value depends on the overload picked, not only on the element type.
            Assert.Equal(new int?[] { 1, null }, ArrayHelper.RegulateArrayLeng(new int?[] { 1 }, 2));
            Assert.Equal(new decimal?[] { 1m, 0m }, ArrayHelper.RegulateArrayLeng(new decimal?[] { 1m }, 2));
            Assert.Equal(new[] { 1m, 0m }, ArrayHelper.RegulateArrayLeng(new[] { 1m }, 2));
            // Without a type argument a string array pads with an empty string. Naming <string>
            // explicitly, as the last assertion does, reaches an overload that pads with null.
            Assert.Equal(new[] { "a", "" }, ArrayHelper.RegulateArrayLeng(new[] { "a" }, 2));
            Assert.Equal(new object[] { 1, null }, ArrayHelper.RegulateObjectArrayLeng(new object[] { 1 }, 2));
            Assert.Equal(new object[] { 1, "x" }, ArrayHelper.RegulateObjectArrayLeng(new object[] { 1 }, 2, "x"));
            Assert.Equal(new[] { 'a', 'z' }, ArrayHelper.RegulateArrayLeng(new[] { 'a' }, 2, 'z'));
            Assert.Equal(new[] { "a", null }, ArrayHelper.RegulateArrayLeng<string>(new[] { "a" }, 2));
        }

        [Fact]
        public void OnlyTheDecimalOverloadTakesANullArray()
        {
            // A null decimal array comes back as a new array holding only the fill value, here two
            // 5m. The int overload throws NullReferenceException instead.
            Assert.Equal(new[] { 5m, 5m }, ArrayHelper.RegulateArrayLeng((decimal[])null, 2, 5m));
            Assert.Throws<NullReferenceException>(() => ArrayHelper.RegulateArrayLeng((int[])null, 2));
        }

        [Fact]
        public void ForIndexFilterDropsTheGivenAscendingIndexes()
        {
            object[] items = { "a", "b", "c", "d", "e" };
            // Indexes 1 and 3 drop "b" and "d". An empty index list gives back the same items.
            Assert.Equal(new object[] { "a", "c", "e" }, ArrayHelper.ForIndexFilter(items, new[] { 1, 3 }));
            Assert.Equal(items, ArrayHelper.ForIndexFilter(items, new int[0]));
            int[] numbers = { 1, 2, 3 };
            // Indexes are passed as params and the variable is replaced through ref: removing 0
            // and 2 from {1, 2, 3} leaves {2}.
            ArrayHelper.ForIndexRemove(ref numbers, 0, 2);
            Assert.Equal(new[] { 2 }, numbers);
            ArrayHelper.ForIndexRemove(ref items, 4);
            Assert.Equal(new object[] { "a", "b", "c", "d" }, items);
        }

        [Fact]
        public void ForObjectFilterDropsEqualItemsAndNullsWhenANullIsGiven()
        {
            object[] items = { 1, null, "x", 1, 2 };
            // Filtering out 1 removes both 1s but keeps the null. Adding null to the filter list
            // drops the null as well.
            Assert.Equal(new object[] { null, "x", 2 }, ArrayHelper.ForObjectFilter(items, new object[] { 1 }));
            Assert.Equal(new object[] { "x", 2 }, ArrayHelper.ForObjectFilter(items, new object[] { null, 1 }));
            string[] words = { "a", "b", "a" };
            ArrayHelper.ForObjectRemove(ref words, "a");
            Assert.Equal(new[] { "b" }, words);
            // items still holds its five original values here, because the two ForObjectFilter
            // calls above returned new arrays without changing it.
            ArrayHelper.ForObjectRemove(ref items, 1, 2);
            Assert.Equal(new object[] { null, "x" }, items);
        }

        [Fact]
        public void FilterIsNullObjectKeepsTheNonNullItemsInOrder()
        {
            Assert.Equal(new object[] { 1, "a" }, ArrayHelper.FilterIsNullObject(new object[] { null, 1, null, "a" }));
            string[] words = { null, "b" };
            ArrayHelper.RemoveIsNullObject(ref words);
            Assert.Equal(new[] { "b" }, words);
            object[] items = { null };
            // An array holding only nulls becomes empty, not null.
            ArrayHelper.RemoveIsNullObject(ref items);
            Assert.Empty(items);
        }

        [Fact]
        public void LinkStringJoinsWithTheSeparatorOrNothing()
        {
            Assert.Equal("1,2,3", ArrayHelper.LinkString(new[] { 1, 2, 3 }, ","));
            Assert.Equal("ab", ArrayHelper.LinkString(new[] { "a", "b" }, null));
            // A null element joins as an empty string, which leaves two separators in a row.
            Assert.Equal("1,,3", ArrayHelper.LinkString(new int?[] { 1, null, 3 }, ","));
        }

        [Fact]
        public void RandomSortReturnsAPermutation()
        {
            int[] source = Enumerable.Range(0, 20).ToArray();
            // Sorting the result back checks that all 20 elements survive, for both overloads. The
            // shuffled order itself is not asserted.
            Assert.Equal(source, ArrayHelper.RandomSort((int[])source.Clone()).OrderBy(i => i));
            Assert.Equal(source, ArrayHelper.RandomSort((int[])source.Clone(), 2, 5).OrderBy(i => i));
        }
    }
}
