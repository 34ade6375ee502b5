/*
 * Checks three static helpers of ControlBLL: random thanks text ignores blank lines, turns {换行}
 * into CRLF and falls back to the default; show time is shortened for long lists; and the display
 * text puts the newest item first.
 */
using System.Collections;
using Xunit;

namespace PandaThanksBLL.Tests
{
    public class ControlBLLTests
    {
        [Fact]
        public void RandomThanksStringSkipsBlankLinesAndBreaksLines()
        {
            Assert.Equal("谢谢{1}\r\n再见", ControlBLL.getRandomThanksString("\n  \n谢谢{1}{换行}再见\n \n", "默认"));
            Assert.Equal("默认", ControlBLL.getRandomThanksString(" \n \n", "默认"));
        }

        [Theory]
        [InlineData(21, 820)]
        [InlineData(19, 800)]
        [InlineData(17, 780)]
        [InlineData(15, 750)]
        [InlineData(13, 700)]
        [InlineData(12, 1000)]
        public void OptimizShowTimeShortensCrowdedLists(int listCount, long expected)
        {
            // With 10, 360 and 1000 fixed, 12 items keep 1000, while 13 or more give the values
            // listed.
            Assert.Equal(expected, ControlBLL.optimizShowTime(listCount, 10, 360, 1000));
        }

        [Fact]
        public void ShowStringPutsNewestFirst()
        {
            ArrayList list = new ArrayList();
            foreach (string s in new[] { "一", "二", "三" })
            {
                list.Add(new Data { showString = s });
            }
            Assert.Equal("三\r\n二\r\n一", ControlBLL.getShowString(list));
        }
    }
}
