/*
 * Static controller shared by the UI and the worker threads. It holds the selected platform, the
 * pending-message list that workers fill and drain, and the list of worker objects it has created.
 * start launches one worker for the selected platform on a new thread unless a running worker
 * already serves the same room, and stop asks every running worker to end. The other helpers build
 * the text that workers show: random thanks lines, status messages, the newest-first display
 * string and display-time shortening.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;

namespace PandaThanksBLL
{
    /// <summary>
    /// All members are static, so their state is process-wide. isOnlyGift switches the Panda worker
    /// between parsing messages and showing raw text, list holds pending Data items, and threadList
    /// keeps every worker that start has created; nothing in this class removes entries from
    /// threadList.
    /// </summary>
    public class ControlBLL
    {
        /// <summary>
        /// Numeric platform ids stored in platform; start, test and getUpdateUrl act only on PANDA,
        /// LONGZHU and BILIBILI.
        /// </summary>
        public class PLATFORM
        {
            public const int DOUYU = 1;
            public const int HUYA = 2;
            public const int LONGZHU = 3;
            public const int ZHANQI = 4;
            public const int PANDA = 5;
            public const int BILIBILI = 6;
        }
        // 是否仅显示礼物
        public static bool isOnlyGift = true;
        /// <summary>
        /// 随机数
        /// </summary>
        public static Random random = new Random();

        /// <summary>
        /// 弹窗上需要显示的消息
        /// </summary>
        public static ArrayList list = new ArrayList();

        /// <summary>
        /// 线程列表
        /// </summary>
        public static ArrayList threadList = new ArrayList();

        /// <summary>
        /// 平台的选择 默认为熊猫平台
        /// </summary>
        public static int platform = PLATFORM.PANDA;

        /// <summary>
        /// 启动程序-include socket 初始化，和线程函数的启动
        /// </summary>
        /// <returns>-1：正在监听,启动失败 0：启动成功</returns>
        public static int start()
        {
            //检查是否已经启动
            for (int index = 0; index < threadList.Count; ++index)
            {
                // start returns -1 only when a worker that still reports running serves the same
                // room name; a running worker for another room does not block a new one.
                BasicThread t = (BasicThread)threadList[index];
                if (t.isThreadRunning())
                {
                    if (t.roomName == PandaThanksBLL.RoomName)
                        return -1;
                }
            }
            // Clearing drops messages left from an earlier session, including any that were never
            // shown.
            list.Clear();
            // A platform value other than PANDA, LONGZHU or BILIBILI starts no worker, yet start
            // still returns 0.
            switch (platform)
            {
                case PLATFORM.PANDA:
                {
                    // The worker is recorded in threadList before its thread starts, so a later
                    // start or stop can see it; its start method runs the whole connection loop on
                    // the new thread.
                    PandaThanksThread socketThread = new PandaThanksThread(SetForm.hwnd);
                    threadList.Add(socketThread);
                    Thread thread = new Thread(new ThreadStart(socketThread.start));
                    thread.Start();
                    break;
                }

                case PLATFORM.LONGZHU:
                    {
                        LongzhuThanksThread socketThread = new LongzhuThanksThread(SetForm.hwnd);
                        threadList.Add(socketThread);
                        Thread thread = new Thread(new ThreadStart(socketThread.start));
                        thread.Start();
                        break;
                    }
                case PLATFORM.BILIBILI:
                    {
                        BilibiliThanksThread socketThread = new BilibiliThanksThread(SetForm.hwnd);
                        threadList.Add(socketThread);
                        Thread thread = new Thread(new ThreadStart(socketThread.start));
                        thread.Start();
                        break;
                    }
            }

            return 0;
        }

        /// <summary>
        /// 终止线程
        /// </summary>
        /// <returns></returns>
        public static int stop()
        {
            for (int index = 0; index < threadList.Count; ++index)
            {
                BasicThread t = (BasicThread)threadList[index];
                if (t.isThreadRunning())
                {
                    t.stop();
                }
            }
            return 0;
        }

        /// <summary>
        /// 测试弹幕
        /// </summary>
        /// <returns></returns>
        public static int test()
        {
            // This first name is the fallback for any platform not matched below.
            String giftName = "鲜花";
            switch (platform)
            {
                case PLATFORM.PANDA:
                    giftName = "竹子";
                    break;
                case PLATFORM.BILIBILI:
                    giftName = "勿忘我";
                    break;
                case PLATFORM.LONGZHU:
                    giftName = "鲜花";
                    break;
            }
            // Next's upper bound is exclusive, so the user number is 1 to 9998 and the count 1 to
            // 9; the line goes straight into list, where a running worker's display loop picks it
            // up.
            string s = "测试, 感谢" + random.Next(1, 9999) + "用户赠送的" + random.Next(1, 10) + "个" + giftName;
            addInfo2List(s);
            return 0;
        }

        /// <summary>
        /// 获取自动更新访问地址
        /// </summary>
        public static string getUpdateUrl()
        {
            switch(platform)
            {
                case PLATFORM.PANDA:
                    return "http://www.quavodex.com/app/check_update_thank_panda.php";
                case PLATFORM.BILIBILI:
                    return "http://www.quavodex.com/app/check_update_bilibilithanks.php";
                case PLATFORM.LONGZHU:
                    return "http://www.quavodex.com/app/check_update_longzhuthanks.php";
            }
            // Platforms without an update address get an empty string.
            return "";
        }

        /// <summary>
        /// 从感谢列表中随机获取一个感谢词
        /// </summary>
        /// <returns></returns>
        public static string getRandomThanksString(string s, string defaultS)
        {
            // Lines are split on '\n' only, so with CRLF text a chosen line keeps its trailing
            // '\r'. Trim is used only to skip blank lines, not to clean the kept ones. A null s
            // throws NullReferenceException.
            string[] allThanks = s.Trim().Split('\n');
            ArrayList rightList = new ArrayList();
            string str = "";
            for (int i = 0; i < allThanks.Length; i++)
            {
                if (allThanks[i] != null && allThanks[i].Trim().Length > 0)
                {
                    rightList.Add(allThanks[i]);
                }
            }

            if (rightList.Count >= 1)
            {
                // The pick is uniform because Next(0, Count) returns 0 to Count-1; for example
                // "a\n\n b" gives two candidates, "a" and " b".
                int resI = random.Next(0, rightList.Count);
                str = (String)rightList[resI];
                // A {换行} marker inside a line becomes a CRLF, so one thanks entry can span several
                // display lines.
                str = str.Replace("{换行}", "\r\n");
            }
            else
            {
                // When there is no non-blank line, defaultS is returned as given, with no marker
                // replacement.
                str = defaultS;
            }
            return str;
        }

        /// <summary>
        /// 将消息显示到窗口
        /// </summary>
        /// <param name="s"></param>
        public static void addInfo2List(String s)
        {
            // A status line has no user or gift name, and its sendTime is the construction time
            // set by the Data constructor.
            Data data = new Data();
            data.giftNumber = -1;
            data.showString = s;

            list.Add(data);
        }

        /// <summary>
        /// 获取最终的显示字符串
        /// </summary>
        /// <param name="showList"></param>
        /// <returns></returns>
        public static String getShowString(ArrayList showList)
        {
            String str = "";
            // The loop walks from the last item to the first, so the newest entry is on top, and a
            // CRLF goes before every item except the first one written. For example [A,B,C] gives
            // "C\r\nB\r\nA", and an empty list gives "".
            for (int i = showList.Count - 1; i >= 0; --i)
            {
                Data data = (Data)showList[i];
                if (i != showList.Count - 1)
                {
                    str += "\r\n";
                }
                str += data.showString;
            }
            return str;
        }

        /// <summary>
        /// 优化时间
        /// </summary>
        /// <param name="listCount"></param>
        /// <param name="showSize"></param>
        /// <param name="showSecond"></param>
        /// <param name="sendTime"></param>
        /// <returns></returns>
        public static long optimizShowTime(int listCount, int showSize, int showSecond, long sendTime)
        {
            // listCount is compared with showSize times 2.0, 1.8, 1.6, 1.4 and 1.2 (both sides
            // scaled by ten to stay in integers). For the first ratio exceeded, (showSecond /
            // ratio*10) * 10 is subtracted using integer division, and the earlier sendTime makes
            // the worker's age check expire the entry sooner. Example: showSize 5, showSecond 60,
            // listCount 11 gives 110 > 100, so (60/20)*10 = 30 is subtracted; at ratio 1.8 the
            // same showSecond also gives (60/18)*10 = 30.
            if (listCount * 10 > showSize * 20)
            {
                sendTime -= (showSecond / 20) * 10;
            }
            else if (listCount * 10 > showSize * 18)
            {
                sendTime -= (showSecond / 18) * 10;
            }
            else if (listCount * 10 > showSize * 16)
            {
                sendTime -= (showSecond / 16) * 10;
            }
            else if (listCount * 10 > showSize * 14)
            {
                sendTime -= (showSecond / 14) * 10;
            }
            else if (listCount * 10 > showSize * 12)
            {
                sendTime -= (showSecond / 12) * 10;
            }
            // When listCount is at most 1.2 times showSize, or showSecond is below the chosen
            // divisor, sendTime comes back unchanged.
            return sendTime;
        }
    }
}
