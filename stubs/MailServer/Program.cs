// Stand-in for the bug-report mail server (an outside SMTP host): SMTP on loopback with STARTTLS and AUTH, each message written as a .eml file.
using System;
using System.Buffers;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Net;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace MailServer
{
    public class MailStandIn
    {
        private static SmtpServer.SmtpServer server;

        // Returns once the server listens on 127.0.0.1:port. Any user and password are accepted.
        public static async Task Start(int port, string certPath, string keyPath, string mailDir)
        {
            Directory.CreateDirectory(mailDir);
            var certificate = X509Certificate2.CreateFromPemFile(certPath, keyPath);
            var options = new SmtpServerOptionsBuilder()
                .ServerName("localhost")
                .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, port)).Certificate(certificate))
                .Build();

            var listeners = new EndpointListenerFactory();
            var started = new TaskCompletionSource();
            listeners.EndpointStarted += (s, e) => started.TrySetResult();

            var services = new ServiceProvider();
            services.Add(listeners);
            services.Add(new EmlStore(mailDir));
            services.Add(new DelegatingUserAuthenticator((user, password) => true));

            server = new SmtpServer.SmtpServer(options, services);
            Task running = server.StartAsync(CancellationToken.None);
            await Task.WhenAny(started.Task, running);
            if (running.IsCompleted) await running;
        }

        public static Task Stop()
        {
            server.Shutdown();
            return server.ShutdownTask;
        }

        public static async Task Main()
        {
            int port = int.Parse(Setting("MAIL_PORT", "2525"));
            string dir = Setting("MAIL_DIR", "/tmp/mailserver/mail");
            await Start(port, Setting("MAIL_CERT", "/tmp/mailserver/localhost.crt"), Setting("MAIL_KEY", "/tmp/mailserver/localhost.key"), dir);
            Console.WriteLine("Mail server listening on localhost:" + port + ", writing to " + dir);
            await Task.Delay(Timeout.Infinite);
        }

        private static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private class EmlStore : MessageStore
        {
            private readonly string mailDir;

            public EmlStore(string mailDir)
            {
                this.mailDir = mailDir;
            }

            public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
            {
                byte[] message = buffer.ToArray();
                string file = Path.Combine(mailDir, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".eml");
                await File.WriteAllBytesAsync(file, message, cancellationToken);
                Console.WriteLine("Mail received: " + Subject(Encoding.UTF8.GetString(message)));
                // Answers OK to every message and delivers it to no recipient, where a real SMTP
                // host relays mail or refuses it.
                return SmtpResponse.Ok;
            }

            private static string Subject(string message)
            {
                foreach (string line in message.Split("\r\n"))
                {
                    if (line == "") break;
                    if (line.StartsWith("Subject:", StringComparison.OrdinalIgnoreCase)) return line.Substring("Subject:".Length).Trim();
                }
                return "";
            }
        }
    }
}
