<%@ Page Language="C#" %>
text page
