/*
 * Turns DashboardExtensionSettings into a configured MVCxDashboard. The base class creates the
 * control through CreateControl, and AssignInitialProperties then copies each setting onto it.
 * Plain values are assigned directly, option groups go through their Assign methods, and the
 * JS-properties handler is added to the control's event. When a nonce is set, the size is cleared.
 * InitializeUrlState runs last, so it sees the final id, state and URL flags.
 */
using System.Web.Mvc;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using PropertiesBase = DevExpress.Web.PropertiesBase;

namespace DevExpress.DashboardWeb.Mvc {
    public class DashboardExtension : ExtensionBase {
        public DashboardExtension(DashboardExtensionSettings settings)
            : base(settings) { }
        public DashboardExtension(DashboardExtensionSettings settings, ViewContext viewContext)
            : base(settings, viewContext) { }

        /// <summary>
        /// The casts hold because CreateControl only makes MVCxDashboard and both constructors
        /// accept only DashboardExtensionSettings.
        /// </summary>
        protected internal new MVCxDashboard Control { get { return (MVCxDashboard)base.Control; } }
        protected internal new DashboardExtensionSettings Settings { get { return (DashboardExtensionSettings)base.Settings; } }
        /// <summary>
        /// The base step runs first, so the dashboard-specific values below are set after the
        /// generic ones.
        /// </summary>
        protected override void AssignInitialProperties() {
            base.AssignInitialProperties();
            Control.DashboardId = Settings.InitialDashboardId;
            Control.WorkingMode = Settings.WorkingMode;
            Control.DashboardState = Settings.InitialDashboardState;
            Control.IncludeDashboardIdToUrl = Settings.IncludeDashboardIdToUrl;
            Control.IncludeDashboardStateToUrl = Settings.IncludeDashboardStateToUrl;
            Control.AllowCreateNewDashboard = Settings.AllowCreateNewDashboard;
            Control.AllowOpenDashboard = Settings.AllowOpenDashboard;
            Control.ControllerName = Settings.ControllerName;
            Control.AllowExportDashboard = Settings.AllowExportDashboard;
            Control.AllowExportDashboardItems = Settings.AllowExportDashboardItems;
            Control.EnableCustomSql = Settings.EnableCustomSql;
            Control.ShowConfirmationOnBrowserClosing = Settings.ShowConfirmationOnBrowserClosing;
            // The control keeps its own option objects, which take their values from the settings
            // through Assign rather than being replaced.
            Control.ExportOptions.Assign(Settings.ExportOptions);
            Control.PdfExportOptions.Assign(Settings.PdfExportOptions);
            Control.ImageExportOptions.Assign(Settings.ImageExportOptions);
            Control.ExcelExportOptions.Assign(Settings.ExcelExportOptions);
            Control.ClientSideEvents.Assign(Settings.ClientSideEvents);
            Control.LimitVisibleDataMode = Settings.LimitVisibleDataMode;
            Control.LoadDefaultDashboard = Settings.LoadDefaultDashboard;
            Control.UseCardLegacyLayout = Settings.UseCardLegacyLayout;
            Control.ResizeByTimer = Settings.ResizeByTimer;
            Control.MobileLayoutEnabled = Settings.MobileLayoutEnabled;
            Control.AllowMaximizeItems = Settings.AllowMaximizeItems;
            Control.AllowInspectAggregatedData = Settings.AllowInspectAggregatedData;
            Control.AllowInspectRawData = Settings.AllowInspectRawData;
            Control.UseNeutralFilterMode = Settings.UseNeutralFilterMode;
            Control.BackendOptions.Assign(Settings.BackendOptions);
            Control.DataRequestOptions.Assign(Settings.DataRequestOptions);
            Control.AllowCreateNewJsonConnection = Settings.AllowCreateNewJsonConnection;
            Control.EnableSqlDataSource = Settings.EnableSqlDataSource;
            Control.EnableJsonDataSource = Settings.EnableJsonDataSource;
            Control.EnableMongoDBDataSource = Settings.EnableMongoDBDataSource;
            Control.EnableOlapDataSource = Settings.EnableOlapDataSource;
            Control.EnableFederationDataSource = Settings.EnableFederationDataSource;
            // Adds the handler to the control's event rather than replacing other handlers. A null
            // handler leaves the event unchanged.
            Control.CustomJSProperties += Settings.CustomJSProperties;
            Control.Nonce = Settings.Nonce;
            // A non-empty nonce clears the width and height, overriding the ASPxDashboard defaults
            // that the settings constructor sets. The settings default Nonce to empty, so the size
            // is kept unless a nonce is given.
            if (!string.IsNullOrEmpty(Control.Nonce)) { 
                Control.Height = System.Web.UI.WebControls.Unit.Empty;
                Control.Width = System.Web.UI.WebControls.Unit.Empty;
            }
            Control.CssClass = Settings.CssClass;
            // Must come after DashboardId, DashboardState and the IncludeDashboard…ToUrl flags are
            // assigned.
            Control.InitializeUrlState();
        }
        protected override ASPxWebControl CreateControl() {
            return new MVCxDashboard();
        }
    }
}
