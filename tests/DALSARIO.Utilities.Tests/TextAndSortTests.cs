using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities.SortAlgorithms;
using Xunit;

namespace DALSARIO.Utilities.Tests
{
    public class TextAndSortTests
    {
        /// <summary>
        /// Runs of digits compare by value, so MH2 sorts before MH10, and a shorter string sorts
        /// before a longer one with the same start (MH1 before MH1a).
        /// </summary>
        [Fact]
        public void NaturalSortOrdersNumbersByValue()
        {
            var names = new List<string> { "MH10", "MH2", "MH1a", "A", "MH1" };
            names.Sort(new AlphanumComparator());
            Assert.Equal(new[] { "A", "MH1", "MH1a", "MH2", "MH10" }, names);
            // Digit runs longer than a 64-bit number still compare by value.
            Assert.True(new AlphanumComparator().Compare("P123456789012345678901", "P99") > 0);
        }

        [Fact]
        public void ObjectComparersPutNullsFirstAndFallBackToDefault()
        {
            // Nulls sort first, and strings still compare naturally, x9 before x10.
            var sorted = new object[] { "x10", null, "x9" }.OrderBy(o => o, new AlphanumericComparator()).ToArray();
            Assert.Equal(new object[] { null, "x9", "x10" }, sorted);
            Assert.True(new NaiveComparer().Compare(2, 10) < 0);
            // Leading zeros do not count: a007 equals a7.
            Assert.Equal(0, new AlphanumComparator().Compare("a007", "a7"));
        }

        [Fact]
        public void TextIsTrimmedOfQuotesAndCutAtNul()
        {
            // Only the outer spaces and one enclosing pair of quotes go; inner quotes and the tab
            // stay.
            Assert.Equal("a \"b\"\t", TextProcess.Trim(" \"a \"b\"\t\" "));
            Assert.Equal("AB", TextProcess.TrimFromZero("AB\0CD"));
            Assert.Equal("AB", TextProcess.TrimFromZero("AB"));
        }

        [Fact]
        public void SpreadsheetColumnsConvertBothWays()
        {
            // Indexes start at 1: 28 = 26 + 2 gives AB, 52 = 2 × 26 gives AZ, and 0 gives an empty
            // name.
            Assert.Equal("AB", CharIndexConverter.GetColNameFromIndex(28));
            Assert.Equal("AZ", CharIndexConverter.GetColNameFromIndex(52));
            Assert.Equal(28, CharIndexConverter.GetColNumberFromName("ab"));
            Assert.Equal(string.Empty, CharIndexConverter.GetColNameFromIndex(0));
        }

        [Fact]
        public void NewMarksContinueTheLastMark()
        {
            Assert.Equal("1", Mark.GenerateNew(new List<string>()));
            // The result A3 follows A2, although the list ends with A1.
            Assert.Equal("A3", Mark.GenerateNew(new List<string> { "A1", "A2", "A1" }));
            // Padding is dropped: A09 becomes A10.
            Assert.Equal("A10", Mark.GenerateNew(new List<string> { "A09" }));
            // A final letter steps on; z and Z carry by appending a letter of the same case; with
            // no digit or letter at the end, "new" is appended.
            Assert.Equal("Pc", Mark.GenerateNew(new List<string> { "Pb" }));
            Assert.Equal("Pza", Mark.GenerateNew(new List<string> { "Pz" }));
            Assert.Equal("PZA", Mark.GenerateNew(new List<string> { "PZ" }));
            Assert.Equal("P-new", Mark.GenerateNew(new List<string> { "P-" }));
        }

        [Fact]
        public void UndoRedoWalksTheHistoryAndDropsTheOldest()
        {
            // Capacity 3 with four points keeps 2, 3 and 4; undoing from 4 reaches 2, and a new
            // point clears the redo steps.
            var history = new UndoRedo<int>(3);
            for (int i = 1; i <= 4; i++) history.SetUndoPoint(i, "v" + i);

            Assert.Equal(3, history.Undo(out var desc));
            Assert.Equal("v3", desc);
            Assert.Equal(2, history.Undo());
            Assert.False(history.CanUndo);
            Assert.Equal(3, history.Redo());

            history.SetUndoPoint(9);
            Assert.False(history.CanRedo);
        }
    }
}
