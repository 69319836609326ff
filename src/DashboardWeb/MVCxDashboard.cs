/*
 * Dashboard control for MVC pages. Its action URLs come from ControllerName plus the requested
 * action name, so a missing ControllerName throws when the first URL is built. It also registers
 * the MVC utilities script after the base scripts. The static constructor sets up the persistence
 * cache once per application domain.
 */
using System;
using DevExpress.DashboardCommon.Native;
using DevExpress.Web;
using DevExpress.Web.Internal;
using DevExpress.Web.Mvc;
using DevExpress.Web.Mvc.Internal;

namespace DevExpress.DashboardWeb.Mvc {
    public class MVCxDashboard : ASPxDashboard {
        static MVCxDashboard() {
            ExtractCacheOptionsInitializer.InitializePersistenceCache();
        }

        public string ControllerName { get; set; }

        protected override string GetUrl(string actionName) {
            if(string.IsNullOrEmpty(ControllerName)) { 
                throw new Exception("The controller name (DashboardExtensionSettings.ControllerName) should be specified.");
            }
            return Utils.GetUrl(new global::ControllerActionRoute<string, string, string, string>(ControllerName, actionName, "", ""));
        }
        protected override void RegisterIncludeScripts() {
            base.RegisterIncludeScripts();
            RegisterIncludeScript(typeof(DevExpressHelper), "DevExpress.Web.Mvc.Scripts.Utils.js");
        }
    }
}
