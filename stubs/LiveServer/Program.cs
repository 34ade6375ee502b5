/*
 * LiveServer: stand-in for the Panda TV, Bilibili and Longzhu servers (not the real platforms).
 * 作为 HTTP 代理 (http_proxy=http://127.0.0.1:端口) 回答插件的查询, 并充当熊猫和 Bilibili 的弹幕服务器.
 * 标准输入的每一行是直播间里的一条消息 (平台自己的 JSON): 发给当时已连接的弹幕客户端 (熊猫, Bilibili),
 * 龙珠则在下一次轮询时取到.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace LiveServer
{
    class Program
    {
        // 直播间里的全部消息, 龙珠按序号读取 (第 k 条的序号为 k + 1)
        private static readonly List<string> messages = new List<string>();
        // 已连接的弹幕客户端和它们的消息封包方法
        private static readonly Dictionary<NetworkStream, Func<byte[], byte[]>> clients = new Dictionary<NetworkStream, Func<byte[], byte[]>>();
        // 非数字房间名对应的房间号
        private static readonly Dictionary<string, int> roomIds = new Dictionary<string, int>();
        private static int pandaPort;

        static void Main(string[] args)
        {
            int httpPort = args.Length > 0 ? int.Parse(args[0]) : 8080;
            Console.OutputEncoding = new UTF8Encoding(false);
            listen(httpPort, serveHttp);
            pandaPort = listen(0, servePanda);
            listen(88, serveBilibili);
            Console.WriteLine("ready: http proxy 127.0.0.1:" + httpPort + ", panda chat 127.0.0.1:" + pandaPort + ", bilibili chat 127.0.0.1:88");

            StreamReader input = new StreamReader(Console.OpenStandardInput(), Encoding.UTF8);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                lock (messages)
                {
                    messages.Add(line);
                }
                byte[] body = Encoding.UTF8.GetBytes(line);
                lock (clients)
                {
                    foreach (KeyValuePair<NetworkStream, Func<byte[], byte[]>> client in clients.ToList())
                    {
                        write(client.Key, client.Value(body));
                    }
                    Console.WriteLine("message to " + clients.Count + " chat clients: " + line);
                }
            }
            Environment.Exit(0);
        }

        private static int listen(int port, Action<TcpClient> serve)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Thread accept = new Thread(() =>
            {
                while (true)
                {
                    TcpClient tcp = listener.AcceptTcpClient();
                    NetworkStream stream = tcp.GetStream();
                    Thread session = new Thread(() =>
                    {
                        try
                        {
                            serve(tcp);
                        }
                        catch (Exception)
                        {
                        }
                        lock (clients)
                        {
                            clients.Remove(stream);
                        }
                        tcp.Close();
                    });
                    session.IsBackground = true;
                    session.Start();
                }
            });
            accept.IsBackground = true;
            accept.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private static void write(NetworkStream stream, byte[] packet)
        {
            try
            {
                lock (stream)
                {
                    stream.Write(packet, 0, packet.Length);
                }
            }
            catch (Exception)
            {
                lock (clients)
                {
                    clients.Remove(stream);
                }
            }
        }

        /// <summary>
        /// 房间号: 数字房间名就是房间号, 其它名字依次分配一个
        /// </summary>
        private static int roomId(string name)
        {
            int id;
            if (int.TryParse(name, out id))
            {
                return id;
            }
            lock (roomIds)
            {
                if (!roomIds.TryGetValue(name, out id))
                {
                    id = 100000 + roomIds.Count;
                    roomIds[name] = id;
                }
                return id;
            }
        }

        private static string answer(Uri uri)
        {
            string[] path = uri.AbsolutePath.Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (uri.Host == "www.panda.tv" && uri.AbsolutePath == "/ajax_chatinfo")
            {
                int rid = roomId(HttpUtility.ParseQueryString(uri.Query)["roomid"] ?? "");
                return "{\"errno\":0,\"errmsg\":\"\",\"data\":{\"rid\":" + rid + ",\"appid\":\"134224728\",\"ts\":" + (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds
                    + ",\"sign\":\"" + Guid.NewGuid().ToString("N") + "\",\"chat_addr_list\":[\"127.0.0.1:" + pandaPort + "\"]}}";
            }
            if (uri.Host == "live.bilibili.com" && uri.AbsolutePath == "/api/player")
            {
                return "<chatid>" + (HttpUtility.ParseQueryString(uri.Query)["id"] ?? "") + "</chatid><server>127.0.0.1</server>";
            }
            if (uri.Host == "live.bilibili.com" && path.Length == 2)
            {
                return "<html><script>var ROOMID = " + roomId(path[1]) + ";</script></html>";
            }
            if (uri.Host == "star.longzhu.com" && path.Length == 2)
            {
                return "<html><script>var roomInfo = { roomId: " + roomId(path[1]) + " };</script></html>";
            }
            if (uri.Host == "mb.tga.plu.cn" && path.Length == 7 && path[1] == "chatroom" && path[2] == "msgs" && path[6] == "_c_1i90a7a")
            {
                long next = long.Parse(path[5]);
                lock (messages)
                {
                    // 序号 0 是新来的客户端: 只取以后的消息
                    int start = next == 0 ? messages.Count : (int)Math.Min(next - 1, messages.Count);
                    List<string> after = messages.Skip(start).ToList();
                    return "_c_1i90a7a({\"count\":" + after.Count + ",\"from\":" + (start + 1) + ",\"next\":" + (messages.Count + 1)
                        + ",\"msgs\":[" + string.Join(",", after) + "]})";
                }
            }
            return null;
        }

        /// <summary>
        /// HTTP 代理: 请求行里是完整的地址
        /// </summary>
        private static void serveHttp(TcpClient tcp)
        {
            NetworkStream stream = tcp.GetStream();
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            Uri uri;
            string body = request.Length > 1 && Uri.TryCreate(request[1], UriKind.Absolute, out uri) ? answer(uri) : null;
            string status = body == null ? "404 Not Found" : "200 OK";
            Console.WriteLine("http: " + string.Join(" ", request) + " -> " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: "
                + bytes.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 熊猫弹幕: 加入包之后, 回应每个心跳; 消息包为 00 06 00 03 + 4 字节长度 + JSON
        /// </summary>
        private static void servePanda(TcpClient tcp)
        {
            NetworkStream stream = tcp.GetStream();
            byte[] buffer = new byte[2048];
            stream.Read(buffer, 0, buffer.Length);
            write(stream, new byte[] { 0x00, 0x06, 0x00, 0x06 });
            lock (clients)
            {
                clients[stream] = body => packet(new byte[] { 0x00, 0x06, 0x00, 0x03, 0, 0, 0, 0 }, 4, body);
            }
            Console.WriteLine("panda chat: joined");
            while (stream.Read(buffer, 0, buffer.Length) > 0)
            {
                write(stream, new byte[] { 0x00, 0x06, 0x00, 0x01 });
            }
        }

        /// <summary>
        /// Bilibili 弹幕: 12 字节的加入包 (房间号在 4-7 字节), 每个心跳 (01 02 00 04) 回应在线人数 00 01 + 4 字节;
        /// 消息包为 00 04 + 2 字节总长度 + JSON
        /// </summary>
        private static void serveBilibili(TcpClient tcp)
        {
            NetworkStream stream = tcp.GetStream();
            byte[] buffer = new byte[2048];
            int length = stream.Read(buffer, 0, 12);
            int room = length == 12 ? (buffer[4] << 24) | (buffer[5] << 16) | (buffer[6] << 8) | buffer[7] : 0;
            lock (clients)
            {
                clients[stream] = body => packet(new byte[] { 0x00, 0x04, 0, 0 }, 2, body);
            }
            Console.WriteLine("bilibili chat: joined room " + room);
            do
            {
                int online;
                lock (clients)
                {
                    online = clients.Count;
                }
                write(stream, new byte[] { 0x00, 0x01, 0, 0, 0, (byte)online });
            }
            while (stream.Read(buffer, 0, buffer.Length) > 0);
        }

        /// <summary>
        /// 消息包: 包头之后是 JSON, 包头从 lengthStart 到末尾写入包的总长度
        /// </summary>
        private static byte[] packet(byte[] head, int lengthStart, byte[] body)
        {
            byte[] result = new byte[head.Length + body.Length];
            head.CopyTo(result, 0);
            body.CopyTo(result, head.Length);
            for (int i = head.Length - 1, total = result.Length; i >= lengthStart; i--, total >>= 8)
            {
                result[i] = (byte)total;
            }
            return result;
        }
    }
}
