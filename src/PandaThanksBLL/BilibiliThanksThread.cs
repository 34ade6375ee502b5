/*
 * Connects to a Bilibili live room's chat server over TCP and turns its pushed gift and chat
 * messages into thank-you text for a host window. start finds the numeric room id on the room page
 * and the chat host from the player API, then sends a join packet. It then loops: heartbeat, read,
 * parse through getData and add2List, build the on-screen list and send it with
 * PandaThanksBLL.SetCurrentStr. Gifts go into the shared ControlBLL.list, where the loop ages them
 * out, while chats go straight to the toolbox output and are deduplicated through the static
 * chatList. Settings are re-read from PandaThanksBLL's static fields on every loop pass, and stop
 * only clears a flag that the loop polls.
 */
using PandaThanksBLL;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
namespace PandaThanksBLL
{
    class BilibiliThanksThread : BasicThread
    {
        /// <summary>
        /// Marks the thread running before start is called and snapshots the current static
        /// settings and room name; hwnd is the host window that every display, log and error
        /// message is sent to.
        /// </summary>
        public BilibiliThanksThread(int hwnd)
        {
            this.isRunning = true;
            updatePara();
            this.roomName = PandaThanksBLL.RoomName;
            this.hwnd = hwnd;
        }

        /// <summary>
        /// Copies the global settings kept in PandaThanksBLL into this instance; start calls it at
        /// the top of every loop pass, so values changed by the Set: command take effect on the
        /// next heartbeat without reconnecting.
        /// </summary>
        public void updatePara()
        {
            this.noThanksString = PandaThanksBLL.NoThanksString;
            this.thanksString = PandaThanksBLL.ThanksString;
            this.showSecond = PandaThanksBLL.ShowSecond;
            this.showSize = PandaThanksBLL.ShowSize;
            this.isNoThanks = PandaThanksBLL.isNoThanks;
        }
                                     
        /// <summary>
        /// Shared by all instances and rebuilt from scratch by initDict each time start runs.
        /// </summary>
        public static Dictionary<string, string> giftDict;
        public static void initDict()
        {
            giftDict = new Dictionary<string, string>();
            giftDict.Add("bamboo", "竹子");
        }

        /// <summary>
        /// Recent chat entries shared by every instance, used only to drop repeated chats; entries
        /// more than 10 timestamp units old are pruned while add2List scans for duplicates.
        /// </summary>
        public static ArrayList chatList = new ArrayList();

        /// <summary>
        /// Only clears the flag: the receive loop notices it during its 50 ms sleep slices, and the
        /// outer error handler checks it before reconnecting.
        /// </summary>
        public override void stop()
        {
            isRunning = false;
        }

        /// <summary>
        /// 解析字符串并获得消息内容
        /// </summary>
        private string getData(byte[] data, int length)
        {
            // Skips the binary header in front of the JSON: bytes are copied from the first '{'
            // (byte 123) up to length, then decoded as UTF-8. Everything after that brace is kept,
            // so a read holding several packets becomes one string with later headers between the
            // JSON bodies, and add2List splits them. Example: four header bytes followed by
            // {"a":1} give {"a":1}.
            string str = string.Empty;

            bool isMsgStart = false;

            /// 消息内容缓冲
            Byte[] _readBuffer = new Byte[data.Length];


            int j = 0;
            for (int i = 0; i < length; i++)
            {
                // 从包体第一个大括号开始
                if (data[i] == 123 && !isMsgStart)
                {
                    isMsgStart = true;
                }

                if (isMsgStart)
                {
                    _readBuffer[j++] = data[i];
                }
            }
            // No brace anywhere in the read; in gift-only mode add2List finds no {" in the
            // returned "none" and does nothing with it.
            if (!isMsgStart)
            {
                return "none";
            }

            str = System.Text.Encoding.UTF8.GetString(_readBuffer, 0, j);
                return str;
        }

