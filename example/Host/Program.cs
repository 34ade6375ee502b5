/*
 * Reads commands from standard input on a background thread and runs each one on the UI thread
 * that Application.Run pumps, printing the command and its result as UTF-8. Send blocks until each
 * command returns, so commands run one at a time in input order.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Host
{
    /// <summary>
    /// 示例宿主: 逐行读取标准输入里的命令, 在界面线程上交给插件执行, 打印命令和返回值
    /// </summary>
    class Program
    {
        // 宿主的窗口 (stubs/user32.c): 从此按窄字符 (ANSI) 读取字符串
        [DllImport("User32.dll")]
        private static extern void readNarrow();

        [STAThread]
        static void Main(string[] args)
        {
            // 可选参数: 平台编号 (3 龙珠, 5 熊猫, 6 Bilibili)
            if (args.Length > 0)
            {
                // int.Parse throws on a non-numeric argument, so the host stops before reading any
                // input.
                PandaThanksBLL.ControlBLL.platform = int.Parse(args[0]);
            }
            // false means no byte order mark is written.
            Console.OutputEncoding = new UTF8Encoding(false);

            // Created on the main thread, so Send runs its callback on that thread.
            WindowsFormsSynchronizationContext ui = new WindowsFormsSynchronizationContext();
            Thread reader = new Thread(() =>
            {
                StreamReader input = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8);
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    if (line == "ASCII")
                    {
                        // The "ASCII" line is still passed on to Command afterwards.
                        readNarrow();
                    }
                    ui.Send(state => Console.WriteLine(line + " => " + PandaThanksBLL.PandaThanksBLL.Command(line)), null);
                }
                // 输入结束, 宿主退出
                Environment.Exit(0);
            });
            reader.IsBackground = true;
            reader.Start();

            // 宿主的界面线程: 插件的窗口在这里创建和显示
            Application.Run();
        }
    }
}
