// Stand-in for the DevExpress.Dashboard.Core library: not that library, only the members this project calls.
// The export renderer and the data engine's cache are not rebuilt, so the options hold nothing.
namespace DevExpress.DashboardCommon {
    public class DashboardPdfExportOptions {
        public void Assign(DashboardPdfExportOptions source) { }
    }
    public class DashboardImageExportOptions {
        public void Assign(DashboardImageExportOptions source) { }
    }
    public class DashboardExcelExportOptions {
        public void Assign(DashboardExcelExportOptions source) { }
    }
}

namespace DevExpress.DashboardCommon.Native {
    public static class ExtractCacheOptionsInitializer {
        public static void InitializePersistenceCache() { }
    }
}

namespace DevExpress.DashboardCommon.Printing {
    public class ExportUriResolver { }
}
