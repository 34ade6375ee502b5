/*
 * Starts a program under mono with the given arguments and an http_proxy environment variable, and
 * collects its standard output lines asynchronously into a locked list. Send writes UTF-8 lines to
 * the program's input. Has, Output and WaitFor read or poll the collected lines. PressReturnUntil
 * uses xdotool to find visible windows that were not there when the object was built, and presses
 * Return on them. Dispose kills the program if it is still running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PandaThanksBLL.Tests
{
    /// <summary>
    /// 作为进程运行的程序 (Host.exe 等): 写入标准输入, 收集标准输出的每一行
    /// </summary>
    public class ProgramProcess : IDisposable
    {
        /// <summary>
        /// Five levels above the test output folder; every exe path given to the constructor is
        /// resolved against it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        private readonly Process process;
        private readonly List<string> lines = new List<string>();
        // 启动前已经显示的窗口 (如测试进程自己留下的窗体), 按回车时跳过
        private readonly string[] windowsBefore = visibleWindows();

        public ProgramProcess(string exe, string arguments, string httpProxy)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Root, exe) + "\" " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.StandardOutputEncoding = Encoding.UTF8;
            info.EnvironmentVariables["http_proxy"] = httpProxy;
            process = Process.Start(info);
            // The handler is attached before BeginOutputReadLine so no line is missed; null Data
            // marks the end of the stream and is skipped.
            process.OutputDataReceived += (s, e) =>
            {
                lock (lines)
                {
                    if (e.Data != null)
                    {
                        lines.Add(e.Data);
                    }
                }
            };
            process.BeginOutputReadLine();
        }

        public static ProgramProcess Host(int platform, string httpProxy)
        {
            return new ProgramProcess("example/Host/bin/Debug/net48/Host.exe", platform.ToString(), httpProxy);
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once, so the
            // port is returned with nothing listening on it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Send(string line)
        {
            // Writing bytes to BaseStream sends UTF-8 whatever the StandardInput writer's encoding
            // is. Flush makes the line reach the program at once.
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
            process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
            process.StandardInput.BaseStream.Flush();
        }

        public bool Has(string text)
        {
            lock (lines)
            {
                return lines.Any(l => l.Contains(text));
            }
        }

        public string Output
        {
            get
            {
                lock (lines)
                {
                    return string.Join("\n", lines);
                }
            }
        }

        /// <summary>
        /// 等到输出里出现 text, 返回是否出现
        /// </summary>
        public bool WaitFor(string text, int seconds = 20)
        {
            // Polls every 100 ms, so seconds * 10 rounds; the last Has catches text that arrived
            // during the final sleep.
            for (int i = 0; i < seconds * 10 && !Has(text); i++)
            {
                Thread.Sleep(100);
            }
            return Has(text);
        }

        /// <summary>
        /// 在这个进程显示出来的对话框上按回车 (它的 AcceptButton), 直到输出里出现 text
        /// </summary>
        public bool PressReturnUntil(string text)
        {
            // 40 rounds of 500 ms, about 20 s; in each round the first new visible window gets
            // focus and a Return key.
            for (int i = 0; i < 40 && !Has(text); i++)
            {
                string window = visibleWindows().Except(windowsBefore).FirstOrDefault();
                if (window != null)
                {
                    run("xdotool", "windowfocus " + window);
                    run("xdotool", "key Return");
                }
                Thread.Sleep(500);
            }
            return Has(text);
        }

        private static string[] visibleWindows()
        {
            // The pattern "." matches any window with a non-empty name. RemoveEmptyEntries drops
            // the empty entry after the trailing newline.
            return run("xdotool", "search --onlyvisible --name .").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string run(string file, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process p = Process.Start(info))
            {
                // Standard output is read to the end before WaitForExit, so the child cannot block
                // on a full pipe while the caller waits.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
            // This is reached both after Kill and after a normal exit, so the process has ended
            // before Dispose.
            process.WaitForExit();
            process.Dispose();
        }
    }
}
