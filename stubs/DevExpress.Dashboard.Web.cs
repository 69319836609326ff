// Stand-in for the DevExpress.Dashboard.Web library: not that library, only the members this project calls.
// The data engine, the export renderer and the client scripts are not rebuilt: the adapters answer from the request.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.DashboardCommon;
using DevExpress.DashboardCommon.Printing;
using DevExpress.DashboardWeb.Native;
using DevExpress.DataAccess;
using DevExpress.DataAccess.Native;
using DevExpress.Web;
using DevExpress.Web.Internal;

namespace DevExpress.DashboardWeb {
    public enum WorkingMode { Designer }
    public enum LimitVisibleDataMode { Designer }
    public enum MobileLayoutMode { Auto }

    public class DataRequestOptions {
        public void Assign(DataRequestOptions source) { }
    }
    public class DashboardBackendOptions {
        public void Assign(DashboardBackendOptions source) { }
    }

    public class DashboardExportOptions {
        public DashboardPdfExportOptions PdfExportOptions { get; set; }
        public DashboardImageExportOptions ImageExportOptions { get; set; }
        public DashboardExcelExportOptions ExcelExportOptions { get; set; }

        public void InitializeExportOptions() {
            if(PdfExportOptions == null) {
                PdfExportOptions = new DashboardPdfExportOptions();
            }
            if(ImageExportOptions == null) {
                ImageExportOptions = new DashboardImageExportOptions();
            }
            if(ExcelExportOptions == null) {
                ExcelExportOptions = new DashboardExcelExportOptions();
            }
        }
        public void Assign(DashboardExportOptions source) {
            PdfExportOptions.Assign(source.PdfExportOptions);
            ImageExportOptions.Assign(source.ImageExportOptions);
            ExcelExportOptions.Assign(source.ExcelExportOptions);
        }
    }

    public class DashboardControlClientSideEvents : ClientSideEventsBase { }

    /// <summary>
    /// Dashboards and data sources live here in plain in-memory collections, shared by every
    /// request that goes through Default; DevExpress's configurator instead takes storage objects
    /// through SetDashboardStorage and SetDataSourceStorage.
    /// </summary>
    public class DashboardConfigurator : IDashboardServiceProvider {
        public static DashboardConfigurator Default { get; } = new DashboardConfigurator();

        public DashboardConfigurator() {
            Dashboards = new Dictionary<string, string>();
            DataSources = new List<string>();
        }

        public IDataSourceProtectionService DataSourceProtectionService { get; set; }
        public Dictionary<string, string> Dashboards { get; private set; }
        public List<string> DataSources { get; private set; }
    }

    public class ASPxDashboard : ASPxWebControl {
        public static Unit DefaultWidth { get; } = Unit.Percentage(100);
        public static Unit DefaultHeight { get; } = Unit.Pixel(800);

        public ASPxDashboard() {
            PdfExportOptions = new DashboardPdfExportOptions();
            ImageExportOptions = new DashboardImageExportOptions();
            ExcelExportOptions = new DashboardExcelExportOptions();
            ExportOptions = new DashboardExportOptions();
            ExportOptions.PdfExportOptions = PdfExportOptions;
            ExportOptions.ImageExportOptions = ImageExportOptions;
            ExportOptions.ExcelExportOptions = ExcelExportOptions;
            ClientSideEvents = new DashboardControlClientSideEvents();
            BackendOptions = new DashboardBackendOptions();
            DataRequestOptions = new DataRequestOptions();
        }

        public string DashboardId { get; set; }
        public WorkingMode WorkingMode { get; set; }
        public string DashboardState { get; set; }
        public bool IncludeDashboardIdToUrl { get; set; }
        public bool IncludeDashboardStateToUrl { get; set; }
        public bool AllowCreateNewDashboard { get; set; }
        public bool AllowOpenDashboard { get; set; }
        public bool AllowExportDashboard { get; set; }
        public bool AllowExportDashboardItems { get; set; }
        public bool EnableCustomSql { get; set; }
        public bool ShowConfirmationOnBrowserClosing { get; set; }
        public DashboardExportOptions ExportOptions { get; private set; }
        public DashboardPdfExportOptions PdfExportOptions { get; private set; }
        public DashboardImageExportOptions ImageExportOptions { get; private set; }
        public DashboardExcelExportOptions ExcelExportOptions { get; private set; }
        public DashboardControlClientSideEvents ClientSideEvents { get; private set; }
        public LimitVisibleDataMode LimitVisibleDataMode { get; set; }
        public bool LoadDefaultDashboard { get; set; }
        public bool UseCardLegacyLayout { get; set; }
        public bool ResizeByTimer { get; set; }
        public MobileLayoutMode MobileLayoutEnabled { get; set; }
        public bool AllowMaximizeItems { get; set; }
        public bool AllowInspectAggregatedData { get; set; }
        public bool AllowInspectRawData { get; set; }
        public bool UseNeutralFilterMode { get; set; }
        public DashboardBackendOptions BackendOptions { get; private set; }
        public DataRequestOptions DataRequestOptions { get; private set; }
        public bool AllowCreateNewJsonConnection { get; set; }
        public bool EnableSqlDataSource { get; set; }
        public bool EnableJsonDataSource { get; set; }
        public bool EnableMongoDBDataSource { get; set; }
        public bool EnableOlapDataSource { get; set; }
        public bool EnableFederationDataSource { get; set; }
        public string Nonce { get; set; }

