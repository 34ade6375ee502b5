/*
 * End-to-end tests that run a stub live server and the host program as separate processes, drive
 * the host with text commands, and check both its printed output and the record files it writes. A
 * typical room test picks a free port, starts the stub and waits for its ready line, then starts
 * the host against that port. It sends init, the settings line and start for window 7, and waits
 * until the stub reports the room joined before pushing platform messages. Assertions match host
 * lines of the form "hwnd=7 data=..." and lines in the *.txt files of a temporary folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Xunit;

namespace PandaThanksBLL.Tests
{
    /// <summary>
    /// 三个平台的直播间, 端到端: LiveServer 和 Host.exe 作为进程
    /// </summary>
    public class RoomTests
    {
        /// <summary>
        /// noGiftLines: 随机浅色, 显示 1 秒, 无礼物时显示欢迎语
        /// </summary>
        private static string setLine(string room, string folder, int giftLimit, bool noGiftLines)
        {
            // The noGiftLines switch changes only these two field groups; the rest of the line is
            // fixed, so a test can resend it later with the same room and folder to change just
            // these settings.
            string random = noGiftLines ? "1{|}1" : "0{|}0";
            string display = noGiftLines ? "1{|}10{|}1" : "10{|}10{|}0";
            // Fields are joined with the "{|}" separator, with the room, the thanks template using
            // $sender$, $num$ and $gift$, the welcome text, the record folder and the gift limit
            // spliced in. The restart test edits this string by literal Replace, so reordering
            // fields here can break that match.
            return "Set:7{|}微软雅黑{|}-1{|}30{|}100{|}-16777216{|}0{|}" + random + "{|}0{|}0{|}0{|}0{|}100{|}-16777216{|}1{|}" + room
                + "{|}感谢$sender$赠送的$num$个$gift${|}欢迎{|}" + display + "{|}1{|}1{|}" + folder + "{|}" + giftLimit;
        }

        private static ProgramProcess liveServer(int port)
        {
            ProgramProcess server = new ProgramProcess("stubs/LiveServer/bin/Debug/net48/LiveServer.exe", port.ToString(), "");
            // Blocks until the stub prints "ready:", so the host is only started once the port is
            // listening; the stub's output becomes the failure message.
            Assert.True(server.WaitFor("ready:"), server.Output);
            return server;
        }

        private static void inRoom(int platform, string room, int giftLimit, string joined, Action<ProgramProcess, ProgramProcess, string> job)
        {
            // Each test gets its own port so tests running side by side never share a stub.
            int port = ProgramProcess.FreePort();
            // A fresh GUID-named folder keeps one test's record files out of another test's
            // recordHas scans.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (ProgramProcess server = liveServer(port))
            {
                using (ProgramProcess host = ProgramProcess.Host(platform, "http://127.0.0.1:" + port))
                {
                    // Every command targets window 7, which is why every expected output line
                    // starts with "hwnd=7".
                    host.Send("init:7");
                    host.Send(setLine(room, folder, giftLimit, false));
                    host.Send("start:7");
                    // Waits for the platform-specific join text, so the job only sends messages
                    // once the host is connected; both outputs go into the failure message.
                    Assert.True(server.WaitFor(joined), server.Output + "\n" + host.Output);
                    job(server, host, folder);
                }
            }
            // Recursive because the host writes record files inside; it runs after both processes
            // have been disposed.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// 等到目录里的记录文件含有 text
        /// </summary>
        private static bool recordHas(string folder, string text)
        {
            // Polls up to 100 times at 200 ms, about 20 seconds in all, rereading every .txt file
            // each round; it returns false rather than throwing so the caller's assertion reports
            // the failure.
            for (int i = 0; i < 100; i++)
            {
                if (Directory.GetFiles(folder, "*.txt").Any(f => File.ReadAllText(f).Contains(text)))
                {
                    return true;
                }
                Thread.Sleep(200);
            }
            return false;
        }

        [Fact]
        public void PandaThanksBambooAndComboGiftsAndRecordsChat()
        {
            inRoom(5, "10001", 0, "panda chat: joined", (server, host, folder) =>
            {
                // Type 206 carries only a count, "50"; the gift name in the expected thanks is
                // supplied by the host.
                server.Send("{\"type\":\"206\",\"data\":{\"from\":{\"nickName\":\"小明\"},\"content\":\"50\"}}");
                Assert.True(host.WaitFor("hwnd=7 data=1 感谢小明赠送的50个竹子"), host.Output);
                // 礼物和其后的弹幕一次读到
                server.Send("{\"type\":\"306\",\"data\":{\"from\":{\"nickName\":\"小明\"},\"content\":{\"name\":\"饭团\",\"count\":\"1\",\"combo\":\"3\"}}}\n"
                    + "{\"type\":\"1\",\"data\":{\"from\":{\"nickName\":\"小明\"},\"content\":\"你好\"}}");
                // The newest thanks comes first, then the earlier bamboo line after an escaped
                // CRLF, so the display keeps earlier lines below new ones.
                Assert.True(host.WaitFor("hwnd=7 data=1 感谢小明赠送的1个饭团 ×3\\r\\n感谢小明赠送的50个竹子"), host.Output);
                // The "] " prefix matches the end of the bracketed prefix that starts each record
                // line.
                Assert.True(recordHas(folder, "] 感谢小明赠送的50个竹子"));
                Assert.True(recordHas(folder, "] 感谢小明赠送的1个饭团 ×3"));
                Assert.True(recordHas(folder, "] 小明: 你好"));
            });
        }

        [Fact]
        public void BilibiliThanksEachGiftOnceAndRecordsChat()
        {
            inRoom(6, "123", 0, "bilibili chat: joined room 123", (server, host, folder) =>
            {
                server.Send("{\"cmd\":\"SEND_GIFT\",\"data\":{\"giftName\":\"辣条\",\"num\":2,\"uname\":\"小红\",\"timestamp\":1765380000},\"roomid\":123}");
                Assert.True(host.WaitFor("hwnd=7 data=1 感谢小红赠送的2个辣条"), host.Output);
                server.Send("{\"info\":[[0],\"你好\",[1,\"小红\"]],\"cmd\":\"DANMU_MSG\",\"roomid\":123}");
                Assert.True(recordHas(folder, "] 小红: 你好"));
                // 一次读到两个礼物, 显示 1 秒后过期: 之后较短的读取不能再解析出缓冲里旧的礼物
                host.Send(setLine("123", folder, 0, true));
                server.Send("{\"cmd\":\"SEND_GIFT\",\"data\":{\"giftName\":\"亿圆\",\"num\":1,\"uname\":\"小红\",\"timestamp\":1765380001},\"roomid\":123}\n"
                    + "{\"cmd\":\"SEND_GIFT\",\"data\":{\"giftName\":\"小心心\",\"num\":3,\"uname\":\"小红\",\"timestamp\":1765380002},\"roomid\":123}");
                Assert.True(recordHas(folder, "] 感谢小红赠送的3个小心心"));
                // Gives time for any re-parse of the old buffer to write a second record before
                // counting.
                Thread.Sleep(5000);
                // Exactly one line across all record files may end with this thanks.
                Assert.Single(Directory.GetFiles(folder, "*.txt").SelectMany(f => File.ReadAllLines(f)).Where(l => l.EndsWith("] 感谢小红赠送的3个小心心")));
            });
        }

        [Fact]
        public void LongzhuRecordsEachChatAndFlowerLimitKeepsFlowersOff()
        {
            // Here the join signal is a request path on the stub rather than a chat join line.
            inRoom(3, "456", GiftLimit.LONGZHU_FLOWER, "mb.tga.plu.cn/chatroom/msgs/456/", (server, host, folder) =>
            {
                // 一次轮询取到的几条弹幕都要记录
                string[] chats = { "一", "二", "三", "四" };
                // Four chats are joined by newlines in a single send, so one poll returns all of
                // them.
                server.Send(string.Join("\n", chats.Select(chat => "{\"type\":\"chat\",\"msg\":{\"content\":\"" + chat + "\",\"user\":{\"username\":\"小刚\"}}}")));
                foreach (string chat in chats)
                {
                    Assert.True(recordHas(folder, "] 小刚: " + chat), chat);
                }
                server.Send("{\"type\":\"gift\",\"msg\":{\"itemType\":\"flower\",\"number\":3,\"user\":{\"username\":\"小刚\"}}}");
                server.Send("{\"type\":\"gift\",\"msg\":{\"itemType\":\"banana\",\"number\":1,\"user\":{\"username\":\"小刚\"}}}");
                // Waiting for the banana, sent after the flower, ensures the flower had its chance
                // to be shown before checking it was not.
                Assert.True(host.WaitFor("hwnd=7 data=1 感谢小刚赠送的1个香蕉"), host.Output);
                Assert.False(host.Has("鲜花"), host.Output);
                // Flowers kept off the display are still written to the record.
                Assert.True(recordHas(folder, "] 感谢小刚赠送的3个鲜花"));
            });
        }

        [Fact]
        public void NoGiftLinesShowInRandomLightColours()
        {
            inRoom(5, "10003", 0, "panda chat: joined", (server, host, folder) =>
            {
                host.Send(setLine("10003", folder, 0, true));
                Assert.True(host.WaitFor("hwnd=7 data=1 欢迎"), host.Output);
                // Collects every data 203 line, whose payload is a colour as a signed ARGB
                // integer.
                string[] colours = host.Output.Split('\n').Where(l => l.StartsWith("hwnd=7 data=203 ")).ToArray();
                Assert.NotEmpty(colours);
                foreach (string colour in colours)
                {
                    // GetBrightness returns 0 to 1; scaled by 240 it must exceed 140 for each
                    // colour.
                    Assert.True(Color.FromArgb(int.Parse(colour.Substring("hwnd=7 data=203 ".Length))).GetBrightness() * 240f > 140f, colour);
                }
            });
        }

        /// <summary>
        /// 直播间服务器断开后重新上线: 监听线程报错并重连 (熊猫, Bilibili) 或继续轮询 (龙珠), 之后的礼物照常答谢
        /// </summary>
        [Theory]
        [InlineData(5, "10004", "panda chat: joined", "{\"type\":\"206\",\"data\":{\"from\":{\"nickName\":\"小华\"},\"content\":\"5\"}}", "感谢小华赠送的5个竹子")]
        [InlineData(6, "124", "bilibili chat: joined room 124", "{\"cmd\":\"SEND_GIFT\",\"data\":{\"giftName\":\"辣条\",\"num\":1,\"uname\":\"小华\",\"timestamp\":1765380000},\"roomid\":124}", "感谢小华赠送的1个辣条")]
        [InlineData(3, "457", "mb.tga.plu.cn/chatroom/msgs/457/", "{\"type\":\"gift\",\"msg\":{\"itemType\":\"banana\",\"number\":1,\"user\":{\"username\":\"小华\"}}}", "感谢小华赠送的1个香蕉")]
        public void RoomIsListenedAgainAfterServerRestart(int platform, string room, string joined, string gift, string thanks)
        {
            int port = ProgramProcess.FreePort();
            // The host is started first and outlives both stub instances, so it must reconnect by
            // itself.
            using (ProgramProcess host = ProgramProcess.Host(platform, "http://127.0.0.1:" + port))
            {
                using (ProgramProcess server = liveServer(port))
                {
                    host.Send("init:7");
                    // The empty folder makes "{|}1{|}1{|}{|}" match the two fields just before it,
                    // which are set from 1 to 0.
                    host.Send(setLine(room, "", 0, false).Replace("{|}1{|}1{|}{|}", "{|}0{|}0{|}{|}"));
                    host.Send("start:7");
                    Assert.True(server.WaitFor(joined), server.Output + "\n" + host.Output);
                }
                // 服务器停机长于一次轮询的间隔
                Thread.Sleep(3000);
                using (ProgramProcess server = liveServer(port))
                {
                    // The second stub on the same port must see the room joined again without any
                    // new command to the host.
                    Assert.True(server.WaitFor(joined), server.Output + "\n" + host.Output);
                    server.Send(gift);
                    Assert.True(host.WaitFor("hwnd=7 data=1 " + thanks), host.Output);
                }
            }
        }

        [Fact]
        public void StopEndsTheThread()
        {
            inRoom(5, "10002", 0, "panda chat: joined", (server, host, folder) =>
            {
                host.Send("stop:7");
                // "stop:7 => 0" is the host echoing the command and its result.
                Assert.True(host.WaitFor("stop:7 => 0"), host.Output);
                server.Send("{\"type\":\"206\",\"data\":{\"from\":{\"nickName\":\"小强\"},\"content\":\"50\"}}");
                // Confirms the stub really sent the gift; the sleep then gives a still-running
                // thread time to print before checking the name never appears.
                Assert.True(server.WaitFor("message to 1 chat clients"), server.Output);
                Thread.Sleep(3000);
                Assert.False(host.Has("小强"), host.Output);
            });
        }

        [Fact]
        public void HttpGetConnectToServerForReadsPageOrAnswersEmpty()
        {
            int port = ProgramProcess.FreePort();
            // Saves the process-wide default proxy so the finally block can restore it for other
            // tests in the same process.
            IWebProxy direct = WebRequest.DefaultWebProxy;
            using (liveServer(port))
            {
                // Routing through the stub as a proxy lets a live.bilibili.com URL be answered
                // locally.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
                try
                {
                    Assert.Contains("var ROOMID = 123;", PandaThanksBLL.HttpGetConnectToServerFor("http://live.bilibili.com/123"));
                    // An unknown page yields an empty string rather than an exception.
                    Assert.Equal("", PandaThanksBLL.HttpGetConnectToServerFor("http://live.bilibili.com/no/such/page"));
                }
                finally
                {
                    WebRequest.DefaultWebProxy = direct;
                }
            }
        }
    }
}
