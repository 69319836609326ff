<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<%
    var settings = new DashboardExtensionSettings();
    settings.Name = "Viewer";
    settings.ControllerName = "ViewerDashboard";
    settings.Nonce = Guid.NewGuid().ToString("N");
%>
<!DOCTYPE html>
<html>
<head><title>Dashboard Viewer</title></head>
<body>
<%= Html.DevExpress().Dashboard(settings).GetHtml() %>
</body>
</html>
