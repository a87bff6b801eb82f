/*
 * At startup, loads the configured renderings into a map from user-agent pattern to folder name,
 * then hooks the URL rewrite provider once the rewrite module initializes. Each URL converted to
 * an internal page reference is tested against the request's user agent. For a matching pattern
 * whose folder beside the page holds a file of the same name, the URL is pointed at that file.
 * RenderRules is filled once in Start and only read by the handler afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;

using EPiServer.Configuration;
using EPiServer.Core;
using EPiServer.PlugIn;
using EPiServer.Web;

namespace EPiServer.Research
{
    public class MultiRenderingPlugin : PlugInAttribute
    {
        private static Dictionary<Regex, string> RenderRules;

        public static void Start()
        {
            UrlRewriteModuleBase.HttpRewriteInit += UrlRewriteModule_HttpRewriteInit;

            RenderRules = new Dictionary<Regex, string>();

            // With no config section the handler stays hooked, but RenderRules is empty and no
            // request is changed.
            if (MultiRenderingSection.Instance == null)
            {
                return;
            }

            foreach (RenderingElement rendering in MultiRenderingSection.Instance.Renderings)
            {
                // Regex keys compare by reference, so two entries with the same pattern are both
                // kept.
                RenderRules.Add(new Regex(rendering.UserAgent), rendering.Name);
            }
        }

        private static void UrlRewriteModule_HttpRewriteInit(object sender, UrlRewriteEventArgs e)
        {
            Global.UrlRewriteProvider.ConvertedToInternal += UrlRewriteProvider_ConvertedToInternal;
        }

        private static void UrlRewriteProvider_ConvertedToInternal(object sender, UrlRewriteEventArgs e)
        {
            // Other internal targets pass through unchanged.
            if (e.Internal is PageReference)
            {
                // A missing user agent becomes empty, because IsMatch throws on null.
                string agent = HttpContext.Current.Request.UserAgent ?? string.Empty;

                foreach (Regex key in RenderRules.Keys)
                {
                    if (key.IsMatch(agent))
                    {
                        string rewritePath = e.Url.Path;
                        int lastSlash = rewritePath.LastIndexOf('/');
                        // Keeps the trailing slash. For "/a/page.aspx" with folder "m" this gives
                        // "/a/", and the file checked is "/a/m/page.aspx".
                        string renderingPath = rewritePath.Substring(0, lastSlash + 1);
                        string viewPath = HttpContext.Current.Server.MapPath(renderingPath + RenderRules[key] + "/" + rewritePath.Substring(lastSlash + 1));

                        // If the folder has no such file, the next pattern is tried.
                        if (File.Exists(viewPath))
                        {
                            // Moves only the path, keeping the query. "/a/page.aspx" becomes
                            // "/a/m/page.aspx".
                            e.Url.Uri = new Uri(e.Url.Uri, renderingPath + RenderRules[key] + "/" + rewritePath.Substring(lastSlash + 1) + e.Url.Uri.Query);
                            // The first rewrite wins, so later patterns cannot change the URL
                            // again.
                            break;
                        }
                    }
                }
            }
        }
    }
}
