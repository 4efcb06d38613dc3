using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace LordaTo.Tests
{
    /// <summary>Drives the program's forms as a user would, on the test's own thread.</summary>
    public static class Ui
    {
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Click(object owner, string name)
        {
            Field<IButtonControl>(owner, name).PerformClick();
        }

        public static void Menu(object owner, string name)
        {
            Field<ToolStripMenuItem>(owner, name).PerformClick();
        }

        /// <summary>A mouse press on the control, as on a group's header.</summary>
        public static void Press(Control control)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        }

        /// <summary>When a form of the type opens (a modal one too), hands it to act.</summary>
        public static void WhenShown(Func<Form, bool> match, Action<Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Visible && match(f));
                if (form != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        /// <summary>Answers the next message box with the button of that caption; returns its text.</summary>
        public static Func<string> AnswerMessageBox(string button)
        {
            string text = null;
            WhenShown(f => f.GetType().Name == "MessageBoxForm", box =>
            {
                text = Field<string>(box, "msgbox_text");
                box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
            });
            return () => text;
        }

        /// <summary>
        /// Waits for the form's worker thread to end. The worker sets the form's controls itself, so
        /// this thread pumps no messages meanwhile: Mono's controls are not safe from two threads.
        /// </summary>
        public static void Join(object owner, string thread)
        {
            Thread worker = Field<Thread>(owner, thread);
            if (worker != null && !worker.Join(TimeSpan.FromSeconds(30)))
            {
                throw new TimeoutException("The form did not finish in time.");
            }
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "lordato-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>
    /// A small web site on 127.0.0.1 inside the test: path, with its query or without, to content
    /// type and body. Requests holds each path with its query.
    /// </summary>
    public sealed class TestSite : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly Dictionary<string, string[]> Pages = new Dictionary<string, string[]>();
        public readonly List<string> Requests = new List<string>();

        public TestSite()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        /// <summary>A page; "redirect:/x" answers 302 to /x, "chunked:" sends no length.</summary>
        public TestSite Add(string path, string contentType, string body)
        {
            Pages[path] = new[] { contentType, body };
            return this;
        }

        private void Serve()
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
                string path = context.Request.Url.PathAndQuery;
                lock (Requests)
                {
                    Requests.Add(path);
                }
                string[] page;
                if (!Pages.TryGetValue(path, out page) && !Pages.TryGetValue(context.Request.Url.AbsolutePath, out page))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }
                if (page[1].StartsWith("redirect:"))
                {
                    context.Response.StatusCode = 302;
                    context.Response.RedirectLocation = page[1].Substring(9);
                    context.Response.Close();
                    continue;
                }
                string body = page[1];
                context.Response.ContentType = page[0];
                if (body.StartsWith("chunked:"))
                {
                    body = body.Substring(8);
                    context.Response.SendChunked = true;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                if (!context.Response.SendChunked)
                {
                    context.Response.ContentLength64 = bytes.Length;
                }
                if (context.Request.HttpMethod != "HEAD")
                {
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>The stand-in server for the maker's services, started once for the test run.</summary>
    public static class StandIn
    {
        private static StandInServer.StandInServer server;

        public static void Start()
        {
            lock (typeof(StandIn))
            {
                if (server == null)
                {
                    server = new StandInServer.StandInServer();
                    server.Start();
                }
            }
        }
    }
}
