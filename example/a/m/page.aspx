<%@ Page Language="C#" %>
mobile page <%= Request.Url.Query %>
