// Stand-in for the DevExpress.Web.Mvc library: not that library, only the members this project calls.
using System.IO;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;

namespace DevExpress.Web.Mvc {
    public abstract class SettingsBase {
        protected SettingsBase() {
            ClientSideEventsInternal = CreateClientSideEvents();
        }

        public string Name { get; set; }
        public bool EnableTheming { get; set; }
        public string SkinID { get; set; }
        public string Theme { get; set; }
        public Unit Width { get; set; }
        public Unit Height { get; set; }
        protected ClientSideEventsBase ClientSideEventsInternal { get; private set; }

        protected abstract ImagesBase CreateImages();
        protected abstract StylesBase CreateStyles();
        protected virtual ClientSideEventsBase CreateClientSideEvents() {
            return new ClientSideEventsBase();
        }
    }

    public abstract class ExtensionBase {
        protected ExtensionBase(SettingsBase settings) {
            Settings = settings;
            Control = CreateControl();
        }
        protected ExtensionBase(SettingsBase settings, ViewContext viewContext) : this(settings) { }

        protected internal ASPxWebControl Control { get; private set; }
        protected internal SettingsBase Settings { get; private set; }

        protected abstract ASPxWebControl CreateControl();
        protected virtual void AssignInitialProperties() {
            Control.ID = Settings.Name;
            Control.Width = Settings.Width;
            Control.Height = Settings.Height;
        }
        public MvcHtmlString GetHtml() {
            AssignInitialProperties();
            var writer = new StringWriter();
            Control.RenderControl(new HtmlTextWriter(writer));
            return new MvcHtmlString(writer.ToString());
        }
    }

    public static class DevExpressHelper { }
}

namespace DevExpress.Web.Mvc.UI {
    public class ExtensionsFactory { }

    public static class HtmlHelperExtension {
        public static ExtensionsFactory DevExpress(this HtmlHelper helper) {
            return new ExtensionsFactory();
        }
    }
}

namespace DevExpress.Web.Mvc.Internal {
    public static class ExportUtils {
        public static void PrepareDownloadResult(object exportSettings, string fileName, bool saveAsFile, string fileFormat, ref FileStreamResult result) {
            if(saveAsFile) {
                result.FileDownloadName = fileName + "." + fileFormat;
            }
        }
    }
}
