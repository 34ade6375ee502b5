/*
 * Worker that follows one room's chat. It asks an HTTP endpoint for a chat server address and
 * login fields, connects over TCP, sends a login packet, and then loops: it sends a heartbeat,
 * reads, parses and displays. Parsed gifts go into the shared ControlBLL.list; each pass filters
 * that list into at most showSize visible lines, removes expired ones, and pushes the text to the
 * window handle through PandaThanksBLL.SetCurrentStr. stop only clears isRunning, which the loop
 * checks during its pause. A setup failure or a broken connection is logged and, unless stop was
 * called meanwhile, leads to a stop and restart through ControlBLL after three seconds.
 */
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PandaThanksBLL
{
    class PandaThanksThread : BasicThread
    {
        // 礼物字典
        public static Dictionary<string, string> giftDict;

        /// <summary>
        /// The room name is captured once here; ControlBLL.start compares against this copy, and
        /// later changes to PandaThanksBLL.RoomName do not affect this worker.
        /// </summary>
        public PandaThanksThread(int hwnd)
        {
            this.isRunning = true;
            updatePara();
            roomName = PandaThanksBLL.RoomName;
            this.hwnd = hwnd;
        }

        /// <summary>
        /// 更新参数
        /// </summary>
        public void updatePara()
        {
            // updatePara runs on every loop pass, so edits to the thanks texts, display time,
            // display size and idle-message switch take effect without reconnecting.
            this.noThanksString = PandaThanksBLL.NoThanksString;
            this.thanksString = PandaThanksBLL.ThanksString;
            this.showSecond = PandaThanksBLL.ShowSecond;
            this.showSize = PandaThanksBLL.ShowSize;

            // 是否清理无礼物
            this.isNoThanks = PandaThanksBLL.isNoThanks;
        }

        /// <summary>
        /// 初始化礼物目录
        /// </summary>
        public static void initDict()
        {
            // The dictionary is rebuilt on each start and is static, so all instances share it.
            // Keys are raw names from messages; only bamboo is translated, and the other entries
            // map to themselves.
            giftDict = new Dictionary<string, string>();
            giftDict.Add("bamboo", "竹子");
            giftDict.Add("饭团", "饭团");
            giftDict.Add("龙虾", "龙虾");
            giftDict.Add("烤鱼", "烤鱼");
         }

        /// <summary>
        /// 关闭线程函数
        /// </summary>
        public override void stop()
        {
            this.isRunning = false;
        }

        /// <summary>
        /// 解析收到到字节流
        /// </summary>
        private string getData(byte[] data, int length)
        {
            string str = string.Empty;
            // 把data中为'\0'的字符替换为' '
            for (int i = 0; i < data.Length; i++)
            {
                // Zero bytes are replaced across the whole buffer, not just the first length
                // bytes, so the decoded string holds no NUL characters; the caller's buffer is
                // changed in place.
                if (data[i] == 0)
                {
                    data[i] = Encoding.ASCII.GetBytes(" ")[0];
                }
            }
            // 编码转发
            str = System.Text.Encoding.Default.GetString(data, 0, length);
            return str;
        }

        /// <summary>
        /// 解析具体某条消息，将礼物信息添加到感谢列表list中去
        /// </summary>
        /// <param name="s">信息s</param>
        private bool add2List(string s)
        {
            // Each call, including each recursive one, catches its own parse errors and returns
            // false, so a failing chunk is dropped without undoing entries that were already
            // added.
            try
            {
                // 接受礼物
                if (ControlBLL.isOnlyGift)
                {
                    // 一次读到多条消息时逐条解析, 以免前面的消息被跳过
                    int nextPos = s.IndexOf("{\"type\":", s.IndexOf("{\"type\":") + 1);
                    // nextPos is the second occurrence of the type key, searched from one past the
                    // first. For {"type":"1",…}{"type":"306",…} the first chunk is parsed on its
                    // own, and the second chunk's result becomes the return value. With one or no
                    // occurrence, IndexOf returns -1 and s is parsed as a single message.
                    if (nextPos > 0)
                    {
                        this.add2List(s.Substring(0, nextPos));
                        return this.add2List(s.Substring(nextPos));
                    }
                    // The checks run in the order 206, then 1, then 306; a chunk with none of
                    // these types is ignored and returns false.
                    int typePos = s.IndexOf("\"type\":\"206\"");
                    if (typePos < 0)
                    {
                        // 判断是否是聊天语句
                        typePos = s.IndexOf("\"type\":\"1\"");
                        if (typePos < 0)
                        {
                            // 送了礼物
                            typePos = s.IndexOf("\"type\":\"306\"");
                            if (typePos < 0)
                            {
                                return false;
                            }
                            // typePos points at the quote of the type key, so a '{' is put back to
                            // make the chunk start as a JSON object. The chunk ends at the first
                            // "}}}", and the text after it is parsed recursively once this entry
                            // is added.
                            string giftStr = "{" + s.Substring(typePos);
                            int i = giftStr.IndexOf("}}}");
                            if (i < 0)
                            {
                                return false;
                            }
                            // 剩余的字符串
                            string remainingStr = giftStr.Substring(i + "}}}".Length);
                            // 处理好的这一块
                            giftStr = giftStr.Substring(0, i + "}}}".Length);

                            var giftObj = JsonConvert.DeserializeObject(giftStr) as JObject;

                            Data rinfo = new Data();
                            // 解析
                            rinfo.userName = giftObj["data"]["from"]["nickName"].ToString();
                            rinfo.giftName = giftObj["data"]["content"]["name"].ToString();
                            // 自动替换成中文
                            if (giftDict.ContainsKey(rinfo.giftName)) rinfo.giftName = giftDict[rinfo.giftName];

                            rinfo.sendTime = Common.Common.GetTimeStamp();

                            // int.Parse throws on a non-numeric count, which sends the whole
                            // message into the catch before it is listed.
                            rinfo.giftNumber = int.Parse(giftObj["data"]["content"]["count"].ToString());

                            // 随机获取一个感谢词
                            rinfo.showString = ControlBLL.getRandomThanksString(thanksString, "");
                            // Placeholders in the chosen thanks line are filled in; for example
                            // "Thanks $sender$ for $num$ $gift$" with user x, count 3 and gift g
                            // becomes "Thanks x for 3 g". With an empty thanks text the line stays
                            // empty, apart from any combo suffix.
                            rinfo.showString = rinfo.showString.Replace("$sender$", rinfo.userName);
                            rinfo.showString = rinfo.showString.Replace("$num$", rinfo.giftNumber.ToString());
                            rinfo.showString = rinfo.showString.Replace("$gift$", rinfo.giftName);

                            string combo = giftObj["data"]["content"]["combo"].ToString();
                            try
                            {
                                // A combo above 1 is stored in multi and shown as a suffix such as
                                // " ×5"; a non-numeric combo is ignored by the inner catch, and
                                // multi stays 1.
                                if (int.Parse(combo) > 1)
                                {
                                    rinfo.multi = int.Parse(combo);
                                    rinfo.showString = rinfo.showString + " ×" + combo;
                                }
                            }
                            catch (Exception)
                            { }

                            // 添加信息到输入框
                            ToolboxForm.add2OutputList(rinfo);

                            // Gift entries go both to the toolbox output and to ControlBLL.list;
                            // only ControlBLL.list feeds the thanks window.
                            ControlBLL.list.Add(rinfo);

                            // 添加剩余的语句
                            this.add2List(remainingStr);
                            return true;
                        }
                        // A chat chunk gets the same '{' restored as a gift chunk, but it ends at
                        // the first "}}".
                        string dmStr = "{" + s.Substring(typePos);
                        int j = dmStr.IndexOf("}}");
                        if (j < 0)
                        {
                            return false;
                        }
                        // 剩余的字符串
                        string remainingStr2 = dmStr.Substring(j + "}}".Length);
                        // 处理好的这一块
                        dmStr = dmStr.Substring(0, j + "}}".Length);

                        var dmObj = JsonConvert.DeserializeObject(dmStr) as JObject;

                        // 解析
                        string dmContent = dmObj["data"]["content"].ToString().Trim();
                        // Chat lines go only to the toolbox output, never into ControlBLL.list, so
                        // they never appear in the thanks window.
                        string sender = dmObj["data"]["from"]["nickName"].ToString();

                        // 添加信息到输入框
                        ToolboxForm.add2OutputList(new Data
                        {
                            giftNumber = 0,  
                            userName = sender,
                            showString = sender + ": " + dmContent,
                        });

                        this.add2List(remainingStr2);
                        return true;
                    }

                    // The remaining path handles type 206: the content field itself is the count,
                    // and the gift name is fixed to bamboo and translated through giftDict. A
                    // non-numeric content throws into the catch.
                    string str = "{" + s.Substring(typePos);
                    int k = str.IndexOf("}}");
                    if (k < 0)
                    {
                        return false;
                    }
                    // 剩余的字符串
                    string str2 = str.Substring(k + "}}".Length);
                    // 处理好的这一块
                    str = str.Substring(0, k + "}}".Length);

                    var robj = JsonConvert.DeserializeObject(str) as JObject;

                    Data d = new Data();
                    // 解析
                    d.userName = robj["data"]["from"]["nickName"].ToString();
                    d.giftName = "bamboo";
                    // 自动替换成中文
                    if (giftDict.ContainsKey(d.giftName)) d.giftName = giftDict[d.giftName];

                    d.sendTime = Common.Common.GetTimeStamp();
                  
                    d.giftNumber = int.Parse(robj["data"]["content"].ToString());

                    // 随机获取一个感谢词
                    d.showString = ControlBLL.getRandomThanksString(thanksString, "");
                    d.showString = d.showString.Replace("$sender$", d.userName);
                    d.showString = d.showString.Replace("$num$", d.giftNumber.ToString());
                    d.showString = d.showString.Replace("$gift$", d.giftName);

                    // 添加信息到输入框
                    ToolboxForm.add2OutputList(d);

                    // 复制一份以防意外
                    ArrayList oldList = new ArrayList(ControlBLL.list);
                    // 不断检查，看是否相似
                    for (int i = oldList.Count - 1; i >= 0; --i)
                    {
                        // The search runs from the newest entry backwards and stops at the first
                        // entry with the same count, gift and user received under 15 seconds
                        // earlier. The new entry counts one more than that match, so three
                        // identical sends a few seconds apart show no suffix, then ×2, then ×3.
                        Data orgD = (Data)ControlBLL.list[i];
                        if (orgD != null && orgD.giftNumber == d.giftNumber && orgD.giftName == d.giftName && d.userName == orgD.userName && d.sendTime - orgD.sendTime < 15)
                        {
                            d.multi = orgD.multi + 1;
                            d.showString = d.showString + " ×" + d.multi;
                            break;
                        }
                    }

                    ControlBLL.list.Add(d);

                    // 添加剩余的语句
                    this.add2List(str2);
                }else{
                     // With isOnlyGift false, nothing is parsed: the raw received text is shown
                     // with a "Msgs: " prefix and may be overwritten by the display step later in
                     // the same pass.
                     PandaThanksBLL.SetCurrentStr(hwnd, "Msgs: " + s);
                }
                return true;
            }
            catch(System.Exception)
            {
                return false;
            }
        }

        public override void start()
        {
            try
            {
                // Counts consecutive passes with nothing to show, and paces the idle message
                // below.
                int checkNothanksRecentTime = 0;
                isRunning = true;

                initDict();

                ControlBLL.addInfo2List("开始连接弹幕服务器, 房间名称: " + roomName);

                // An empty room name ends the worker before any network call.
                if (roomName.Length == 0)
                {
                    ControlBLL.addInfo2List("房间名称输入错误");
                    isRunning = false;
                    return;
                }

                // 第一步先户获取熊猫主机
                string serverUrl = "http://www.panda.tv/ajax_chatinfo?roomid=" + roomName + "&retry=0";
                // An empty result from a failed request makes the parsing below throw, which
                // reaches the outer catch and schedules a reconnect.
                string result = Common.Common.HttpGetConnectToServer(serverUrl);
                JObject robj = null;
                JObject receiveInfoRoot = null;
                robj = JsonConvert.DeserializeObject(result) as JObject;
                receiveInfoRoot = (JObject)robj["data"];
                JArray roomList = (JArray)robj["data"]["chat_addr_list"];
                // Only the first entry of chat_addr_list is used, and it is split as "host:port".
                String[] hostAndPort = ((String)roomList[0]).Split(':');
 
                String hostIP = hostAndPort[0];
                String port = hostAndPort[1];
                String rid = receiveInfoRoot["rid"].ToString();
                String appid = receiveInfoRoot["appid"].ToString();
                String sign = receiveInfoRoot["sign"].ToString();
                String ts = receiveInfoRoot["ts"].ToString();

                TcpClient client = new TcpClient(hostIP, Int32.Parse(port));

                NetworkStream stream = client.GetStream();
                if (stream != null)
                {
                    ControlBLL.addInfo2List("连接成功");
                }
                else
                {
                    ControlBLL.addInfo2List("******当前主播不在线或连接失败******");
                }
                byte[] typebuffer = new byte[6] { 0x00, 0x06, 0x00, 0x02, 0x00, 0x00 };
                // The login text is built from the fields returned by the chat-info request, one
                // key per line.
                string signString = string.Format("u:{0}@{1}\nk:1\nt:300\nts:{2}\nsign:{3}\nauthtype:3", rid, appid, ts, sign);
                byte[] signBuffer = Encoding.ASCII.GetBytes(signString);
                byte[] buffer = new byte[typebuffer.Length + signBuffer.Length];
                // The header's last byte is overwritten with the login text's length cast to a
                // byte; for example, a 120-character text gives a final header byte of 120 and a
                // 126-byte packet with the header first.
                typebuffer[typebuffer.Length - 1] = (byte)signString.Length;

                typebuffer.CopyTo(buffer, 0);
                signBuffer.CopyTo(buffer, typebuffer.Length);

                // 第一次发送
                stream.Write(buffer, 0, buffer.Length);

                byte[] receiveBuffer = new byte[2048];
                // A single read follows the login; replies of 22 bytes or fewer are not parsed,
                // and each read returns at most 2048 bytes.
                int length = stream.Read(receiveBuffer, 0, receiveBuffer.Length);
                string result2 = string.Empty;
                if (length > 22)
                {
                    result2 = getData(receiveBuffer, length);
                    add2List(result2);
                }

                while (true)
                {
                    try
                    {
                        // 更新参数
                        this.updatePara();

                        // 不断发送保活消息
                        byte[] heartBuffer = new byte[]{
                            0x00, 0x06, 0x00, 0x00
                        };
                        // The heartbeat is written once per pass, before every read.
                        stream.Write(heartBuffer, 0, heartBuffer.Length);

                        // Read blocks until data arrives, so each pass also waits on the server,
                        // not just on the pause below.
                        length = stream.Read(receiveBuffer, 0, receiveBuffer.Length);
                        if (length > 22)
                        {
                            result2 = getData(receiveBuffer, length);
                            add2List(result2);
                        }

                        // 我们过滤出来需要显示到的列表showList
                        ArrayList showList = new ArrayList();
                        ArrayList removeList = new ArrayList();
                        // The visible set is built in list order. Entries already shown and older
                        // than showSecond are queued for removal, up to showSize others are shown,
                        // and any beyond that stay in list unshown for later passes.
                        for (int k = 0; k < ControlBLL.list.Count; ++k)
                        {
                            // 变量数据
                            Data d = (Data)ControlBLL.list[k];
                            // 当前时间戳
                            long currentTimeStamp = Common.Common.GetTimeStamp();

                            // 1、过期的，已经显示过一次的信息，过滤掉
                            if (d.isShowed == true && (currentTimeStamp - d.sendTime > this.showSecond))
                            {
                                // For example, with showSecond 10, an entry first shown at time
                                // 100 is removed on the first pass at 111 or later.
                                removeList.Add(d);
                                continue;
                            }

                            // 如果小于showSize
                            if (showList.Count < showSize)
                            {
                                // 优化重设时间
                                d.sendTime = ControlBLL.optimizShowTime(showList.Count, showSize, showSecond, d.sendTime);

                                // 添加相似的到移除列表里面去
                                for (int i = 0; i < showList.Count; ++i)
                                {
                                    Data orgD = (Data)showList[i];
                                    // An earlier visible entry with the same user, count and gift
                                    // is dropped from both the visible set and list, so a repeat
                                    // such as the ×2 line replaces its predecessor.
                                    if (orgD != null && orgD.userName == d.userName && orgD.giftNumber == d.giftNumber && orgD.giftName == d.giftName)
                                    {
                                        removeList.Add(orgD);
                                        showList.Remove(orgD);
                                    }
                                }

                                // 添加到后面且显示
                                showList.Add(d);

                                // On first display, sendTime is reset to now, replacing any
                                // adjustment made above, so showSecond counts from when the line
                                // first appeared.
                                if (d.isShowed == false)
                                {
                                    d.isShowed = true;
                                    d.sendTime = currentTimeStamp;
                                }
                            }
                        }

                        // 移除列表中的元素
                        for (int i = removeList.Count - 1; i >= 0; --i)
                        {
                            // Removal happens after the scan so that indexes into list stay valid
                            // during it.
                            ControlBLL.list.Remove(removeList[i]);
                        }

                        // 将已经显示过的字符串显示出来
                        string s = ControlBLL.getShowString(showList);
                        // When nothing is visible and isNoThanks is set, a random idle line (or
                        // the built-in default if none is configured) shows on the first empty
                        // pass and then on every seventh: the counter goes to 0, is incremented to
                        // 1, and shows again only once it exceeds 6. Otherwise a single space
                        // clears the window.
                        if (s.Length == 0)
                        {
                            if (this.isNoThanks)
                            {
                                if (checkNothanksRecentTime == 0 || checkNothanksRecentTime > 6)
                                {
                                    s = ControlBLL.getRandomThanksString(noThanksString, "o(∩_∩)o 哈哈欢迎送礼物o(∩_∩)o ");
                                    PandaThanksBLL.SetCurrentStr(hwnd, s);
                                    checkNothanksRecentTime = 0;
                                }
                                ++checkNothanksRecentTime;
                            }
                            else
                            {
                                checkNothanksRecentTime = 0;
                                PandaThanksBLL.SetCurrentStr(hwnd, " ");
                            }
                        }
                        else
                        {
                            // Any visible line resets the idle counter, so the idle message shows
                            // at once the next time the list empties.
                            checkNothanksRecentTime = 0;
                            PandaThanksBLL.SetCurrentStr(hwnd, s);
                        }

                        // Ten 20 ms sleeps give each pass about 200 ms of pause, and isRunning is
                        // checked before each one, so stop is noticed within about 20 ms of the
                        // pause.
                        for (int i = 0; i < 10; i++)
                        {
                            if (this.isRunning == false)
                            {
                                break;
                            }
                            Thread.Sleep(20);
                        }

                        // Leaving the loop falls through to setting isRunning to false at the end.
                        if (this.isRunning == false)
                        {
                            break;
                        }
                     }
                    catch(System.IO.IOException)
                    {
                        // 连接断开: 交给外层报错并重连
                        throw;
                    }
                    catch(Exception){}
                }
            }
            catch (Exception e)
            {
                // This catch is reached on setup failures and on an IOException rethrown from the
                // loop; other exceptions inside the loop are swallowed there and never get here.
                String err_str = "错误301: 当前主播不在线或连接失败, 即将自动重连, 若未自动开始, 请手动重试";
                PandaThanksBLL.Log(hwnd, err_str);
                PandaThanksBLL.SetCurrentStr(hwnd, err_str);
                try
                {
                    // Logging the exception detail is guarded by its own catch, so a logging
                    // failure cannot skip the reconnect below.
                    PandaThanksBLL.Log(hwnd, e.ToString());
                }
                catch (Exception)
                { 
                }
                // After three seconds, if stop was not called meanwhile, ControlBLL stops every
                // running worker and starts a new one for the current platform on its own thread;
                // that start also clears the shared list.
                System.Threading.Thread.Sleep(3000);
                // 期间已停止 (stop:) 就不再重连
                if (isRunning)
                {
                    ControlBLL.stop();
                    ControlBLL.start();
                }
            }
            // Marks this worker as finished after a normal loop exit and after the catch,
            // including when a reconnect was requested.
            isRunning = false;
        }
    }
}
