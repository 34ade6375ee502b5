/*
 * Runs Host.exe for platform 5 as a separate process through ProgramProcess, sends commands on its
 * standard input and checks its output. The output has lines of the form "hwnd=7 data=…" for what
 * reaches window 7, and "command => result" for the answers.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace PandaThanksBLL.Tests
{
    public class HostTests
    {
        /// <summary>
        /// Unlike the in-process test, random colour, random type, italic and underline are 0, the
        /// toolbox, save-record and gift-limit fields are 0, and the folder is empty.
        /// </summary>
        private const string SetLine = "Set:7{|}宋体{|}-65536{|}36{|}80{|}-16777216{|}40{|}0{|}0{|}1{|}0{|}0{|}1{|}70{|}-16711936{|}3"
            + "{|}熊猫房间{|}谢谢$sender${|}欢迎{|}15{|}5{|}1{|}0{|}0{|}{|}0";

        [Theory]
        [InlineData(false, "hwnd=7 msg=0x406")]
        [InlineData(true, "hwnd=7 msg=0x405")]
        public void ShowFormOkSendsEverySetting(bool ascii, string encodingMessage)
        {
            using (ProgramProcess host = ProgramProcess.Host(5, ""))
            {
                if (ascii)
                {
                    // ASCII is sent before init, so the host must report message 0x405 instead of
                    // 0x406.
                    host.Send("ASCII");
                }
                host.Send("init:7");
                // 第二个窗口不能占用第一个的设置窗体
                host.Send("init:8");
                host.Send(SetLine);
                host.Send("ShowForm:7");
                // The dialog opens inside the host process, so Return is pressed on its window,
                // which fires AcceptButton (OK), until the result line appears.
                Assert.True(host.PressReturnUntil("ShowForm:7 => 0"), host.Output);

                // Each entry is "type key|value". In this list, 101 carries numbers, 102 carries
                // text and 103 carries colours.
                string[] settings =
                {
                    "102 font|宋体", "101 fontSize|36", "101 textOpacity|80", "103 color|-65536", "103 backgroundColor|-16777216",
                    "101 backgroundOpacity|40", "101 bold|1", "101 italic|0", "101 underline|0", "101 outline|1",
                    "101 outlineOpacity|70", "103 outlineColor|-16711936", "101 outlineSize|3", "101 RandomModeType|0",
                    "101 RandomColor|0", "102 room_name|熊猫房间", "102 thanks_string|谢谢$sender$", "102 no_thanks_string|欢迎",
                    "101 show_second|15", "101 show_size|5", "101 is_no_thanks|1", "101 is_use_toolbox|0",
                    "101 is_save_record|0", "102 save_folder|", "101 gift_limit_mode|0"
                };
                Assert.True(host.Has(encodingMessage), host.Output);
                foreach (string setting in settings)
                {
                    // Has matches substrings anywhere in the output, so the order of the settings
                    // is not checked.
                    Assert.True(host.Has("hwnd=7 data=" + setting), setting + "\n" + host.Output);
                }
                host.Send("quit");
                Assert.True(host.WaitFor("quit => 0"), host.Output);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void StartWithUnreachableServerShowsError301(bool ascii)
        {
            // FreePort gives a port on which nothing is listening, so every request through this
            // proxy fails and window 7 gets error 301.
            using (ProgramProcess host = ProgramProcess.Host(5, "http://127.0.0.1:" + ProgramProcess.FreePort()))
            {
                if (ascii)
                {
                    host.Send("ASCII");
                }
                host.Send("init:7");
                host.Send(SetLine);
                host.Send("start:7");
                Assert.True(host.WaitFor("hwnd=7 data=1 错误301"), host.Output);
            }
        }

        [Fact]
        public void StartAfterStopShowsToolboxAndStopEndsRetries()
        {
            using (ProgramProcess host = ProgramProcess.Host(5, "http://127.0.0.1:" + ProgramProcess.FreePort()))
            {
                host.Send("init:7");
                // The replaced tail covers no-thanks, toolbox, save record, folder and gift limit;
                // only the toolbox flag changes from 0 to 1.
                host.Send(SetLine.Replace("{|}1{|}0{|}0{|}{|}0", "{|}1{|}1{|}0{|}{|}0"));
                // Stop before any start must not keep the later start from answering 0.
                host.Send("stop:7");
                host.Send("start:7");
                Assert.True(host.WaitFor("start:7 => 0", 10), host.Output);
                // With the toolbox on, start sends a Record message to the window.
                Assert.True(host.WaitFor("hwnd=7 data=200 Record"), host.Output);

                // 停止之后不再重连 (每次重连间隔 3 秒)
                Assert.True(host.WaitFor("hwnd=7 data=200 错误301"), host.Output);
                Func<int> errors = () => host.Output.Split('\n').Count(l => l.StartsWith("hwnd=7 data=200 错误301"));
                host.Send("stop:7");
                // Four seconds lets a retry that was already under way print its error. The
                // further 3.5 s is longer than one retry interval, so a new error line would show
                // up.
                Thread.Sleep(4000);
                int retries = errors();
                Thread.Sleep(3500);
                Assert.Equal(retries, errors());
            }
        }
    }
}
