using System;
using System.Collections.Generic;
using LanleVan.Framework.Utility;
using LanleVan.OrionTrail.Game;
using Xunit;

namespace Game.Tests.Framework
{
    public class UtilityTests
    {
        [Fact]
        public void CircularQueueWrapsPastTheLastElement()
        {
            CircularQueue<string> queue = new CircularQueue<string>(new[] { "a", "b", "c" });

            Assert.Equal("a", queue.GetHeadElement());
            Assert.Equal("b", queue.GetNextElement());
            Assert.Equal("c", queue.GetNextElement());
            Assert.Equal("a", queue.GetNextElement());
            Assert.Equal("a", queue.GetHeadElement());
            Assert.Throws<ArgumentException>(() => new CircularQueue<string>(new string[0]));
        }

        [Fact]
        public void LRUListKeepsTheNewestItemsOldestFirst()
        {
            LRUList<string> list = new LRUList<string>(3);
            foreach (string item in new[] { "a", "b", "c", "d" }) list.Add(item);

            Assert.Equal(3, list.Length);
            Assert.Equal("b", list.First());
            Assert.Equal("d", list.Last());

            list.Pop();
            list.Add("e");

            Assert.Equal(new[] { "b", "c", "e" }, new[] { list[0], list[1], list[2] });
        }

        [Theory]
        [InlineData(1023L, "1023 bytes")]
        [InlineData(1536L, "1.5 KB")]
        [InlineData(1048576L, "1.0 MB")]
        [InlineData(3221225472L, "3.0 GB")]
        public void DataSizeFormatterPicksTheLargestUnitBelowTheSize(long bytes, string expected)
        {
            Assert.Equal(expected, DataSizeFormatter.FormatBytes(bytes));
        }

        [Fact]
        public void IntRangeContainsBothEndsAndNothingWhenInverted()
        {
            IntRange range = new IntRange { Minimum = 2, Maximum = 4 };
            Assert.True(range.Contains(2) && range.Contains(4));
            Assert.False(range.Contains(5));
            Assert.False(new IntRange { Minimum = 4, Maximum = 2 }.Contains(3));
        }

        [Fact]
        public void SetAddKeyOverwritesAnExistingKey()
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            DictionaryUtility.SetAddKey(dict, "fuel", 1);
            DictionaryUtility.SetAddKey(dict, "fuel", 5);
            Assert.Equal(5, dict["fuel"]);
        }

        [Fact]
        public void ClampedIntKeepsItsValueInsideTheRange()
        {
            ClampedInt fuel = new ClampedInt(0, 10, 25);
            Assert.Equal(10, fuel.Value);

            fuel.Max = 6;
            Assert.Equal(6, fuel.Value);

            fuel.Percent = 0.5f;
            Assert.Equal(3, fuel.Value);
            Assert.Equal("3/6", fuel.ToString());
        }
    }
}
