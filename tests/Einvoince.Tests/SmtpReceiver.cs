/*
 * Gives the email tests a real SMTP endpoint. It picks a free loopback port, starts the receiver
 * process on it, and blocks until the port accepts connections. Dispose stops the process and
 * deletes its mail folder, so each instance should be disposed once its test ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Einvoince.Tests
{
    /// <summary>
    /// A local SMTP receiver on 127.0.0.1: Debian's python3-aiosmtpd, run by /usr/bin/python3
    /// with its Mailbox handler, which keeps every mail it receives in a Maildir folder.
    /// Messages returns the raw text of the mails received so far.
    /// </summary>
    internal sealed class SmtpReceiver : IDisposable
    {
        private readonly Process process;
        private readonly string mailDir = Path.Combine(Path.GetTempPath(), "smtp-" + Guid.NewGuid().ToString("N"));

        public int Port { get; private set; }

        public SmtpReceiver()
        {
            // Binding to port 0 makes the OS choose a free port. The probe is stopped so that the
            // receiver can bind to that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m aiosmtpd -n -l 127.0.0.1:" + Port + " -c aiosmtpd.handlers.Mailbox " + mailDir)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            });
            // Polls up to 100 times with 100 ms pauses, about ten seconds in all, until a
            // connection succeeds. A successful connection returns from the constructor.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            // Dispose runs before the throw so that a server that has started late is not left
            // running.
            Dispose();
            throw new InvalidOperationException("aiosmtpd did not start on port " + Port);
        }

        public string[] Messages
        {
            get
            {
                // Delivered mails appear as files in the Maildir's "new" subfolder, which does not
                // exist before the first mail, so an empty array is returned then.
                string dir = Path.Combine(mailDir, "new");
                return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(File.ReadAllText).ToArray() : new string[0];
            }
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.Dispose();
            if (Directory.Exists(mailDir)) Directory.Delete(mailDir, true);
        }
    }
}
