<%@ Page Language="C#" %>
desktop page
