// Stand-in for the DevExpress.Web library: not that library, only the members this project calls.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web {
    public class ASPxWebControl : WebControl {
        readonly List<string> scripts = new List<string>();

        public ASPxWebControl() : base(HtmlTextWriterTag.Div) {
            ClientIDMode = ClientIDMode.Static;
        }

        protected virtual void RegisterIncludeScripts() { }
        /// <summary>
        /// The type is ignored and the bare resource name becomes the script's src, unlike
        /// DevExpress, which serves embedded scripts from the type's assembly through its resource
        /// handler URL.
        /// </summary>
        protected void RegisterIncludeScript(Type type, string resourceName) {
            scripts.Add(resourceName);
        }
        protected override void Render(HtmlTextWriter writer) {
            RegisterIncludeScripts();
            foreach(string script in scripts) {
                writer.Write("<script type=\"text/javascript\" src=\"" + HttpUtility.HtmlAttributeEncode(script) + "\"></script>");
            }
            base.Render(writer);
        }
    }

    public class ImagesBase { }
    public class StylesBase { }
    public class PropertiesBase { }

    public class ClientSideEventsBase : Dictionary<string, string> {
        public void Assign(ClientSideEventsBase source) {
            foreach(var handler in source) {
                this[handler.Key] = handler.Value;
            }
        }
    }

    public class CustomJSPropertiesEventArgs : EventArgs {
        public CustomJSPropertiesEventArgs(Dictionary<string, object> properties) {
            Properties = properties;
        }
        public Dictionary<string, object> Properties { get; private set; }
    }
    public delegate void CustomJSPropertiesEventHandler(object sender, CustomJSPropertiesEventArgs e);
}

namespace DevExpress.Web.Internal {
    public class WebFormsJsonSerializer : JavaScriptSerializer { }
}

namespace DevExpress.Utils {
    public static class HttpUtils {
        public static string GetContentType(string fileFormat) {
            return MimeMapping.GetMimeMapping("." + fileFormat);
        }
    }
}