        /// <summary>
        /// Parses one decoded read for room roomId and returns true unless parsing threw. Each JSON
        /// body is cut off at the first text of roomId followed by '}', which the code treats as
        /// the object's end; whatever follows is fed back in recursively, so one read can produce
        /// several entries. Each call handles only the earlier of a SEND_GIFT body or an {"info":
        /// body. With gift-only mode off, the whole text is shown raw instead.
        /// </summary>
        private bool add2List(int roomId, string s)
        {
            try
            {
                if (ControlBLL.isOnlyGift)
                {
                    int m = s.IndexOf("{\"");
                    if (m >= 0) // 服务器推送的消息内容必须要包含一个 "{"" 标识符
                    {
                        int startOpen1 = s.IndexOf("\"cmd\":\"SEND_GIFT\"");
                        int startOpen2 = s.IndexOf("{\"info\":");
                        // A gift is handled first only when its cmd key comes before any {"info":
                        // body, or there is no such body; otherwise the chat branch below runs and
                        // the gift is reached through the recursion on its remainder.
                        if (startOpen1 >= 0 && (startOpen1 < startOpen2 || startOpen2 < 0))
                        {
                            m = startOpen1;
                            // The cut starts at the cmd key rather than at the object's own brace,
                            // so a '{' is prepended to keep the text valid JSON.
                            string value = "{" + s.Substring(m);
                            // With roomId 1234 the search text is 1234}; value keeps everything up
                            // to and including it, and remainValue keeps the rest. If there is no
                            // match, this text is abandoned and false is returned.
                            int sn = value.IndexOf(roomId + "}");
                            if (sn < 0)
                            {
                                return false;
                            }
                            string remainValue = value.Substring(sn + (roomId + "}").Length);
                            value = value.Substring(0, sn + (roomId + "}").Length);
                            // 解析 json 数据
                            Newtonsoft.Json.Linq.JObject jsonObj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(value);
                            Data data = new Data();
                            // 赠送礼物人昵称
                            data.userName = jsonObj["data"]["uname"].ToString();
                            // 礼物名称
                            data.giftName = jsonObj["data"]["giftName"].ToString();
                            // 礼物发送时间
                            data.sendTime = long.Parse(jsonObj["data"]["timestamp"].ToString());
                            // 礼物的数量
                            data.giftNumber = int.Parse(jsonObj["data"]["num"].ToString());

                            // 判断是否重复
                            bool hasData = false;
                            // The key joins user, gift name, count and timestamp. A gift already
                            // in ControlBLL.list with the same key is ignored, so a message that
                            // arrives twice is not thanked twice.
                            data.extraCheck = data.userName + data.giftName + data.giftNumber + data.sendTime;
                            for (int i = 0; i < ControlBLL.list.Count; i++)
                            {
                                Data temp = (Data)ControlBLL.list[i];
                                if (data.extraCheck == temp.extraCheck)
                                {
                                    hasData = true;
                                    break;
                                }
                            }

                            if (hasData)
                            {
                                return false;
                            }

                            // Picks a thanks template through ControlBLL.getRandomThanksString and
                            // fills in the placeholders. For example, 感谢$sender$赠送的$num$个$gift$
                            // with user A, count 5 and gift G becomes 感谢A赠送的5个G.
                            data.showString = ControlBLL.getRandomThanksString(thanksString, "");
                            data.showString = data.showString.Replace("$sender$", data.userName);
                            data.showString = data.showString.Replace("$num$", data.giftNumber.ToString());
                            data.showString = data.showString.Replace("$gift$", data.giftName);

                            // Walks backward from the newest entry to find the latest identical
                            // gift (same user, name and count) sent less than 15 timestamp units
                            // earlier. The new entry then gets that entry's multi plus one and a ×
                            // suffix: a matched multi of 2 gives multi 3 and text ending in ×3.
                            var list = new ArrayList(ControlBLL.list);
                            for (int i = list.Count - 1; i >= 0; i--)
                            {
                                var item = (Data)ControlBLL.list[i];
                                if (item != null)
                                {
                                    if (item.giftNumber == data.giftNumber && item.giftName == data.giftName && data.userName == item.userName && (data.sendTime - item.sendTime) < 15)
                                    {
                                        data.multi = item.multi + 1;
                                        data.showString += " ×" + data.multi;
                                        break;
                                    }
                                }
                            }

                            // Each gift goes both to the shared display list that start's loop
                            // reads and to the toolbox output.
                            ControlBLL.list.Add(data);

                            ToolboxForm.add2OutputList(data);
                            // 若消息中存在第二个json内容，必须要递归解析
                            add2List(roomId, remainValue);

                            return true;
                        }

                        if (startOpen2 >= 0)
                        {

                            // 解析后续内容
                            m = startOpen2;
                            if (m < 0)
                            {
                                return false;
                            }
                            string value = s.Substring(m);
                            int sn = value.IndexOf(roomId + "}");
                            if (sn < 0)
                            {
                                return false;
                            }
                            string remainValue = value.Substring(sn + (roomId + "}").Length);
                            value = value.Substring(0, sn + (roomId + "}").Length);


                            // Only chat bodies are used; any other cmd inside an info body is
                            // skipped, but its remainder is still parsed below.
                            if (value.Contains("\"cmd\":\"DANMU_MSG\""))
                            {
                                Newtonsoft.Json.Linq.JObject jsonObj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(value);
                                // As read here, info[1] holds the chat text and info[2][1] the
                                // sender name.
                                string chatContent = jsonObj["info"][1].ToString();
                                String name = jsonObj["info"][2][1].ToString();

                                Data data = new Data();
                                data.giftNumber = 0;
                                data.userName = name;
                                data.showString = name + ": " + chatContent;
                                data.extraCheck = data.userName + data.showString + data.sendTime;

                                bool isDuplicate = false;
                            
                            // This key replaces the one set just above and is the one compared
                            // below. For chats giftNumber is 0 and giftName is not assigned here,
                            // so the same sender always produces the same key.
                            data.extraCheck = data.userName + data.giftName + data.giftNumber;
                            for (int i = 0; i < chatList.Count; i++)
                            {
                                Data temp = (Data)chatList[i];
                                // Entries older than 10 timestamp units are pruned during the same
                                // scan that looks for a duplicate.
                                if (Common.Common.GetTimeStamp() - temp.sendTime > 10)
                                {
                                    chatList.Remove(temp);
                                }
                                else if (data.extraCheck == temp.extraCheck)
                                {
                                    isDuplicate = true;
                                    break;
                                }
                            }

                            // A duplicate is not output, but every chat is appended to chatList
                            // either way.
                            if (!isDuplicate)
                                {
                                    ToolboxForm.add2OutputList(data);
                                }

                                chatList.Add(data);
                            }
                            // 若消息中存在第二个json内容，必须要递归解析
                            add2List(roomId, remainValue);
                            return true;
                        }
                    }
                }
                else
                {
                    // With gift-only mode off, the raw decoded text is sent to the host window as
                    // the current display string.
                    PandaThanksBLL.SetCurrentStr(hwnd, "Msgs: " + s);
                }
                return true;
            }
            catch (Exception)
            {
                // Any parse or index error drops the rest of this text and reports false; the
                // callers shown ignore the result.
                return false;
            }
        }

