<%@ Application Language="C#" %>
<script runat="server">
    // The host's part: the CMS starts its plug-ins when the site starts.
    void Application_Start(object sender, EventArgs e)
    {
        EPiServer.Research.MultiRenderingPlugin.Start();
    }
</script>
