// Stand-in of the CMS host that the plug-in runs in. The CMS itself can't be had here and is not
// rebuilt: this holds only the members that src/ calls, enough for a site to start the plug-in and
// to raise its URL rewriting on each request. System.Web and System.Configuration are the real ones.
using System;
using System.Configuration;
using System.Web;
using System.Web.Configuration;

namespace EPiServer.PlugIn
{
    public class PlugInAttribute : Attribute
    {
    }
}

namespace EPiServer.Core
{
    /// <summary>What a request for a page converts to.</summary>
    public class PageReference
    {
    }
}

namespace EPiServer.Configuration
{
    public class EPiServerSection
    {
        /// <summary>The running site's configuration (its web.config).</summary>
        public static System.Configuration.Configuration CurrentConfiguration
        {
            get { return WebConfigurationManager.OpenWebConfiguration("~"); }
        }
    }

    public class ConfigurationElementBase : ConfigurationElement
    {
        public ConfigurationElementBase(string elementName)
        {
        }
    }

    /// <summary>
    /// Each element is its own key, so the elements stay in the order written. A basic map: its
    /// entries are the elements named ElementName, with no add, remove or clear.
    /// </summary>
    public class GenericConfigurationElementCollection<T> : ConfigurationElementCollection
        where T : ConfigurationElement, new()
    {
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return element;
        }
    }
}

namespace EPiServer
{
    public class UrlBuilder
    {
        public UrlBuilder(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; set; }

        public string Path
        {
            get { return Uri.AbsolutePath; }
        }
    }

    public static class Global
    {
        /// <summary>The one URL rewrite provider of the site.</summary>
        public static readonly EPiServer.Web.UrlRewriteProvider UrlRewriteProvider = new EPiServer.Web.UrlRewriteProvider();
    }
}

namespace EPiServer.Web
{
    public class UrlRewriteEventArgs : EventArgs
    {
        public UrlBuilder Url { get; set; }

        public object Internal { get; set; }
    }

    public class UrlRewriteProvider
    {
        public event EventHandler<UrlRewriteEventArgs> ConvertedToInternal;

        internal void OnConvertedToInternal(UrlRewriteEventArgs e)
        {
            EventHandler<UrlRewriteEventArgs> handler = ConvertedToInternal;
            if (handler != null)
                handler(this, e);
        }
    }

    /// <summary>
    /// The CMS's rewrite module: converts each request's address to the internal one that the
    /// provider's listeners leave, and serves that.
    /// </summary>
    public class UrlRewriteModuleBase : IHttpModule
    {
        public static event EventHandler<UrlRewriteEventArgs> HttpRewriteInit;

        public void Init(HttpApplication application)
        {
            EventHandler<UrlRewriteEventArgs> handler = HttpRewriteInit;
            if (handler != null)
                handler(this, new UrlRewriteEventArgs());

            application.BeginRequest += delegate(object sender, EventArgs e)
            {
                HttpContext context = ((HttpApplication)sender).Context;
                UrlRewriteEventArgs args = new UrlRewriteEventArgs();
                args.Url = new UrlBuilder(context.Request.Url);
                if (args.Url.Path.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
                    args.Internal = new EPiServer.Core.PageReference();

                Global.UrlRewriteProvider.OnConvertedToInternal(args);
                context.RewritePath(args.Url.Uri.PathAndQuery);
            };
        }

        public void Dispose()
        {
        }
    }
}
