/*
 * Checks routing and rendering in-process, with no server. RequestStub and ContextStub give
 * RouteCollection only the path it matches, and the other tests confirm that a missing controller
 * name fails.
 */
using System;
using System.Web;
using System.Web.Routing;
using DevExpress.DashboardWeb.Mvc;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Mvc.UI;
using Xunit;

namespace DashboardWeb.Mvc.Tests {
    public class HostlessTests {
        /// <summary>
        /// HttpRequestBase members throw NotImplementedException unless overridden. Route matching
        /// reads these two, joining the app-relative path after its ~/ with PathInfo, so PathInfo
        /// must be empty.
        /// </summary>
        class RequestStub : HttpRequestBase {
            readonly string path;
            public RequestStub(string path) {
                this.path = path;
            }
            public override string AppRelativeCurrentExecutionFilePath { get { return path; } }
            public override string PathInfo { get { return ""; } }
        }
        class ContextStub : HttpContextBase {
            readonly HttpRequestBase request;
            public ContextStub(string path) {
                request = new RequestStub(path);
            }
            public override HttpRequestBase Request { get { return request; } }
        }

        [Fact]
        public void RenderingWithoutControllerNameFails() {
            var error = Assert.Throws<Exception>(() => new ExtensionsFactory().Dashboard(settings => settings.Name = "dashboard").GetHtml());
            Assert.Equal("The controller name (DashboardExtensionSettings.ControllerName) should be specified.", error.Message);
        }

        [Fact]
        public void MapDashboardRouteWithoutControllerNameThrows() {
#pragma warning disable 618
            Assert.Throws<DefaultDasbhoardControllerNotSupportedException>(() => new RouteCollection().MapDashboardRoute("api/dashboard"));
#pragma warning restore 618
        }

        [Fact]
        public void MapDashboardRouteSendsRequestsToTheNamedController() {
            var routes = new RouteCollection();
            routes.MapDashboardRoute("api/dashboard", "Custom");

            // The path ~/api/dashboard/dashboards/d1 matches the instance pattern, giving
            // controller Custom, action DashboardAction and dashboardId d1; the data path takes
            // its action from the {action} segment.
            var dashboard = routes.GetRouteData(new ContextStub("~/api/dashboard/dashboards/d1"));
            Assert.Equal("Custom", dashboard.Values["controller"]);
            Assert.Equal("DashboardAction", dashboard.Values["action"]);
            Assert.Equal("d1", dashboard.Values["dashboardId"]);

            var data = routes.GetRouteData(new ContextStub("~/api/dashboard/data/FieldListAction"));
            Assert.Equal("Custom", data.Values["controller"]);
            Assert.Equal("FieldListAction", data.Values["action"]);
        }
    }
}
