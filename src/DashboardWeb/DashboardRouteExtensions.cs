/*
 * Adds dashboard endpoints to an MVC route table. The two-argument call maps four URL patterns
 * under one base URL to the named controller, while the obsolete one-argument call only throws.
 */
using System;
using System.Web.Mvc;
using System.Web.Routing;
using DevExpress.DashboardWeb.Native;

namespace DevExpress.DashboardWeb.Mvc {
    public static class DashboardRouteExtensions {
        [Obsolete(DefaultDasbhoardControllerNotSupportedException.ObsoleteMessage)]
        public static void MapDashboardRoute(this RouteCollection routes, string url) {
            throw new DefaultDasbhoardControllerNotSupportedException();
        }
        /// <summary>
        /// Route names join a fixed prefix with the controller name, so each controller can be
        /// mapped only once, because RouteCollection rejects a repeated name. With url
        /// api/dashboard and controller Custom, api/dashboard/dashboards/d1 reaches DashboardAction
        /// with dashboardId d1, and api/dashboard/data/FieldListAction takes its action from the
        /// path.
        /// </summary>
        public static void MapDashboardRoute(this RouteCollection routes, string url, string controllerName) {
            routes.MapRoute(RestrictedDashboardController.DashboardStorageRouteName + controllerName, url + "/dashboards", new { controller = controllerName, action = "GetDashboardsAction" });
            routes.MapRoute(RestrictedDashboardController.DashboardStorageInstanceRouteName + controllerName, url + "/dashboards/{dashboardId}", new { controller = controllerName, action = "DashboardAction" });
            routes.MapRoute(RestrictedDashboardController.DataSourceStorageRouteName + controllerName, url + "/datasources", new { controller = controllerName, action = "GetDataSourcesAction" });
            routes.MapRoute(RestrictedDashboardController.DataServerRouteName + controllerName, url + "/data/{action}", new { controller = controllerName });
        }
    }
}
