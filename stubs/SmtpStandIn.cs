// SMTP stand-in: stands in for a mail server, for tests and the example; not a real mail server.
// It answers the plain SMTP that System.Net.Mail.SmtpClient speaks (no TLS, no auth) on a loopback port and
// writes each message it receives, as the raw DATA text, to <folder>/<yyyyMMddHHmmssfff>-<n>.eml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIns
{
    public static class SmtpStandIn
    {
        private static int messageCount;

        public static TcpListener Start(int port, string folder)
        {
            Directory.CreateDirectory(folder);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => Accept(listener, folder)) { IsBackground = true }.Start();
            return listener;
        }

        public static void Run(string[] args)
        {
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("SMTP stand-in on 127.0.0.1:{0}, writing mail to {1}; Ctrl+C ends it.", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        private static void Accept(TcpListener listener, string folder)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                new Thread(() => Serve(client, folder)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client, string folder)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.Latin1))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost SMTP stand-in");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    switch (line.Split(' ')[0].ToUpperInvariant())
                    {
                        case "EHLO":
                        case "HELO":
                            writer.WriteLine("250 localhost");
                            break;
                        // MAIL and RCPT are answered 250 whatever address they carry, and nothing
                        // of them is kept, so the saved file holds only the DATA text. DATA is
                        // also accepted before them, where an SMTP server may refuse it with 503.
                        case "MAIL":
                        case "RCPT":
                        case "RSET":
                        case "NOOP":
                            writer.WriteLine("250 OK");
                            break;
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            if (!Save(reader, folder))
                                return;
                            writer.WriteLine("250 OK");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        default:
                            writer.WriteLine("502 Command not implemented");
                            break;
                    }
                }
            }
        }

        private static bool Save(StreamReader reader, string folder)
        {
            List<string> lines = new List<string>();
            string line;
            while ((line = reader.ReadLine()) != ".")
            {
                if (line == null)
                    return false;
                lines.Add(line.StartsWith(".") ? line.Substring(1) : line);
            }
            string name = string.Format("{0}-{1}.eml", DateTime.Now.ToString("yyyyMMddHHmmssfff"), Interlocked.Increment(ref messageCount));
            File.WriteAllText(Path.Combine(folder, name), string.Join("\r\n", lines) + "\r\n", Encoding.Latin1);
            return true;
        }
    }
}
