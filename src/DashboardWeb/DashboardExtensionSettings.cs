/*
 * Property bag read by DashboardExtension when it configures the dashboard control. The
 * constructor sets every default. Some members are aliases: DashboardId and DashboardState map to
 * the Initial… properties, and CanCreateNewJsonDataSource maps to AllowCreateNewJsonConnection.
 * ExportOptions holds references to the same three per-format option objects. ClientSideEvents is
 * typed through the CreateClientSideEvents override at the end of the class.
 */
using System.ComponentModel;
using DevExpress.DashboardCommon;
using System;
using DevExpress.Web;
using PropertiesBase = DevExpress.Web.PropertiesBase;

namespace DevExpress.DashboardWeb.Mvc {
    public class DashboardExtensionSettings : DashboardControlSettingsBase {
        /// <summary>
        /// Copied to Control.DashboardId. Empty by default.
        /// </summary>
        public string InitialDashboardId { get; set; }
        public WorkingMode WorkingMode { get; set; }
        public string InitialDashboardState { get; set; }
        public bool IncludeDashboardIdToUrl { get; set; }
        public bool IncludeDashboardStateToUrl { get; set; }
        public bool AllowCreateNewDashboard { get; set; }
        public bool AllowOpenDashboard { get; set; }
        [ Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string ClientInstanceName { get; set; }
        public string ControllerName { get; set; }
        public bool AllowExportDashboard { get; set; }
        public bool AllowExportDashboardItems { get; set; }
        public bool ShowConfirmationOnBrowserClosing { get; set; }
        /// <summary>
        /// Still initialized and still copied to the control. It points at the per-format objects
        /// created in the constructor, so assigning a new PdfExportOptions, ImageExportOptions or
        /// ExcelExportOptions later does not update the references held here.
        /// </summary>
        [Obsolete("This property is obsolete now. Use DashboardExtensionSettings.PdfExportOptions, DashboardExtensionSettings.ImageExportOptions and DashboardExtensionSettings.ExcelExportOptions instead.")]
        public DashboardExportOptions ExportOptions { get; set; }
        public DashboardPdfExportOptions PdfExportOptions { get; set; }
        public DashboardImageExportOptions ImageExportOptions { get; set; }
        public DashboardExcelExportOptions ExcelExportOptions { get; set; }
        public bool EnableCustomSql { get; set; }
        public LimitVisibleDataMode LimitVisibleDataMode { get; set; }        
        public bool UseCardLegacyLayout { get; set; }
        public bool LoadDefaultDashboard { get; set; }
        public bool ResizeByTimer { get; set; }
        public MobileLayoutMode MobileLayoutEnabled { get; set; }
        public bool AllowMaximizeItems { get; set; }
        public DataRequestOptions DataRequestOptions { get; set; }
        public DashboardBackendOptions BackendOptions { get; set; }
        public bool UseNeutralFilterMode { get; set; }
        public bool AllowInspectAggregatedData { get; set; }
        public bool AllowInspectRawData { get; set; }
        public bool AllowCreateNewJsonConnection { get; set; }
        public bool EnableSqlDataSource { get; set; }
        public bool EnableJsonDataSource { get; set; }
        public bool EnableMongoDBDataSource { get; set; }
        public bool EnableOlapDataSource { get; set; }
        public bool EnableFederationDataSource { get; set; }
        /// <summary>
        /// Added to the control's CustomJSProperties event. Null adds no handler.
        /// </summary>
        public CustomJSPropertiesEventHandler CustomJSProperties { get; set; }
        [ Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This property is obsolete now. Use DashboardExtensionSettings.AllowCreateNewJsonConnection instead.")]
        public bool CanCreateNewJsonDataSource { get { return AllowCreateNewJsonConnection; } set { AllowCreateNewJsonConnection = value; } }
        
        /// <summary>
        /// Alias of InitialDashboardId; both names read and write the same value.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string DashboardId { get { return InitialDashboardId; } set { InitialDashboardId = value; } }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string DashboardState { get { return InitialDashboardState; } set { InitialDashboardState = value; } }

        /// <summary>
        /// Empty by default. A non-empty value makes the extension clear the control's width and
        /// height.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string Nonce { get; set; }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string CssClass { get; set; }

        /// <summary>
        /// The cast depends on CreateClientSideEvents below supplying
        /// DashboardControlClientSideEvents.
        /// </summary>
        public new DashboardControlClientSideEvents ClientSideEvents {
            get { return (DashboardControlClientSideEvents)base.ClientSideEventsInternal; }
        }

        /// <summary>
        /// Defaults give designer mode, dashboard id and state left out of the URL, creating and
        /// opening dashboards allowed, and export allowed.
        /// </summary>
        public DashboardExtensionSettings() {
            InitialDashboardId = string.Empty;
            WorkingMode = WorkingMode.Designer;
            InitialDashboardState = string.Empty;
            IncludeDashboardIdToUrl = false;
            IncludeDashboardStateToUrl = false;
            AllowCreateNewDashboard = true;
            AllowOpenDashboard = true;
            
            Width = ASPxDashboard.DefaultWidth;
            Height = ASPxDashboard.DefaultHeight;
            AllowExportDashboard = true;
            AllowExportDashboardItems = true;
            // Per-format options are created before ExportOptions so that it can point at these
            // same instances before InitializeExportOptions runs.
            PdfExportOptions = new DashboardPdfExportOptions();
            ImageExportOptions = new DashboardImageExportOptions();
            ExcelExportOptions = new DashboardExcelExportOptions();
            ExportOptions = new DashboardExportOptions();
            ExportOptions.PdfExportOptions = PdfExportOptions;
            ExportOptions.ImageExportOptions = ImageExportOptions;
            ExportOptions.ExcelExportOptions = ExcelExportOptions;
            ExportOptions.InitializeExportOptions();
            EnableCustomSql = false;
            ShowConfirmationOnBrowserClosing = true;
            LimitVisibleDataMode = LimitVisibleDataMode.Designer;
            UseCardLegacyLayout = false;
            LoadDefaultDashboard = true;
            ResizeByTimer = true;
            MobileLayoutEnabled = MobileLayoutMode.Auto;
            AllowMaximizeItems = true;    
            AllowInspectAggregatedData = false;
            AllowInspectRawData = false;
            // Every option object starts non-null, so the extension's Assign calls receive an
            // object unless a caller sets one to null.
            BackendOptions = new DashboardBackendOptions();
            UseNeutralFilterMode = true;
            DataRequestOptions = new DataRequestOptions();
            // Creating new JSON connections is off by default, while all five data source kinds
            // start enabled.
            AllowCreateNewJsonConnection = false;
            EnableSqlDataSource = true;
            EnableJsonDataSource = true;
            EnableMongoDBDataSource = true;
            EnableOlapDataSource = true;
            EnableFederationDataSource = true;
            // Empty rather than null. The extension tests Nonce with IsNullOrEmpty, so the default
            // keeps the size.
            Nonce = string.Empty;
            CssClass = string.Empty;
        }

        protected override ClientSideEventsBase CreateClientSideEvents() {
            return new DashboardControlClientSideEvents();
        }
    }
}
