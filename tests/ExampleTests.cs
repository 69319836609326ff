/*
 * Runs the example site as a separate process and checks its pages and dashboard endpoints over
 * HTTP. ExampleHost picks a free port, starts example/run.sh on it and waits until the root page
 * answers. xUnit builds one host for the whole ExampleTests class and disposes it afterwards, so
 * every test shares one server and its in-memory dashboards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace DashboardWeb.Mvc.Tests {
    public class ExampleHost : IDisposable {
        readonly Process process;

        public ExampleHost() {
            // Binding to port 0 lets the OS choose a free port, which is read back and released so
            // the site can bind it through the PORT variable.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example/run.sh"));
            // setsid puts the script in its own process group, so Dispose can signal the script
            // and everything it started at once.
            var start = new ProcessStartInfo("setsid", "bash " + script) { UseShellExecute = false };
            start.EnvironmentVariables["PORT"] = port.ToString();
            process = Process.Start(start);
            Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port + "/") };
            // Polls the root page every 500 ms for up to three minutes. On timeout the processes
            // are killed before throwing, since a constructor that throws leaves no object to
            // dispose.
            var deadline = DateTime.Now.AddMinutes(3);
            while(!Answers()) {
                if(DateTime.Now > deadline) {
                    Dispose();
                    throw new TimeoutException("example/run.sh did not answer.");
                }
                Thread.Sleep(500);
            }
        }

        public HttpClient Client { get; private set; }

        bool Answers() {
            try {
                // A refused connection surfaces from .Result as an AggregateException and counts
                // as not ready, as does a non-success status.
                return Client.GetAsync("").Result.IsSuccessStatusCode;
            } catch(AggregateException) {
                return false;
            }
        }
        public void Dispose() {
            // A negative id after -- makes kill send SIGTERM to the whole process group; the wait
            // that follows reaps the bash process.
            Process.Start("kill", "-TERM -- -" + process.Id).WaitForExit();
            process.WaitForExit();
        }
    }

    public class ExampleTests : IClassFixture<ExampleHost> {
        readonly HttpClient client;

        public ExampleTests(ExampleHost host) {
            client = host.Client;
        }

        string Get(string url) {
            return client.GetStringAsync(url).Result;
        }
        HttpResponseMessage Post(string url, string body, string contentType = "application/json") {
            return client.PostAsync(url, new StringContent(body, Encoding.UTF8, contentType)).Result;
        }
        static string Text(HttpResponseMessage response) {
            return response.Content.ReadAsStringAsync().Result;
        }
        static void AssertError(HttpResponseMessage response, string message) {
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal("application/json", response.Content.Headers.ContentType.MediaType);
            // Error bodies are serialized as {"Message":...}, so a prefix match checks only the
            // start of the message.
            Assert.StartsWith("{\"Message\":\"" + message, Text(response));
        }
        static void AssertDownload(HttpResponseMessage response, string fileName, string contentType) {
            Assert.Equal(fileName, response.Content.Headers.ContentDisposition.FileName);
            Assert.Equal(contentType, response.Content.Headers.ContentType.MediaType);
            Assert.Contains("Content-Disposition", response.Headers.GetValues("Access-Control-Expose-Headers"));
        }

        [Fact]
        public void DesignerPageRendersTheDashboardWithItsSettings() {
            // The page's inline script must hold the dashboard settings, with Url resolved to the
            // api/dashboard list route, and the include script is written under its bare resource
            // name.
            string page = Get("");
            Assert.Contains("<div id=\"Designer\" style=\"height:800px;width:100%;\">", page);
            Assert.Contains("\"AllowCreateNewJsonConnection\":true", page);
            Assert.Contains("\"Url\":\"/api/dashboard/dashboards\"", page);
            Assert.Contains("<script type=\"text/javascript\" src=\"DevExpress.Web.Mvc.Scripts.Utils.js\">", page);
        }

        [Fact]
        public void ViewerPageRendersWithNonceAndWithoutInlineSize() {
            string page = Get("Home/Viewer");
            Assert.Contains("<div id=\"Viewer\">", page);
            // The nonce must be 32 lowercase hex characters, and the viewer div must carry no
            // style attribute.
            Assert.Matches("<script type=\"text/javascript\" nonce=\"[0-9a-f]{32}\">", page);
            Assert.Contains("\"Url\":\"/api/viewer/dashboards\"", page);
        }

        [Fact]
        public void DashboardsAreCreatedListedLoadedAndSaved() {
            Assert.Equal("{\"id\":\"first\"}", Text(Post("api/dashboard/dashboards", "{\"name\":\"first\",\"dashboard\":\"<Dashboard />\"}")));
            Post("api/dashboard/dashboards", "{\"name\":\"second\",\"dashboard\":\"<Dashboard />\"}");
            Assert.Equal("[{\"id\":\"first\",\"name\":\"first\"},{\"id\":\"second\",\"name\":\"second\"}]", Get("api/dashboard/dashboards"));
            Assert.Equal("{\"id\":\"first\"}", Text(Post("api/dashboard/dashboards/first", "{\"dashboard\":\"<Saved />\"}")));
            Assert.Equal("{\"id\":\"first\",\"name\":\"first\",\"dashboard\":\"\\u003cSaved /\\u003e\"}", Get("api/dashboard/dashboards/first"));
            // An unknown id fails at the dictionary lookup and returns the 500 error body carrying
            // the KeyNotFoundException message.
            AssertError(client.GetAsync("api/dashboard/dashboards/unknown").Result, "The given key");
        }

        [Fact]
        public void RegisteredDataSourceIsListed() {
            Assert.Equal("[\"Sales\"]", Get("api/dashboard/datasources"));
        }

        [Fact]
        public void ViewerDataRequestAnswersAlikeByQueryAndByBody() {
            // A GET with query parameters and a POST with the same JSON body must produce
            // identical echoed text.
            string byQuery = Get("api/viewer/data/DashboardItemGetAction?itemId=grid1");
            Assert.Equal("{\"operation\":\"GetItemData\",\"arguments\":{\"itemId\":\"grid1\"}}", byQuery);
            Assert.Equal(byQuery, Text(Post("api/viewer/data/DashboardItemGetAction", "{\"itemId\":\"grid1\"}")));
        }

        [Fact]
        public void ExportDownloadsAFileByFormFieldAndByJsonBody() {
            // The export request may come as a form field named dx-db-export or as a raw JSON
            // body; a text/plain body gets the unsupported-content-type error.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "dx-db-export", "{\"format\":\"pdf\",\"fileName\":\"report\"}" } });
            AssertDownload(client.PostAsync("api/viewer/data/PerformExportAction", form).Result, "report.pdf", "application/pdf");
            AssertDownload(Post("api/viewer/data/PerformExportAction", "{\"format\":\"xlsx\",\"fileName\":\"sales\"}"), "sales.xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
            AssertError(Post("api/viewer/data/PerformExportAction", "{}", "text/plain"), "Unsupported content type.");
        }

        [Fact]
        public void FullControllerAnswersDesignerRequestsAndConnectionStrings() {
            Assert.Equal("{\"operation\":\"GetFieldList\",\"arguments\":{\"dataSource\":\"Sales\"}}", Text(Post("api/dashboard/data/FieldListAction", "{\"dataSource\":\"Sales\"}")));
            Assert.Contains("\"SalesConnection\"", Get("api/dashboard/data/GetConnectionStringsAction"));
        }

        [Fact]
        public void RestrictedControllerRefusesDesignerRequests() {
            // The same designer request that succeeds on api/dashboard must fail on the viewer
            // endpoint with the full-client-trust message.
            AssertError(Post("api/viewer/data/FieldListAction", "{\"dataSource\":\"Sales\"}"), "The request is allowed");
        }
    }
}
