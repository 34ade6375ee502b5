using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace PandaThanksBLL.Tests
{
    /// <summary>
    /// 三个平台的直播间, 端到端: LiveServer 和 Host.exe 作为进程
    /// </summary>
    public class RoomTests
    {
        private static void inRoom(int platform, string room, int giftLimit, string joined, Action<ProgramProcess, ProgramProcess, string> job)
        {
            int port = ProgramProcess.FreePort();
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (ProgramProcess server = new ProgramProcess("stubs/LiveServer/bin/Debug/net48/LiveServer.exe", port.ToString(), ""))
            {
                Assert.True(server.WaitFor("ready:"), server.Output);
                using (ProgramProcess host = ProgramProcess.Host(platform, "http://127.0.0.1:" + port))
                {
                    host.Send("init:7");
                    host.Send("Set:7{|}微软雅黑{|}-1{|}30{|}100{|}-16777216{|}0{|}0{|}0{|}0{|}0{|}0{|}0{|}100{|}-16777216{|}1{|}" + room
                        + "{|}感谢$sender$赠送的$num$个$gift${|}欢迎{|}10{|}10{|}0{|}1{|}1{|}" + folder + "{|}" + giftLimit);
                    host.Send("start:7");
                    Assert.True(server.WaitFor(joined), server.Output + "\n" + host.Output);
                    job(server, host, folder);
                }
            }
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// 等到目录里的记录文件含有 text
        /// </summary>
        private static bool recordHas(string folder, string text)
        {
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
                server.Send("{\"type\":\"206\",\"data\":{\"from\":{\"nickName\":\"小明\"},\"content\":\"50\"}}");
                Assert.True(host.WaitFor("hwnd=7 data=1 感谢小明赠送的50个竹子"), host.Output);
                server.Send("{\"type\":\"306\",\"data\":{\"from\":{\"nickName\":\"小明\"},\"content\":{\"name\":\"饭团\",\"count\":\"1\",\"combo\":\"3\"}}}");
                Assert.True(host.WaitFor("hwnd=7 data=1 感谢小明赠送的1个饭团 ×3\\r\\n感谢小明赠送的50个竹子"), host.Output);
                server.Send("{\"type\":\"1\",\"data\":{\"from\":{\"nickName\":\"小明\"},\"content\":\"你好\"}}");
                Assert.True(recordHas(folder, "] 感谢小明赠送的50个竹子"));
                Assert.True(recordHas(folder, "] 感谢小明赠送的1个饭团 ×3"));
                Assert.True(recordHas(folder, "] 小明: 你好"));
            });
        }

        [Fact]
        public void BilibiliThanksLoneGiftAndRecordsChat()
        {
            inRoom(6, "123", 0, "bilibili chat: joined room 123", (server, host, folder) =>
            {
                server.Send("{\"cmd\":\"SEND_GIFT\",\"data\":{\"giftName\":\"辣条\",\"num\":2,\"uname\":\"小红\",\"timestamp\":1765380000},\"roomid\":123}");
                Assert.True(host.WaitFor("hwnd=7 data=1 感谢小红赠送的2个辣条"), host.Output);
                server.Send("{\"info\":[[0],\"你好\",[1,\"小红\"]],\"cmd\":\"DANMU_MSG\",\"roomid\":123}");
                Assert.True(recordHas(folder, "] 小红: 你好"));
            });
        }

        [Fact]
        public void LongzhuFlowerLimitKeepsFlowersOffTheOverlay()
        {
            inRoom(3, "456", GiftLimit.LONGZHU_FLOWER, "mb.tga.plu.cn/chatroom/msgs/456/", (server, host, folder) =>
            {
                server.Send("{\"type\":\"gift\",\"msg\":{\"itemType\":\"flower\",\"number\":3,\"user\":{\"username\":\"小刚\"}}}");
                server.Send("{\"type\":\"gift\",\"msg\":{\"itemType\":\"banana\",\"number\":1,\"user\":{\"username\":\"小刚\"}}}");
                Assert.True(host.WaitFor("hwnd=7 data=1 感谢小刚赠送的1个香蕉"), host.Output);
                Assert.False(host.Has("鲜花"), host.Output);
                Assert.True(recordHas(folder, "] 感谢小刚赠送的3个鲜花"));
            });
        }

        [Fact]
        public void StopEndsTheThread()
        {
            inRoom(5, "10002", 0, "panda chat: joined", (server, host, folder) =>
            {
                host.Send("stop:7");
                Assert.True(host.WaitFor("stop:7 => 0"), host.Output);
                server.Send("{\"type\":\"206\",\"data\":{\"from\":{\"nickName\":\"小强\"},\"content\":\"50\"}}");
                Assert.True(server.WaitFor("message to 1 chat clients"), server.Output);
                Thread.Sleep(3000);
                Assert.False(host.Has("小强"), host.Output);
            });
        }
    }
}
