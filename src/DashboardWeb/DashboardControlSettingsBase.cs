/*
 * Settings base for the dashboard MVC extension. It keeps the inherited theming members
 * (EnableTheming, SkinID, Theme) working, since each one forwards to the base, but hides them from
 * designers, IntelliSense and the toolbox. Its two factory overrides return null, so these
 * settings create no image or style objects.
 */
using System.ComponentModel;
using DevExpress.Web;
using DevExpress.Web.Mvc;

namespace DevExpress.DashboardWeb.Mvc {
	public abstract class DashboardControlSettingsBase : SettingsBase {
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		ToolboxItem(false)
		]
		public bool EnableTheming { get { return base.EnableTheming; } set { base.EnableTheming = value; } }
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		ToolboxItem(false)
		]
		public virtual string SkinID { get { return base.SkinID; } set { base.SkinID = value; } }
		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		ToolboxItem(false)
		]
		public string Theme { get { return base.Theme; } set { base.Theme = value; } }

		protected override ImagesBase CreateImages() {
			return null;
		}

		protected override StylesBase CreateStyles() {
			return null;
		}
	}
}
