/*
 * Turns route values into a URL through the global route table; it needs a current request, since
 * it reads HttpContext.Current.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace DevExpress.DashboardWeb.Mvc {
    static class Utils {
        internal static string GetUrl(object routeValues) {
            return new UrlHelper(HttpContext.Current.Request.RequestContext, RouteTable.Routes).RouteUrl(routeValues);
        }
    }
}