        public event CustomJSPropertiesEventHandler CustomJSProperties;

        protected virtual string GetUrl(string actionName) {
            return actionName;
        }
        public void InitializeUrlState() {
            if(HttpContext.Current == null) {
                return;
            }
            var query = HttpContext.Current.Request.QueryString;
            if(IncludeDashboardIdToUrl && query["dashboardId"] != null) {
                DashboardId = query["dashboardId"];
            }
            if(IncludeDashboardStateToUrl && query["dashboardState"] != null) {
                DashboardState = query["dashboardState"];
            }
        }
        protected override void RenderContents(HtmlTextWriter writer) {
            var properties = typeof(ASPxDashboard).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .ToDictionary(property => property.Name, property => property.GetValue(this));
            properties["Url"] = GetUrl("GetDashboardsAction");
            CustomJSProperties?.Invoke(this, new CustomJSPropertiesEventArgs(properties));
            string nonce = string.IsNullOrEmpty(Nonce) ? "" : " nonce=\"" + HttpUtility.HtmlAttributeEncode(Nonce) + "\"";
            writer.Write("<script type=\"text/javascript\"" + nonce + ">" + new JavaScriptSerializer().Serialize(properties) + "</script>");
        }
    }
}

namespace DevExpress.DashboardWeb.Native {
    public interface IDashboardServiceProvider {
        IDataSourceProtectionService DataSourceProtectionService { get; }
        Dictionary<string, string> Dashboards { get; }
        List<string> DataSources { get; }
    }

    public static class DashboardExceptionHelper {
        public static void HandleException(Exception exception, HttpResponseBase response) {
            response.Clear();
            response.StatusCode = 500;
            response.ContentType = "application/json";
            response.Write(new JavaScriptSerializer().Serialize(new { Message = exception.Message }));
        }
    }

    public class AdaptersFactory {
        readonly bool fullClientTrustLevelAllowed;
        readonly IDashboardServiceProvider serviceProvider;
        readonly WebFormsJsonSerializer serializer;

        public AdaptersFactory(bool fullClientTrustLevelAllowed, IDashboardServiceProvider serviceProvider, WebFormsJsonSerializer serializer, SecureDataConverter dataConverter, DataSourceProtectorService protectorService) {
            this.fullClientTrustLevelAllowed = fullClientTrustLevelAllowed;
            this.serviceProvider = serviceProvider;
            this.serializer = serializer;
        }

        public StorageAdapter CreateDashboardStorageAdapter() {
            return new StorageAdapter(fullClientTrustLevelAllowed, serviceProvider, serializer);
        }
        public StorageAdapter CreateDataSourceRepositoryAdapter() {
            return CreateDashboardStorageAdapter();
        }
        public DataServiceAdapter CreateDataServiceAdapter() {
            return new DataServiceAdapter(serializer);
        }
        public DataServiceAdapter CreateDesignerReadyDataServiceAdapter() {
            CheckFullClientTrust(fullClientTrustLevelAllowed);
            return CreateDataServiceAdapter();
        }
        public DataServiceAdapter CreateDataSourceWizardAdapter() {
            return CreateDesignerReadyDataServiceAdapter();
        }

        internal static void CheckFullClientTrust(bool fullClientTrustLevelAllowed) {
            if(!fullClientTrustLevelAllowed) {
                throw new InvalidOperationException("The request is allowed for a controller with full client trust (DashboardController) only.");
            }
        }
    }

