/*
 * Configures the example site at start: two dashboard endpoints, each bound to its own controller,
 * the default MVC route for HomeController's two pages, and a data source named Sales on the
 * shared default configurator.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using DevExpress.DashboardWeb;
using DevExpress.DashboardWeb.Mvc;

namespace Example {
    public class MvcApplication : HttpApplication {
        protected void Application_Start() {
            RouteTable.Routes.MapDashboardRoute("api/dashboard", "DefaultDashboard");
            RouteTable.Routes.MapDashboardRoute("api/viewer", "ViewerDashboard");
            // Mapped after the dashboard routes because routes match in order, and this pattern
            // would also take api/dashboard/dashboards as controller api, action dashboard.
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
            DashboardConfigurator.Default.DataSources.Add("Sales");
        }
    }

    public class DefaultDashboardController : DashboardController { }
    public class ViewerDashboardController : RestrictedDashboardController { }

    public class HomeController : Controller {
        public ActionResult Index() {
            return View();
        }
        public ActionResult Viewer() {
            return View();
        }
    }
}
