// Stands in for the vendor's license server, to which WebAccess.LicenseCheckAsync posts the add-in's encrypted license check.
// It listens on 127.0.0.1 and answers every check as refused (Feature16 "False"), so the add-in runs as the free version.
// It always refuses: no setting, date or key changes that.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace DraviBex.Stubs
{
    public static class LicenseServer
    {
        public const int DefaultPort = 18716;

        private const string Refused = "[{\"K\":\"Feature16\",\"V\":\"False\"}]";

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            Start(port);
            Console.WriteLine("License server stand-in listening at http://127.0.0.1:" + port + "/ (every check is refused). Ctrl+C ends it.");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening on 127.0.0.1 at the port in the background; Stop() on the listener ends it.
        /// </summary>
        public static HttpListener Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() => Serve(listener)) { IsBackground = true };
            thread.Start();
            return listener;
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    string check;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        check = reader.ReadToEnd();
                    }
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " check of " + check.Length + " characters from " + context.Request.RemoteEndPoint + ": refused");
                    byte[] answer = Encoding.UTF8.GetBytes(Refused);
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.ContentLength64 = answer.Length;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("request failed: " + ex.Message);
                }
            }
        }
    }
}
