/*
 * Static bridge between a host program, which addresses windows by integer handles, and this
 * library's settings forms and worker threads. The host drives it with Command strings: init:
 * registers a handle with its own SetForm, Set: loads settings, ShowForm: edits them, and start:
 * and stop: run or halt that form's worker. Settings are kept in public static fields, which the
 * worker threads copy on every loop pass. Everything sent back to the host travels as WM_COPYDATA,
 * with a type code in dwData: 1 display text, 200 log, 101 int, 102 string, 103 colour, 203 random
 * colour. A handle must be registered with init: before the other commands act on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;

namespace PandaThanksBLL
{
    public class PandaThanksBLL
    {
        /// <summary>
        /// WM_COPYDATA is the standard Win32 message for passing a data block to another window;
        /// 0x400 equals WM_USER, so the two ASCII-mode messages are 0x405 and 0x406.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;         //   定义消息常量
        private const int WM_MYMESSAGE = 0x400;
        public const int WM_OPENASCII = WM_MYMESSAGE + 5;
        public const int WM_CLOSEASCII = WM_MYMESSAGE + 6;


         /// <summary>
         /// Two entry points to the same SendMessage, differing only in how the struct's string is
         /// marshalled.
         /// </summary>
         [DllImport("User32.dll", EntryPoint = "SendMessage")]
         static extern int SendMessage(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);
        
         [DllImport("User32.dll", EntryPoint = "SendMessage")]
         static extern int SendMessage2(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT2 lParam);

        [DllImport("User32.dll")]
        static extern int FindWindow(string lpClassName, string lpWindowName);

        
        /// <summary>
        /// Chooses the text encoding for every WM_COPYDATA send; the ASCII command sets it, and
        /// init: and ShowForm: copy it into the form's checkbox.
        /// </summary>
        public static bool isASCII = false;
        /// <summary>
        /// Pairs a host window handle with the settings form that serves it.
        /// </summary>
        public class BLLForm
        {
            public int hwnd;
            public SetForm form = new SetForm();
        }
        /// <summary>
        /// Holds one entry per registered host handle; every lookup is a linear scan by hwnd.
        /// </summary>
        public static List<BLLForm> blls = new List<BLLForm>();
        /// <summary>
        /// The most recently registered entry; SetCurrentStr reads its random-colour options
        /// regardless of which hwnd it is sending to.
        /// </summary>
        public static BLLForm form = new BLLForm();
        public static ToolboxForm toolBoxForm = new ToolboxForm();
        /// <summary>
        /// Current settings, overwritten by Set: and copied into worker threads by updatePara.
        /// ThanksString's $sender$, $num$ and $gift$ placeholders are filled in for each gift.
        /// </summary>
        public static string RoomName = "";
        public static string ThanksString = "感谢$sender$赠送的$num$个$gift$";
        public static string NoThanksString = "o(∩_∩)o 欢迎送礼物";
        public static int ShowSecond = 10;
        public static int ShowSize = 10;
        public static bool isNoThanks = false;
        public static bool isUseToolBox = false;
        public static bool isSaveRecord = false;
        public static string saveFolderDir = Common.Common.GetMyDocumentDir();

        public static int giftLimitMode = 0;
        /// <summary>
        /// Layout of the Win32 COPYDATASTRUCT. The marshaller copies lpData to native memory as a
        /// UTF-16 string for the duration of the call.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpData;
        }

        /// <summary>
        /// Same layout with lpData marshalled as an ANSI string; it is used in ASCII mode.
        /// </summary>
        public struct COPYDATASTRUCT2
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// Registers a handle once, so repeating init: with a known handle changes nothing. A new
        /// handle gets its own SetForm, becomes the current form, and is also stored in the static
        /// SetForm.hwnd.
        /// </summary>
        public static void initHwnd(int value)
        {
            bool isOk = false;
            foreach (BLLForm t in blls)
            {
                if (t.hwnd == value)
                {
                    isOk = true;
                    break;
                }
            }
            if (!isOk)
            {
                SetForm.hwnd = value;
                // 每个窗口一个设置窗体, 不改动已登记的窗口
                form = new BLLForm();
                form.hwnd = value;
                form.form.useASCIICheckBox.Checked = isASCII;
                blls.Add(form);
            }
        }
        /// <summary>
        /// 发送普通消息，不可用非ASCII
        /// </summary>
        public static void SendMyMess(int Handle, int message, int wParam, string lParam)
        {
            // Sends any message id with a COPYDATASTRUCT in lParam: the caller's wParam goes into
            // dwData, and the real wParam is 0. cbData is the UTF-16 byte count plus one, so "ab"
            // (4 bytes) gives 5 and the empty string from confirm gives 1. Handles of 0 or below
            // are skipped.
            byte[] sarr = System.Text.Encoding.Unicode.GetBytes(lParam);
            int len = sarr.Length;
            COPYDATASTRUCT cds;
            cds.dwData = (IntPtr)wParam;
            cds.cbData = len + 1;
            cds.lpData = lParam;
            if (Handle > 0)
            {
                SendMessage(Handle, message, 0, ref cds);
            }
        }
        /// <summary>
        /// 发送拷贝数据，可用于非ASCII
        /// </summary>
        public static void SendMess(int Handle, int wParam, string lParam)
        {
            // dwData carries the type code. cbData is the byte count in the chosen encoding plus
            // one: UTF-16 "感谢" is 4 bytes, so cbData is 5; in ASCII mode the count depends on the
            // system ANSI code page.
            if (!isASCII)
            {
                byte[] sarr = System.Text.Encoding.Unicode.GetBytes(lParam);
                int len = sarr.Length;
                COPYDATASTRUCT cds;
                cds.dwData = (IntPtr)wParam;
                cds.cbData = len + 1;
                cds.lpData = lParam;
                if (Handle > 0)
                {
                    SendMessage(Handle, WM_COPYDATA, 0, ref cds);
                }
            }
            else
            {
                byte[] sarr = System.Text.Encoding.Default.GetBytes(lParam);
                int len = sarr.Length;
                COPYDATASTRUCT2 cds;
                cds.dwData = (IntPtr)wParam;
                cds.cbData = len + 1;
                cds.lpData = lParam;
                if (Handle > 0)
                {
                    SendMessage2(Handle, WM_COPYDATA, 0, ref cds);
                }
            }
        }

        /// <summary>
        /// 发送命令.
        /// </summary>
        public static void Send(int hwnd, int value1, string value2)
        {
            if (hwnd > 0)
            {
                SendMess(hwnd, value1, value2);
            }
        }
        
        public static int position = 0;

        /// <summary>
        /// Shows the toolbox only when it is enabled. The form is recreated if stop: has closed and
        /// cleared it, and its output is set up again with the current record settings on every
        /// start.
        /// </summary>
        public static void startToolBox()
        {
            if(isUseToolBox)
            {
                if (toolBoxForm == null)
                {
                    toolBoxForm = new ToolboxForm();
                }
                toolBoxForm.Show();
                toolBoxForm.initOutput(isSaveRecord, saveFolderDir);
            }
        }


        public static bool isStop = false;
        /// <summary>
        /// 执行命令
        /// </summary>
        public static int Command(String command)
        {
            // Returns 0 for handled or unknown commands, 10 when the handle is not registered, and
            // 1 when the settings dialog is cancelled. Any exception is shown in a message box and
            // 0 is returned.
            command = command.Trim();
            try
            {
                if (command == "debuginit")
                {
                    return 0;
                }
                if (command == "quit")
                {
                    foreach (BLLForm bll in blls)
                    {
                        bll.form.Close();
                    }
                    return 0;
                }
                // 初始化
                if (command.StartsWith("init:"))
                {
                    // init: has no early return, but none of the later checks can match its
                    // prefix, so it ends by returning 0.
                    String hwndStr = command.Substring("init:".Length);
                    initHwnd(int.Parse(hwndStr));
                }
                // ASCII switches every later send to the ANSI struct.
                if (command == "ASCII")
                {
                    isASCII = true;
                }
                // start: always calls Stop before Start on the handle's form, then shows the
                // toolbox if it is enabled; an unknown handle is ignored.
                if (command.StartsWith("start:"))
                {
                    String hwndStr = command.Substring("start:".Length);
                    int hwnd = int.Parse(hwndStr);
                    foreach (BLLForm bll in blls)
                    {
                        if (bll.hwnd == hwnd)
                        {
                            bll.form.Stop();
                            bll.form.Start();
                            startToolBox();
                            break;
                        }
                    }
                    return 0;
                }
                // stop: also closes the single shared toolbox, which serves every handle.
                if (command.StartsWith("stop:"))
                {
                    String hwndStr = command.Substring("stop:".Length);
                    int hwnd = int.Parse(hwndStr);
                    foreach (BLLForm bll in blls)
                    {
                        if (bll.hwnd == hwnd)
                        {
                            bll.form.Stop();
                            if(toolBoxForm != null)
                            {
                                toolBoxForm.Close();
                                // 关闭后的窗体已释放, 下次 start 时重新创建
                                toolBoxForm = null;
                            }
                            break;
                        }
                    }
                    return 0;
                }
                // 显示设置窗口
                if (command.StartsWith("ShowForm:"))
                {
                    String hwndStr = command.Substring("ShowForm:".Length);
                    int hwnd = int.Parse(hwndStr);
                    bool isHas = false;
                    BLLForm target = null;
                    foreach (BLLForm bll in blls)
                    {
                        if (bll.hwnd == hwnd)
                        {
                            isHas = true;
                            target = bll;
                            break;
                        }
                    }
                    if (!isHas)
                    {
                        return 10;
                    }

                    // Refreshes the dialog from the current state before showing it modally; any
                    // result other than OK returns 1.
                    target.form.ShowIcon = false;
                    target.form.useASCIICheckBox.Checked = isASCII;
                    target.form.refreshOutLineState();
                    if (target.form.ShowDialog() != DialogResult.OK)
                    {
                        return 1;
                    }
                    return 0;
                }
                // 设置字体参数
                if (command.StartsWith("Set:"))
                {
                    // 字体{|}颜色{|}大小{|}透明度
                    String subcmd = command.Substring("Set:".Length);
                    // Fields are split on {|} in this order: 0 handle, 1 font, 2 text colour, 3
                    // size, 4 text alpha, 5 background colour, 6 background alpha, 7 random colour
                    // flag, 8 random mode, 9–11 bold, italic, underline, 12 outline flag, 13
                    // outline alpha, 14 outline colour, 15 outline size, 16 room name, 17 thanks
                    // text, 18 idle text, 19 show seconds, 20 show size, 21 idle flag, 22 toolbox
                    // flag, 23 save record flag, 24 save folder, 25 gift limit mode.
                    String[] split = subcmd.Split(new string[] { "{|}" }, StringSplitOptions.None);
                    int hwnd = int.Parse(split[0]);
                    BLLForm target = null;
                    bool isHas = false;
                    foreach (BLLForm bll in blls)
                    {
                        if (bll.hwnd == hwnd)
                        {
                            isHas = true;
                            target = bll;
                            break;
                        }
                    }
                    if (!isHas)
                    {
                        return 10;
                    }

                    // 设置值
                    target.form.fontButton.Text = split[1];
                    // Colours arrive as signed ARGB integers, the inverse of Color.ToArgb; for
                    // example, -1 is opaque white.
                    target.form.foreColorPanel.BackColor = System.Drawing.Color.FromArgb(int.Parse(split[2]));
                    target.form.foreColorDialog.Color = target.form.foreColorPanel.BackColor;
                    target.form.sizeNumericUpDown.Value = int.Parse(split[3]);
                    target.form.foreColorAlpha.Text = split[4];
                    target.form.backgroundPanel.BackColor = Color.FromArgb(int.Parse(split[5]));
                    target.form.backgroundColorDialog.Color = target.form.backgroundPanel.BackColor;
                    target.form.backGroundAlpha.Text = split[6];
                    // Flags 7 and 9 to 12 are true only for exactly "1"; flags 21 to 23 are parsed
                    // as integers and are true when above zero.
                    target.form.randomColorCheckBox.Checked = split[7] == "1";
                    target.form.randomColorType.Enabled = target.form.randomColorCheckBox.Checked;

                    int randomModeType = int.Parse(split[8]);
                    target.form.randomColorType.SelectedIndex = randomModeType;

                    target.form.isB.Checked = split[9] == "1";
                    target.form.isI.Checked = split[10] == "1";
                    target.form.isU.Checked = split[11] == "1";
                    target.form.useOutLineCheckBox.Checked = split[12] == "1";

                    target.form.outLineAlpha.Text = split[13];
                    target.form.outlineColorPanel.BackColor = Color.FromArgb(int.Parse(split[14]));
                    target.form.outLineColorDialog.Color = target.form.outlineColorPanel.BackColor;
                    target.form.outlineSizeValue.Value = int.Parse(split[15]);
                    target.form.roomNameTextBox.Text = split[16].Trim();
                    target.form.thanksStringTextBox.Text = split[17].Trim();
                    target.form.noThanksStringTextBox.Text = split[18].Trim();
                    target.form.showSecondTextBox.Text = split[19].Trim();
                    target.form.showSizeTextBox.Text = split[20].Trim();
                    target.form.noThanksStringCheckBox.Checked = int.Parse(split[21].Trim()) > 0;
                    target.form.useToolBoxCheckBox.Checked = int.Parse(split[22].Trim()) > 0;
                    target.form.toolboxSaveRecordCheckBox.Checked = int.Parse(split[23].Trim()) > 0;
                    target.form.toolboxFolderLabel.Text = split[24].Trim();
                    // An empty folder shows the documents folder in the form, while saveFolderDir
                    // below takes field 24 as given.
                    if(Common.Common.isEmptyString(target.form.toolboxFolderLabel.Text))
                    {
                        target.form.toolboxFolderLabel.Text = Common.Common.GetMyDocumentDir();
                    }

                    giftLimitMode = int.Parse(split[25].Trim());
                    // Only one GiftLimit constant has its own radio button; any other value
                    // selects the no-limit button.
                    switch (giftLimitMode)
                    {
                        case GiftLimit.LONGZHU_FLOWER:
                            target.form.giftLimitLongzhuFlowerRadioButton.Checked = true;
                            break;
                        default:
                            target.form.giftLimitNoneRadioButton.Checked = true;
                            break;
                    }
                    // The statics are written last, so a missing field or an earlier parse error
                    // leaves them unchanged, while form fields set before the failure keep their
                    // new values.
                    RoomName = split[16].Trim();
                    ThanksString = split[17].Trim();
                    NoThanksString = split[18].Trim();
                    ShowSecond = int.Parse(split[19].Trim());
                    ShowSize = int.Parse(split[20].Trim());
                    isNoThanks = int.Parse(split[21].Trim()) > 0;
                    isUseToolBox = target.form.useToolBoxCheckBox.Checked;
                    isSaveRecord = target.form.toolboxSaveRecordCheckBox.Checked;
                    saveFolderDir = split[24].Trim();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("发生错误:" + e.Message);
            }
            return 0;

        }

        public static void sleep()
        {
            System.Threading.Thread.Sleep(10000);
        }

        /// <summary>
        /// Pushes the handle's form values back to the host: first the ASCII mode as a bare
        /// message, then every setting as name|value through SetString, SetInt or SetColor,
        /// matching the fields that Set: reads. Unregistered handles are ignored. A non-numeric
        /// alpha or show text makes Int32.Parse throw out of the method after the earlier settings
        /// have already been sent.
        /// </summary>
        public static void confirm(int hwnd)
        {
            BLLForm target = null;
            bool isok = false;
            foreach (BLLForm bll in PandaThanksBLL.blls)
            {
                if (bll.hwnd == hwnd)
                {
                    isok = true;
                    target = bll;
                    break;
                }
            }
            if(!isok)
            {
                return;
            }

            if (isASCII)
            {
                SendMyMess(hwnd, WM_OPENASCII, 0, "");
            }
            else
            {
                SendMyMess(hwnd, WM_CLOSEASCII, 0, "");
            }

            SetString(hwnd, "font", target.form.fontButton.Text);
            SetInt(hwnd, "fontSize", (int)target.form.sizeNumericUpDown.Value);
            SetInt(hwnd, "textOpacity", Int32.Parse(target.form.foreColorAlpha.Text));
            SetColor(hwnd, "color", target.form.foreColorPanel.BackColor);
            SetColor(hwnd, "backgroundColor", target.form.backgroundPanel.BackColor);
            SetInt(hwnd, "backgroundOpacity", Int32.Parse(target.form.backGroundAlpha.Text));
            SetInt(hwnd, "bold", target.form.isB.Checked ? 1 : 0);
            SetInt(hwnd, "italic", target.form.isI.Checked ? 1 : 0);
            SetInt(hwnd, "underline", target.form.isU.Checked ? 1 : 0);
            SetInt(hwnd, "outline", target.form.useOutLineCheckBox.Checked ? 1 : 0);
            SetInt(hwnd, "outlineOpacity", Int32.Parse(target.form.outLineAlpha.Text));
            SetColor(hwnd, "outlineColor", target.form.outlineColorPanel.BackColor);
            SetInt(hwnd, "outlineSize", (int)target.form.outlineSizeValue.Value);
            SetInt(hwnd, "RandomModeType", target.form.randomColorType.SelectedIndex);
            SetInt(hwnd, "RandomColor", target.form.randomColorCheckBox.Checked ? 1 : 0);

            SetString(hwnd, "room_name", target.form.roomNameTextBox.Text);
            SetString(hwnd, "thanks_string", target.form.thanksStringTextBox.Text);
            SetString(hwnd, "no_thanks_string", target.form.noThanksStringTextBox.Text);

            SetInt(hwnd, "show_second",Int32.Parse(target.form.showSecondTextBox.Text));
            SetInt(hwnd, "show_size", Int32.Parse(target.form.showSizeTextBox.Text));
            SetInt(hwnd, "is_no_thanks", target.form.noThanksStringCheckBox.Checked ? 1 : 0);
            SetInt(hwnd, "is_use_toolbox", target.form.useToolBoxCheckBox.Checked ? 1 : 0);
            SetInt(hwnd, "is_save_record", target.form.toolboxSaveRecordCheckBox.Checked ? 1 : 0);
            // A folder label containing 未选择 is sent as an empty string.
            SetString(hwnd, "save_folder", target.form.toolboxFolderLabel.Text.Contains("未选择") ? "" : target.form.toolboxFolderLabel.Text);
            SetInt(hwnd, "gift_limit_mode",  giftLimitMode);
        }

        private static Random random = new Random();
        /// <summary>
        /// When random colour is on, picks a colour and sends it with code 203 before the text is
        /// sent with code 1. Mode 0 takes any colour. Mode 1 retries up to 100 times for a
        /// brightness above 140 on a 0–240 scale, and any other mode for 70 or below; if no try
        /// passes, the last one is used. RGB 200,200,200 has brightness 200/255 ≈ 0.78, and ×240 ≈
        /// 188, so mode 1 accepts it. A null str sends only the colour.
        /// </summary>
        public static void SetCurrentStr(int hwnd, string str)
        {
            if (form.form.randomColorCheckBox.Checked)
            {
                // Each channel is 0 to 254, because the upper bound of Next is exclusive.
                Color randomColor = Color.FromArgb(random.Next(255), random.Next(255), random.Next(255));
                if (form.form.randomColorType.SelectedIndex == 0)
                {
                    randomColor = Color.FromArgb(random.Next(255), random.Next(255), random.Next(255));
                }
                else
                {
                    for (int i = 0; i < 100; i++)
                    {
                        randomColor = Color.FromArgb(random.Next(255), random.Next(255), random.Next(255));
                        if (form.form.randomColorType.SelectedIndex == 1)
                        {
                            if (randomColor.GetBrightness() * 240f > 140f)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (randomColor.GetBrightness() * 240f <= 70f)
                            {
                                break;
                            }
                        }
                    }
                }
                SetForeRandomColor(hwnd, randomColor);
            }

            if (str != null)
            {
                SendMess(hwnd, 1, str);
            }
        }

        /// <summary>
        /// Uses type code 200, which the host treats separately from display text (code 1).
        /// </summary>
        public static void Log(int hwnd, string str)
        {
            SendMess(hwnd, 200, str);
        }

        /// <summary>
        /// For example, SetInt(h, "fontSize", 12) sends fontSize|12 with code 101.
        /// </summary>
        public static void SetInt(int hwnd, string name, int value)
        {
            SendMess(hwnd, 101, name + "|" + value.ToString());
        }

        public static void SetString(int hwnd, string name, string value)
        {
            SendMess(hwnd, 102, name + "|" + value);
        }

        public static void SetColor(int hwnd, string name, Color value)
        {
            // ToArgb puts alpha in the high byte, so opaque colours are negative; for example,
            // white is -1.
            SendMess(hwnd, 103, name + "|" + value.ToArgb().ToString());
        }
        public static void SetForeRandomColor(int hwnd, Color value)
        {
            SendMess(hwnd, 203, value.ToArgb().ToString());
        }
        /// <summary>
        /// Sends a plain GET with a 15 s timeout and without Expect: 100-continue. A gzip response
        /// is decompressed and the body is read as UTF-8; any failure returns an empty string.
        /// </summary>
        public static string HttpGetConnectToServerFor(String serverUrl)
        {
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(serverUrl);
                request.ContentType = "application/json";
                request.Method = "GET";
                request.Timeout = 15000;
                request.ServicePoint.Expect100Continue = false;

                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                System.IO.Stream myResponseStream = response.GetResponseStream();
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    myResponseStream = new System.IO.Compression.GZipStream(myResponseStream, System.IO.Compression.CompressionMode.Decompress);
                }
                System.IO.StreamReader myStreamReader = new System.IO.StreamReader(myResponseStream, Encoding.UTF8);
                string retString = myStreamReader.ReadToEnd();
                response.Close();
                myStreamReader.Close();
                return retString;
            }
            catch
            {
                return string.Empty;
            }
        }
    }

}