        /// <summary>
        /// Runs the whole session on the calling thread until stop is called or an I/O error
        /// occurs; failures end in the outer catch, which reports the error, waits and restarts
        /// through ControlBLL.
        /// </summary>
        public override void start()
        {
            // Counts idle loop passes while nothing is shown, so the idle message is sent at most
            // once every seven passes.
            var checkNothanksRecentTime = 0;

            try
            {
                isRunning = true;

                initDict();
                ControlBLL.addInfo2List("开始连接弹幕服务器, 房间名称: " + roomName);


                if (roomName.Length == 0)
                {
                    ControlBLL.addInfo2List("房间名称输入错误");
                    isRunning = false;
                    return;
                }

                // The room name entered by the user is mapped to the numeric id from the first var
                // ROOMID = n; on the page; if nothing matches, roomId stays -1 and is still used
                // below.
                String address = "http://live.bilibili.com/" + roomName;
                String html = Common.Common.HttpGetConnectToServer(address);
                int roomId = -1;
                String pattern = "var ROOMID = (?<room_id>[0-9]+);";
                MatchCollection matches = Regex.Matches(html, pattern);

                foreach (Match match in matches)
                {
                    GroupCollection groups = match.Groups;
                    roomId = int.Parse(groups["room_id"].Value);
                    break;
                }

                // The player API response names the chat host in <server> tags; only the first one
                // is used, and port 88 is fixed.
                address = "http://live.bilibili.com/api/player?id=cid:" + roomId;

                String serverIp = "";
                int port = 88;

                html = Common.Common.HttpGetConnectToServer(address);
                String pattern1 = @"<server>(?<server_addr>[a-zA-Z0-9?.\-]+)</server>";
                MatchCollection matches1 = Regex.Matches(html, pattern1);

                foreach (Match match in matches1)
                {
                    GroupCollection groups = match.Groups;
                    serverIp = groups["server_addr"].Value;
                    break;
                }

                TcpClient server = new TcpClient(serverIp, port);
                NetworkStream stream = server.GetStream();
                if (stream != null)
                {
                    ControlBLL.addInfo2List("连接成功");
                }
                else
                {
                    PandaThanksBLL.SetCurrentStr(hwnd, "******当前主播不在线或连接失败******");
                }



                // The join packet has 12 bytes: the fixed leading bytes, zero padding, and the
                // room id in bytes 4 to 7, which overwrites the last fixed byte. BitConverter
                // gives machine byte order, so the bytes are reversed to put the most significant
                // first on a little-endian machine: roomId 1234 (0x4D2) gives 00 00 04 D2.
                Byte[] firstData =
                        new Byte[] { 0x1, 0x1, 0x0, 0xc, 0x0 };
                Byte[] roomData = BitConverter.GetBytes(roomId);
                Byte[] revRoomData = new Byte[roomData.Length];
                for (int i = 0; i < roomData.Length; i++)
                {
                    revRoomData[i] = roomData[roomData.Length - i - 1];
                }
                byte[] toSendData = new byte[12];
                for (int i = 0; i < 12; i++)
                {
                    toSendData[i] = 0x0;
                }

                firstData.CopyTo(toSendData, 0);
                revRoomData.CopyTo(toSendData, 8 - revRoomData.Length);
                stream.Write(toSendData, 0, toSendData.Length);

                // One 2048-byte buffer is reused for every read, so a single read never returns
                // more than that.
                Byte[] data = new byte[2048];
                int length = stream.Read(data, 0, data.Length);
                string msg = string.Empty;
                // The first reply is parsed only when it is longer than 22 bytes.
                if (length > 22)
                {
                    msg = getData(data, length);
                    add2List(roomId, msg);
                }

                while (true)
                {
                    try
                    {
                        // Each pass refreshes the settings, sends the heartbeat, blocks on one
                        // read, parses it, then rebuilds what the window shows.
                        updatePara();
                        Byte[] heartBuffer = new Byte[] { 0x1, 0x2, 0x0, 0x4 };
                        stream.Write(heartBuffer, 0, heartBuffer.Length);

                        length = stream.Read(data, 0, data.Length);

                        if (length > 0)
                        {
                            msg = getData(data, length);
                            add2List(roomId, msg);
                        }

                        // Builds at most showSize entries from ControlBLL.list in list order. A
                        // shown entry is removed once it is more than showSecond timestamp units
                        // old. On first display its sendTime is set to now, so that timer starts
                        // when it appears, not when the gift was sent. A later entry from the same
                        // user with the same count replaces the earlier one in the output, and the
                        // earlier one is queued for removal.
                        ArrayList outputList = new ArrayList();
                        ArrayList removeList = new ArrayList();
                        for (int i = 0; i < ControlBLL.list.Count; i++)
                        {
                            Data temp = (Data)ControlBLL.list[i];

                            long timeStamp = Common.Common.GetTimeStamp();

                            if (temp.isShowed && timeStamp - temp.sendTime > showSecond)
                            {
                                removeList.Add(temp);
                            }
                            else if (outputList.Count < showSize)
                            {
                                temp.sendTime = ControlBLL.optimizShowTime(outputList.Count, showSize, showSecond, temp.sendTime);
                                for (int j = 0; j < outputList.Count; j++)
                                {
                                    Data item = (Data)outputList[j];
                                    if (item != null)
                                    {
                                        if (item.userName == temp.userName && item.giftNumber == temp.giftNumber)
                                        {
                                            removeList.Add(item);
                                            outputList.Remove(item);
                                            break;
                                        }
                                    }
                                }

                                outputList.Add(temp);
                                if (!temp.isShowed)
                                {
                                    temp.isShowed = true;
                                    temp.sendTime = timeStamp;
                                }
                            }
                        }

                        // Removal waits until the scan has finished, so the indices used in the
                        // loop above stay valid.
                        for (int i = removeList.Count - 1; i >= 0; i--)
                        {
							ControlBLL.list.Remove(removeList[i]);
                        }

                        String result = ControlBLL.getShowString(outputList);

                        // Idle message trace: a counter of 0 sends the message and becomes 1;
                        // passes at 1 to 6 only count up; at 7 it sends again and resets. Any
                        // shown text resets the counter, so the next idle pass sends at once.
                        if (result.Length == 0 && isNoThanks)
                        {
                            if (checkNothanksRecentTime == 0 || checkNothanksRecentTime > 6)
                            {
                                result = ControlBLL.getRandomThanksString(noThanksString, "o(∩_∩)o 哈哈欢迎送礼物o(∩_∩)o ");
                                PandaThanksBLL.SetCurrentStr(hwnd, result);
                                checkNothanksRecentTime = 0;
                            }
                            checkNothanksRecentTime++;
                        }
                        else
                        {
                            checkNothanksRecentTime = 0;
                            PandaThanksBLL.SetCurrentStr(hwnd, result);
                        }

                        // Sleeps about 1.5 s in 50 ms slices, so a stop is noticed within one
                        // slice instead of after the full pause.
                        for (int i = 0; i < 30; i++)
                        {
                            if (!isRunning)
                            {
                                break;
                            }
                            System.Threading.Thread.Sleep(50);
                        }

                        if (!isRunning)
                        {
                            break;
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        // 连接断开: 交给外层报错并重连
                        throw;
                    }
                    catch (Exception)
                    {
                        // Other errors in a pass, such as a failed parse or send, skip to the next
                        // pass on the same connection.
                        continue;
                    }
                }
            }
            catch (Exception e)
            {
                // Reached on a connect, handshake or read failure: sends the message and the
                // exception text to the host, waits 3 s, and restarts through ControlBLL only if
                // stop was not called in the meantime.
                String eStr = "错误301: 当前主播不在线或连接失败, 即将自动重连, 若未自动开始, 请手动重试";
                PandaThanksBLL.Log(hwnd, eStr);
                PandaThanksBLL.SetCurrentStr(hwnd, eStr);
                try
                {
                    PandaThanksBLL.Log(hwnd, e.ToString());
                }
                catch (Exception){ }
                System.Threading.Thread.Sleep(3000);
                // 期间已停止 (stop:) 就不再重连
                if (isRunning)
                {
                    ControlBLL.stop();
                    ControlBLL.start();
                }
            }

            // Marks this instance finished on every path out of start.
            isRunning = false;
        }


    }
}
