<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Dashboard Designer</title></head>
<body>
<%= Html.DevExpress().Dashboard(settings => {
    settings.Name = "Designer";
    settings.ControllerName = "DefaultDashboard";
    settings.AllowCreateNewJsonConnection = true;
}).GetHtml() %>
</body>
</html>
