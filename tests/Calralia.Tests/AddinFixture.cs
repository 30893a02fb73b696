using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calralia.Tests
{
    /// <summary>The add-in started once for all tests, as the host program starts it.</summary>
    public class AddinFixture : IDisposable
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(AddinFixture).Assembly.Location);
        public IExternalApplication App { get; private set; }

        /// <summary>Starts in English, whatever language a user left in the machine's config file.</summary>
        public AddinFixture() { Restart(); T.Http("POST", "/language/en"); }

        /// <summary>Starts the add-in (again, after a test shut it down) with a new empty project.</summary>
        public void Restart()
        {
            App = Host.StartAddin(Path.Combine(Dir, "TalriTor.addin"));
            Host.RaiseDocumentCreated(Host.NewProject());
        }

        public void Dispose() => App.OnShutdown(Host.ControlledApplication);
    }

    [CollectionDefinition("addin")]
    public class AddinCollection : ICollectionFixture<AddinFixture> { }

    /// <summary>What the tests share: model files, HTTP to the native core while Revit's thread is pumped, dialogs.</summary>
    public static class T
    {
        public static string Data(string relative) => Path.Combine(AddinFixture.Dir, "data", relative);
        public static Document Doc => Host.ActiveUIDocument.Document;
        public static Document Open(string relative) { var d = Host.OpenDocument(Data(relative)); Host.RaiseDocumentOpened(d); return d; }
        public static Document NewProject() { var d = Host.NewProject(); Host.RaiseDocumentCreated(d); return d; }

        /// <summary>Runs queued external events and window messages until the task ends (as the host's loop does).</summary>
        public static R Pump<R>(Task<R> task, int seconds = 60)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!task.IsCompleted && DateTime.Now < end) { Host.RunPendingEvents(); Application.DoEvents(); task.Wait(10); }
            Assert.True(task.IsCompleted, "no answer in time");
            return task.Result;
        }

        /// <summary>An HTTP request to the native core's catalogue server; returns the status code and the body.</summary>
        public static (int Code, string Body) Http(string method, string path, string body = null)
        {
            int port = Solveria.Addon.RevitAddon.Instance.Port;
            return Pump(Task.Run(async () =>
            {
                using (var c = new HttpClient { Timeout = TimeSpan.FromSeconds(60) })
                {
                    var req = new HttpRequestMessage(new HttpMethod(method), "http://127.0.0.1:" + port + path);
                    if (body != null) req.Content = new StringContent(body, Encoding.UTF8);
                    var res = await c.SendAsync(req);
                    return ((int)res.StatusCode, await res.Content.ReadAsStringAsync());
                }
            }));
        }

        /// <summary>Hands a folder of downloaded files to the add-in as the catalogue does.</summary>
        public static void Download(string folder) => Assert.Equal(200, Http("POST", "/download", folder).Code);

        /// <summary>Acts on the next form that opens (a modal dialog blocks the test otherwise); the timer ticks in the dialog's loop.</summary>
        public static void OnNextForm<F>(Action<F> act) where F : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.OfType<F>().FirstOrDefault(x => x.Visible);
                if (f == null) return;
                timer.Stop(); timer.Dispose();
                act(f);
            };
            timer.Start();
        }

        /// <summary>Console output written while the action runs (TaskDialog and the native core print there).</summary>
        public static string Output(Action action)
        {
            var old = Console.Out; var sw = new StringWriter();
            Console.SetOut(sw);
            try { action(); } finally { Console.SetOut(old); }
            return sw.ToString();
        }
    }
}
