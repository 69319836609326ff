/*
 * Dashboard entry points on ExtensionsFactory. The delegate overload creates default settings,
 * lets the caller's delegate change them, and then wraps them in a DashboardExtension.
 */
using System;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using DevExpress.Web.Mvc.UI;

namespace DevExpress.DashboardWeb.Mvc {
	public static class MvcDashboardFactory {
		public static DashboardExtension Dashboard(this ExtensionsFactory factory, DashboardExtensionSettings settings) {
			return new DashboardExtension(settings);
		}
		public static DashboardExtension Dashboard(this ExtensionsFactory factory, Action<DashboardExtensionSettings> method) {
			DashboardExtensionSettings dashboardSettings = new DashboardExtensionSettings();
			method(dashboardSettings);
			return new DashboardExtension(dashboardSettings);
		}
	}
}
