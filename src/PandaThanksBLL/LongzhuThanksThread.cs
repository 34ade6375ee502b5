/*
 * Polls a live-stream chat room for gift and chat messages and turns gifts into thanks text for
 * the window identified by hwnd. start first scrapes the room page for a numeric room id. It then
 * loops over a JSONP message endpoint, carrying the from/next cursors returned by each response
 * into the next request. Gift messages become Data entries in the shared ControlBLL.list, with
 * repeats marked by a multiplier; chat lines go only to the ToolboxForm queue. Each cycle then
 * selects up to showSize entries, expires shown ones older than showSecond, and pushes the text
 * through PandaThanksBLL.SetCurrentStr. stop clears isRunning, which the loop checks between short
 * sleeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Common;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;

namespace PandaThanksBLL
{
    /// <summary>
    /// Longzhu实现请求过程
    /// </summary>
    class LongzhuThanksThread : BasicThread
    {
        /// <summary>
        /// Maps the server's itemType codes to display names; an unknown code is kept as the raw
        /// code string.
        /// </summary>
        private static Dictionary<string, string> giftDict; //礼物翻译对

        /// <summary>
        /// hwnd is passed on to every SetCurrentStr and Log call, so output goes to that window.
        /// </summary>
        public LongzhuThanksThread(int hwnd)
        {
            isRunning = true;//线程开始跑
            updatePara();//更新参数
            roomName = PandaThanksBLL.RoomName;
            this.hwnd = hwnd;
        }

        /// <summary>
        /// Copies the current settings from PandaThanksBLL; it is called at the top of every poll,
        /// so changed settings take effect on the next cycle without a restart.
        /// </summary>
        public void updatePara()
        {
            noThanksString = PandaThanksBLL.NoThanksString;
            thanksString = PandaThanksBLL.ThanksString;
            showSecond = PandaThanksBLL.ShowSecond;
            showSize = PandaThanksBLL.ShowSize;
            isNoThanks = PandaThanksBLL.isNoThanks;
        }

        /// <summary>
        /// 初始化礼物字典
        /// </summary>
        public static void initDict()
        {
            // A fresh dictionary on every start, so calling start again does not hit duplicate-key
            // exceptions from Add.
            giftDict = new Dictionary<string, string>();
            giftDict.Add("flower", "鲜花");
            giftDict.Add("dragon0513", "龙蛋");
            giftDict.Add("admire", "赞");
            giftDict.Add("cute", "萌");
            giftDict.Add("godlike", "神");
            giftDict.Add("liu", "溜");
            giftDict.Add("donate", "赏");
            giftDict.Add("thelittleprince", "小王子");
            giftDict.Add("jaymask", "口罩");
            giftDict.Add("egg", "然并卵");
            giftDict.Add("sleep", "睡起嗨");
            giftDict.Add("cake03", "蛋糕");
            giftDict.Add("chocolates", "巧克力");
            giftDict.Add("lolfb", "LOL滴血");
            giftDict.Add("rose003", "玫瑰");
            giftDict.Add("sportscar", "跑车");
            giftDict.Add("banana", "香蕉");
            giftDict.Add("hole119", "坑");
            giftDict.Add("yuwan", "鱼玩");
            giftDict.Add("kobe", "科比");
            giftDict.Add("dialect", "牛掰");
        }

        /// <summary>
        /// Only clears the flag; the polling loop sees it at its next 50 ms sleep check, or after
        /// the request in progress returns.
        /// </summary>
        public override void stop()
        {
            isRunning = false;
        }

        /// <summary>
        /// 线程启动
        /// </summary>
        public override void start()
        {
            try 
            {
                // Counts consecutive polls with nothing to show, to throttle the no-thanks
                // message.
                int checkNothanksRecentTime = 0;
                isRunning = true;

                initDict();
                ControlBLL.addInfo2List("开始连接弹幕服务器, 房间名称: " + roomName);

                if (roomName.Length == 0)
                {
                    ControlBLL.addInfo2List("房间名称输入错误");
                    isRunning = false;
                    return;
                }
                string roomURL = "http://star.longzhu.com/" + roomName + "?from=challcontent";
                string resultString = Common.Common.HttpGetConnectToServer(roomURL);
                // Only the first "roomId: <digits>" match on the page is used; if there is none,
                // roomId stays -1 and the offline message is shown.
                string regexString = @"\broomId: (?<room_id>[0-9]+)\b";
                MatchCollection matches = Regex.Matches(resultString, regexString);
                int roomId = -1;
                foreach (Match match in matches)
                {
                    GroupCollection groups = match.Groups;
                    roomId = int.Parse(groups["room_id"].Value);
                    break;
                }
                // Both cursors are 0 for the first request; afterwards they take the server's
                // values, so each poll asks only for messages after the last batch.
                long next = 0, from = 0;
                if(roomId > 0)
                {
                    ControlBLL.addInfo2List("连接成功");

                while (true)
                {
                    // This inner catch swallows any failure in one poll (network, JSON, cast), so
                    // the loop simply retries on the next cycle.
                    try
                    {
                        updatePara();
                        //第二次连的时候改ID
                        roomURL = "http://mb.tga.plu.cn/chatroom/msgs/" + roomId + "/" + from + "/" + next + "/_c_1i90a7a";
                        resultString = Common.Common.HttpGetConnectToServer(roomURL);
                        int resultLength = resultString.Length;
                        // Strips the callback prefix; if the length is unchanged there was no
                        // wrapper, and count stays 0.
                        resultString = resultString.Replace("_c_1i90a7a(", "");
                        int count = 0;
                        JArray contents = null;
                        // 没有回调包裹的回复 (如网络波动时的空回复): 本次没有消息, 照常等待下次轮询
                        if (resultLength != resultString.Length)
                        {
                            // Drops the closing ")" so plain JSON remains, e.g.
                            // `_c_1i90a7a({"count":1,...})` becomes `{"count":1,...}`.
                            resultString = resultString.Substring(0, resultString.Length - 1);
                            JObject infoResource = (JObject)JsonConvert.DeserializeObject(resultString);
                            // count bounds the loop below; an index past the end of msgs throws
                            // inside the per-message try and only that item is skipped.
                            count = int.Parse(infoResource["count"].ToString());
                            next = int.Parse(infoResource["next"].ToString());
                            from = int.Parse(infoResource["from"].ToString());
                            contents = (JArray)infoResource["msgs"];
                        }

                        //解析json到list
                        for (int i = 0; i < count; i ++)
                        {                            
                            try
                            {                               
                                // With isOnlyGift off, no Data is built; each raw message is
                                // written straight to the window instead.
                                if (ControlBLL.isOnlyGift)
                                { 
                                if (contents[i]["type"].ToString().CompareTo("gift") == 0)
                                {                                    
                                    Data data = new Data();
                                    data.giftName = contents[i]["msg"]["itemType"].ToString();
                                    if (giftDict.ContainsKey(data.giftName))
                                    {
                                        data.giftName = giftDict[data.giftName];
                                    }
                                    data.giftNumber = int.Parse(contents[i]["msg"]["number"].ToString());
                                    data.userName = contents[i]["msg"]["user"]["username"].ToString().Trim();
                                    // sendTime is the local time of receipt from GetTimeStamp, not
                                    // a server time; the 15-unit merge window and showSecond are
                                    // measured against it.
                                    data.sendTime = Common.Common.GetTimeStamp();

                                    // Placeholders are filled in a template picked at random, e.g.
                                    // "thanks $sender$ for $num$ $gift$" with user A, 5 and flower
                                    // gives "thanks A for 5 鲜花".
                                    data.showString = ControlBLL.getRandomThanksString(thanksString, "");
                                    data.showString = data.showString.Replace("$sender$", data.userName);
                                    data.showString = data.showString.Replace("$num$", data.giftNumber.ToString());
                                    data.showString = data.showString.Replace("$gift$", data.giftName);

                                    //有时候机器人刷鲜花会导致服务器崩出错误
                                    if (PandaThanksBLL.giftLimitMode == GiftLimit.LONGZHU_FLOWER && data.giftName == giftDict["flower"])
                                    {
                                        // In this mode flowers are still logged to the toolbox,
                                        // but continue skips merging and ControlBLL.list, so they
                                        // are never shown as thanks.
                                        ToolboxForm.add2OutputList(data);
                                        continue;   
                                    }

                                    ToolboxForm.add2OutputList(data);

                                    //连续赠送相同礼物时加上倍数
                                    ArrayList tmpList = new ArrayList(ControlBLL.list);
                                        // Scans from newest to oldest for the same user, gift name
                                        // and count within 15 time units; the first match sets the
                                        // multiplier, e.g. a match with multi 2 gives this entry
                                        // multi 3 and " ×3".
                                        for (int j = tmpList.Count - 1; j >= 0; j-- )
                                        {
                                            Data tmpData = (Data)ControlBLL.list[j];
                                            if (tmpData != null && tmpData.giftNumber == data.giftNumber && tmpData.giftName == data.giftName
                                            && data.userName == tmpData.userName && data.sendTime - tmpData.sendTime < 15)
                                            {
                                                data.multi = tmpData.multi + 1;
                                                data.showString += " ×" + data.multi;
                                                break;
                                            }
                                        }
                                    // Appended even when merged, so every send keeps its own
                                    // entry.
                                    ControlBLL.list.Add(data);
                                }
                                else if (contents[i]["type"].ToString().CompareTo("chat") == 0)//判断弹幕
                                {
                                    Data data = new Data();
                                    data.giftNumber = 0;//0代表弹幕
                                        //弹幕内容
                                        string content = contents[i]["msg"]["content"].ToString().Trim();
                                        string senderName = contents[i]["msg"]["user"]["username"].ToString().Trim();
                                    data.userName = senderName;
                                    // Chat lines never enter ControlBLL.list, so they appear only
                                    // in the toolbox and never in the thanks display.
                                    data.showString = senderName + ": " + content;

                                    ToolboxForm.add2OutputList(data);
                                 }
                                }
                                else
                                {
                                    string content = contents[i].ToString();
                                    PandaThanksBLL.SetCurrentStr(hwnd, "Msgs: " + content);
                                }
                            }
                            catch (Exception) { }
                        }
                        // Display pass: walks ControlBLL.list in order, collecting up to showSize
                        // entries and marking expired ones for removal.
                        ArrayList showList = new ArrayList();
                        ArrayList removeList = new ArrayList();
                        for (int i = 0; i < ControlBLL.list.Count; i ++)
                        {
                            Data showData = ((Data)ControlBLL.list[i]);
                            long thisTimeStamp = Common.Common.GetTimeStamp();
                            // An entry only starts to age once it is shown; entries that have not
                            // been shown yet wait in the list however long they are.
                            if (showData.isShowed && thisTimeStamp - showData.sendTime > showSecond)
                            {
                                //超时被删除
                                removeList.Add(showData);
                            }
                            else if(showList.Count < showSize)
                            {
                                //优化展示时间, 此处参数一般比较特殊, 不移动到控制线程里
                                showData.sendTime = ControlBLL.optimizShowTime(showList.Count, showSize, showSecond, showData.sendTime);
                                // If showList already holds an entry from the same user with the
                                // same giftNumber, the older one is dropped from both lists, so
                                // the newer entry (e.g. with a higher multiplier) takes its place;
                                // gift names are not compared here.
                                for (int j = 0; j < showList.Count; j++)
                                {
                                    //删除已展示列刷新礼物的用户
                                    Data tmpData = (Data)showList[j];
                                    if (tmpData != null && tmpData.userName == showData.userName && tmpData.giftNumber == showData.giftNumber)
                                    {
                                        removeList.Add(tmpData);
                                        showList.Remove(tmpData);
                                        break;
                                    }
                                }
                                showList.Add(showData);
                                // On first display sendTime is reset to now, so showSecond counts
                                // from when it appeared on screen, not from when it arrived.
                                if (!showData.isShowed)
                                {
                                    showData.isShowed = true;
                                    showData.sendTime = thisTimeStamp;
                                }
                            }
                        }
                        // Removal happens after the walk so that the list's indices do not shift
                        // during it.
                        for (int i = removeList.Count - 1; i >= 0; i--)
                        {
                            ControlBLL.list.Remove(removeList[i]);
                        }
                        //生成展示弹幕
                        string showString = ControlBLL.getShowString(showList);
                        if (showString.Length == 0 && isNoThanks)
                        {
                            // Traced: the counter 0 shows the message and resets to 0, then ++
                            // makes it 1; polls at 1 to 6 show nothing new; at 7 the message shows
                            // again. So it appears on every 7th consecutive empty poll.
                            if (checkNothanksRecentTime == 0 || checkNothanksRecentTime > 6)
                            {
                                showString = ControlBLL.getRandomThanksString(noThanksString, "o(∩_∩)o 哈哈欢迎送礼物o(∩_∩)o ");
                                PandaThanksBLL.SetCurrentStr(hwnd,showString);
                                checkNothanksRecentTime = 0;
                            }
                            checkNothanksRecentTime ++;
                        }
                        else
                        {
                            checkNothanksRecentTime = 0;
                            PandaThanksBLL.SetCurrentStr(hwnd,showString);
                        }
                        
                        // 30 × 50 ms gives about 1.5 s between polls, split into short sleeps so
                        // stop takes effect quickly.
                        for(int i=0; i<30; i++)
                        {
                            if(!isRunning) break;
                            Thread.Sleep(50);
                        }
                        if(!isRunning) break;
                    }
                    catch (Exception) {}
                }
                }
                else
                {
                    // Reached when no room id was found; the thread ends without polling.
                    PandaThanksBLL.SetCurrentStr(hwnd, "******当前主播不在线或连接失败******");
                }

            }
            catch (Exception ex)
            {
                // Errors outside the poll loop, such as the page fetch or room id parsing, end the
                // thread with this message and log the exception.
                string outputString = "错误301: 线程出错, 请重试";
                PandaThanksBLL.Log(hwnd, outputString);
                PandaThanksBLL.SetCurrentStr(hwnd, outputString);
                try
                {
                    PandaThanksBLL.Log(hwnd, ex.ToString());
                }
                catch (Exception) { }
            }
        }
    }
}