    public class StorageAdapter {
        readonly bool fullClientTrustLevelAllowed;
        readonly IDashboardServiceProvider serviceProvider;
        readonly WebFormsJsonSerializer serializer;

        public StorageAdapter(bool fullClientTrustLevelAllowed, IDashboardServiceProvider serviceProvider, WebFormsJsonSerializer serializer) {
            this.fullClientTrustLevelAllowed = fullClientTrustLevelAllowed;
            this.serviceProvider = serviceProvider;
            this.serializer = serializer;
        }

        public string GetDashboards() {
            return serializer.Serialize(serviceProvider.Dashboards.Keys.Select(id => new { id, name = id }));
        }
        public string CreateNewDashboard(string body) {
            AdaptersFactory.CheckFullClientTrust(fullClientTrustLevelAllowed);
            var request = serializer.Deserialize<Dictionary<string, string>>(body);
            serviceProvider.Dashboards[request["name"]] = request["dashboard"];
            return serializer.Serialize(new { id = request["name"] });
        }
        public string LoadDashboard(string id) {
            return serializer.Serialize(new { id, name = id, dashboard = serviceProvider.Dashboards[id] });
        }
        public string SaveDashboard(string id, string body) {
            AdaptersFactory.CheckFullClientTrust(fullClientTrustLevelAllowed);
            serviceProvider.Dashboards[id] = serializer.Deserialize<Dictionary<string, string>>(body)["dashboard"];
            return serializer.Serialize(new { id });
        }
        public string GetDataSources() {
            return serializer.Serialize(serviceProvider.DataSources);
        }
    }

    public class ExportResponse {
        public Stream Stream { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
        public string FileFormat { get; set; }
    }

    public class DataServiceAdapter {
        readonly WebFormsJsonSerializer serializer;

        public DataServiceAdapter(WebFormsJsonSerializer serializer) {
            this.serializer = serializer;
        }

        /// <summary>
        /// Unlike DevExpress's adapter, which computes results from the dashboard's data sources,
        /// each data method here returns a JSON echo. A string argument is parsed as JSON, anything
        /// else is serialized as given, and CallerMemberName supplies the operation: body
        /// {"itemId":"grid1"} to GetItemData gives
        /// {"operation":"GetItemData","arguments":{"itemId":"grid1"}}.
        /// </summary>
        public string GetItemData(object arguments) { return Answer(arguments); }
        public string GetItemBatchData(object arguments) { return Answer(arguments); }
        public string GetParameterValues(object arguments) { return Answer(arguments); }
        public string GetUnderlyingData(object arguments) { return Answer(arguments); }
        public string GetMapShapeFile(object arguments) { return Answer(arguments); }
        public string MarkDataSourcesForReload(object arguments) { return Answer(arguments); }
        public string GetFieldList(object arguments) { return Answer(arguments); }
        public string GetConvertedItem(object arguments) { return Answer(arguments); }
        public string GetDimensionUniqueValues(object arguments) { return Answer(arguments); }
        public string GetDimensionFilterItems(object arguments) { return Answer(arguments); }
        public string GetDimensionFilterString(object arguments) { return Answer(arguments); }
        public string GetColoringScheme(object arguments) { return Answer(arguments); }
        public string GetAvailablePaletteNames(object arguments) { return Answer(arguments); }
        public string GetDashboardPalette(object arguments) { return Answer(arguments); }
        public string GetAvailableFontFamilies(object arguments) { return Answer(arguments); }
        public string Execute(object arguments) { return Answer(arguments); }

        /// <summary>
        /// The stream holds the UTF-8 bytes of the request body rather than a rendered document as
        /// in DevExpress, and uriResolver is ignored.
        /// </summary>
        public ExportResponse GetExportData(string body, ExportUriResolver uriResolver, Func<string, string> getContentType) {
            var request = serializer.Deserialize<Dictionary<string, string>>(body);
            return new ExportResponse {
                Stream = new MemoryStream(Encoding.UTF8.GetBytes(body)),
                ContentType = getContentType(request["format"]),
                FileName = request["fileName"],
                FileFormat = request["format"]
            };
        }
        public string GetConnectionStrings() {
            return serializer.Serialize(ConfigurationManager.ConnectionStrings.Cast<ConnectionStringSettings>().Select(setting => setting.Name));
        }

        string Answer(object arguments, [CallerMemberName] string operation = null) {
            var body = arguments as string;
            return serializer.Serialize(new { operation, arguments = body != null ? serializer.DeserializeObject(body) : arguments });
        }
    }
}
