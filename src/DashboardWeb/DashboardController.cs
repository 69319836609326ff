/*
 * Serves the dashboard's HTTP backend as MVC actions. Each action takes its input from the query
 * string (GET) or the raw request body (POST). It hands that input to an adapter that the factory
 * creates for that one call. It then returns the adapter's string as JSON, except export, which
 * returns a file stream. The factory is built once per controller instance in the constructor, and
 * the trust level it receives comes from the virtual FullClientTrustLevelAllowed property.
 * Exceptions that nothing else handled are written to the response by DashboardExceptionHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using DevExpress.DashboardCommon.Printing;
using DevExpress.DashboardWeb.Native;
using DevExpress.DataAccess;
using DevExpress.DataAccess.Native;
using DevExpress.Utils;
using DevExpress.Web;
using DevExpress.Web.Internal;
using DevExpress.Web.Mvc;
using DevExpress.Web.Mvc.Internal;

namespace DevExpress.DashboardWeb.Mvc {
    /// <summary>
    /// Unrestricted controller that differs only by reporting full client trust. Because C#
    /// dispatches virtual calls made in a base constructor to the override, the factory built by
    /// RestrictedDashboardController sees true here.
    /// </summary>
    public abstract class DashboardController : RestrictedDashboardController {
        protected override bool FullClientTrustLevelAllowed { get { return true; } }
        public DashboardController(DashboardConfigurator dashboardConfigurator) : base(dashboardConfigurator) { }
        /// <summary>
        /// Implicitly chains to the base parameterless constructor, so it uses
        /// DashboardConfigurator.Default.
        /// </summary>
        public DashboardController() { }
    }

    /// <summary>
    /// Default trust level is restricted, because FullClientTrustLevelAllowed returns false unless
    /// a subclass overrides it.
    /// </summary>
    public abstract class RestrictedDashboardController : AsyncController {
        /// <summary>
        /// Route-name keys are static and mutable, so every controller instance and every subclass
        /// sees the same values.
        /// </summary>
        public static string DashboardStorageRouteName = "DX_DashboardStorageRouteName";
        public static string DashboardStorageInstanceRouteName = "DX_DashboardStorageInstanceRouteName";
        public static string DataSourceStorageRouteName = "DX_DataSourceStorageRouteName";
        public static string DataServerRouteName = "DX_DataServerRouteName";

        /// <summary>
        /// Set only in the constructor. Actions never reuse an adapter, because each call asks the
        /// factory for a new one.
        /// </summary>
        readonly AdaptersFactory factory;

        /// <summary>
        /// The base handler runs first, so anything that already marked the exception handled wins
        /// and this method returns untouched.
        /// </summary>
        protected override void OnException(ExceptionContext context) {
            base.OnException(context);
            if(context.ExceptionHandled) {
                return;
            }
            // The helper writes the error into the response. Setting ExceptionHandled stops MVC
            // from rethrowing the exception. Both checks are needed, because the helper requires
            // both the exception and a response.
            if(context.Exception != null && context.HttpContext != null) {
                DashboardExceptionHelper.HandleException(context.Exception, context.HttpContext.Response);
                context.ExceptionHandled = true;
            }
        }

        /// <summary>
        /// Read during construction, so overriding it changes the trust level passed to
        /// AdaptersFactory.
        /// </summary>
        protected virtual bool FullClientTrustLevelAllowed { get { return false; } }
        
        /// <summary>
        /// One SecureDataConverter instance is shared by the factory and the
        /// DataSourceProtectorService. When the configurator provides no protection service, a stub
        /// takes its place, so the protector always receives a non-null service.
        /// </summary>
        public RestrictedDashboardController(DashboardConfigurator dashboardConfigurator) {
            var dataConverter = new SecureDataConverter();
            var dataSourceProtectionService = ((IDashboardServiceProvider)dashboardConfigurator).DataSourceProtectionService ?? new StubDataSourceProtectionService();

            this.factory = new AdaptersFactory(
                FullClientTrustLevelAllowed,
                (IDashboardServiceProvider)dashboardConfigurator,
                new WebFormsJsonSerializer(),
                dataConverter,
                new DataSourceProtectorService(dataConverter, dataSourceProtectionService)
                );
        }
        /// <summary>
        /// Falls back to the process-wide DashboardConfigurator.Default.
        /// </summary>
        public RestrictedDashboardController() : this(DashboardConfigurator.Default) { }

        #region resources
        /// <summary>
        /// GET and POST methods share an ActionName, so one URL serves both and the HTTP verb picks
        /// the method.
        /// </summary>
        [HttpGet, ActionName("GetDashboardsAction")]
        public ContentResult GetDashboards() {
            return GetResult(this.factory.CreateDashboardStorageAdapter().GetDashboards());
        }
        [HttpPost, ActionName("GetDashboardsAction")]
        public ContentResult CreateNewDashboard() {
            return GetResult(this.factory.CreateDashboardStorageAdapter().CreateNewDashboard(GetRequestBody()));
        }
        [HttpGet, ActionName("DashboardAction")]
        public ContentResult GetDashboard(string dashboardId) {
            return GetResult(this.factory.CreateDashboardStorageAdapter().LoadDashboard(dashboardId));
        }
        [HttpPost, ActionName("DashboardAction")]
        public ContentResult SaveDashboard() {
            // The dashboard id is read from route data, not from a parameter. A route without a
            // dashboardId value makes the ToString call throw.
            return GetResult(this.factory.CreateDashboardStorageAdapter().SaveDashboard(RouteData.Values["dashboardId"].ToString(), GetRequestBody()));
        }
        [HttpGet, ActionName("GetDataSourcesAction")]
        public ContentResult GetDataSources() {
            return GetResult(this.factory.CreateDataSourceRepositoryAdapter().GetDataSources());
        }
        #endregion

        /// <summary>
        /// GET and POST variants pass the same request to the adapter in two forms: a key/value
        /// dictionary from the query string, or the unparsed body string.
        /// </summary>
        [HttpGet, ActionName("DashboardItemGetAction")]
        public ContentResult GetItemModel() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetItemData(GetQueryParams()));
        }
        [HttpPost, ActionName("DashboardItemGetAction")]
        public ContentResult PostItemModel() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetItemData(GetRequestBody()));
        }
        [HttpGet, ActionName("DashboardItemBatchGetAction")]
        public ContentResult GetBatchItemModel() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetItemBatchData(GetQueryParams()));
        }
        [HttpPost, ActionName("DashboardItemBatchGetAction")]
        public ContentResult PostBatchItemModel() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetItemBatchData(GetRequestBody()));
        }
        [HttpGet, ActionName("ParameterValuesAction")]
        public ContentResult GetParameterValues() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetParameterValues(GetQueryParams()));
        }
        [HttpPost, ActionName("ParameterValuesAction")]
        public ContentResult PostParameterValues() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetParameterValues(GetRequestBody()));
        }
        /// <summary>
        /// The media type is the part before any ';'. For example, "application/json;
        /// charset=utf-8" gives "application/json". A missing or different type reaches the default
        /// branch and throws ArgumentException.
        /// </summary>
        [HttpPost, ActionName("PerformExportAction")]
        public FileResult PerformExport() {
            string requestBody = string.Empty;
            var contentType = Request.ContentType.Split(';')[0];
            switch (contentType) {
                case "application/x-www-form-urlencoded":
                    // Form posts carry the payload in the "dx-db-export" field. It is
                    // percent-unescaped in addition to the normal form decoding, and a missing
                    // field makes UnescapeDataString throw.
                    requestBody = Uri.UnescapeDataString(Request.Form["dx-db-export"]);
                    break;
                case "application/json":
                    requestBody = Uri.UnescapeDataString(GetRequestBody());
                    break;
                default:
                    throw new ArgumentException(@"Unsupported content type. The content type of the request should be ""application/json"" or ""application/x-www-form-urlencoded"".");
            }
            // The adapter supplies the stream, content type, file name and format.
            // ExportUriResolver and HttpUtils.GetContentType are handed to it for resolving URIs
            // and content types during export.
            var response = this.factory.CreateDataServiceAdapter().GetExportData(requestBody, new ExportUriResolver(), HttpUtils.GetContentType);
            var result = new FileStreamResult(response.Stream, response.ContentType);
            // Passed by ref, so the helper may replace the result as it sets up the download.
            ExportUtils.PrepareDownloadResult(null, response.FileName, true, response.FileFormat, ref result);
            // Under CORS, a cross-origin script can read Content-Disposition, which carries the
            // file name, only if this header exposes it.
            Response.AppendHeader("Access-Control-Expose-Headers", "Content-Disposition");
            return result;
        }
        [HttpGet, ActionName("GetUnderlyingDataAction")]
        public ContentResult GetUnderlyingData() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetUnderlyingData(GetQueryParams()));
        }
        [HttpPost, ActionName("GetUnderlyingDataAction")]
        public ContentResult PostUnderlyingData() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetUnderlyingData(GetRequestBody()));
        }
        [HttpGet, ActionName("GetMapShapeFileAction")]
        public ContentResult GetMapShapeFileAction() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetMapShapeFile(GetQueryParams()));
        }
        [HttpPost, ActionName("GetMapShapeFileAction")]
        public ContentResult PostMapShapeFileAction() {
            return GetResult(this.factory.CreateDataServiceAdapter().GetMapShapeFile(GetRequestBody()));
        }
        /// <summary>
        /// POST only, because marking data sources for reload changes server state.
        /// </summary>
        [HttpPost, ActionName("MarkDataSourcesForReloadAction")]
        public ContentResult MarkDataSourcesForReloadAction() {
            return GetResult(this.factory.CreateDataServiceAdapter().MarkDataSourcesForReload(GetRequestBody()));
        }
        /// <summary>
        /// Designer actions use the designer-ready adapter. Most are POST only; palette names and
        /// font families also accept GET.
        /// </summary>
        [HttpPost, ActionName("FieldListAction")]
        public ContentResult GetFieldList() {
            return GetResult(this.factory.CreateDesignerReadyDataServiceAdapter().GetFieldList(GetRequestBody()));
        }
        [HttpPost, ActionName("ConvertItemAction")]
        public ContentResult ConvertItem() {
            return GetResult(this.factory.CreateDesignerReadyDataServiceAdapter().GetConvertedItem(GetRequestBody()));
        }
        [HttpPost, ActionName("DimensionUniqueValuesAction")]
        public ContentResult GetDimensionUniqueValues() {
            return GetResult(this.factory.CreateDesignerReadyDataServiceAdapter().GetDimensionUniqueValues(GetRequestBody()));
        }
        [HttpPost, ActionName("DimensionFilterItemsAction")]
        public ContentResult GetDimensionFilterItems() {
            return GetResult(this.factory.CreateDesignerReadyDataServiceAdapter().GetDimensionFilterItems(GetRequestBody()));
        }
        [HttpPost, ActionName("DimensionFilterStringAction")]
        public ContentResult GetDimensionFilterString() {
            return GetResult(this.factory.CreateDesignerReadyDataServiceAdapter().GetDimensionFilterString(GetRequestBody()));
        }
        /// <summary>
        /// The data source wizard and the connection-string list go through a separate wizard
        /// adapter, not a data service adapter.
        /// </summary>
        [HttpPost, ActionName("DataSourceWizardAction")]
        public ContentResult DataSourceWizardAction() {
            return GetResult(this.factory.CreateDataSourceWizardAdapter().Execute(GetRequestBody()));
        }
        [HttpPost, ActionName("GetColoringSchemeAction")]
        public ContentResult PostColoringScheme() {
            return GetResult(this.factory.CreateDesignerReadyDataServiceAdapter().GetColoringScheme(GetRequestBody()));
        }
        [HttpGet, ActionName("GetDashboardPaletteAction")]
        public ContentResult GetDashboardPaletteNames() {
            return GetResult(this.factory.CreateDesignerReadyDataServiceAdapter().GetAvailablePaletteNames(GetQueryParams()));
        }
        [HttpPost, ActionName("GetDashboardPaletteAction")]
        public ContentResult PostDashboardPalette() {
            return GetResult(this.factory.CreateDesignerReadyDataServiceAdapter().GetDashboardPalette(GetRequestBody()));
        }
        [HttpGet, ActionName("GetConnectionStringsAction")]
        public ContentResult GetConnectionStrings() {
            return GetResult(this.factory.CreateDataSourceWizardAdapter().GetConnectionStrings());
        }
        [HttpGet, ActionName("GetAvailableFontFamiliesAction")]
        public ContentResult GetAvailableFontFamilies() {
            return GetResult(this.factory.CreateDesignerReadyDataServiceAdapter().GetAvailableFontFamilies(GetQueryParams()));
        }

        /// <summary>
        /// Adapter output is already serialized, so it is sent unchanged as application/json with
        /// the default status code. Failures reach the client only through OnException.
        /// </summary>
        ContentResult GetResult(string result) {
            return Content(result, "application/json");
        }
        /// <summary>
        /// AllKeys lists each key once, so ToDictionary sees no duplicate keys. A repeated key such
        /// as "a=1&amp;a=2" yields the comma-joined value "1,2".
        /// </summary>
        Dictionary<string, string> GetQueryParams() {
            return Request.QueryString.AllKeys.ToDictionary(key => key, key => Request.QueryString[key]);
        }
        /// <summary>
        /// Rewinding to position 0 lets the body be read even if something earlier in the pipeline
        /// already consumed the stream.
        /// </summary>
        string GetRequestBody() {
            var reqStream = Request.InputStream;
            reqStream.Position = 0;
            using(StreamReader sr = new StreamReader(reqStream)) {
                return sr.ReadToEnd();
            }
        }
    }
}
