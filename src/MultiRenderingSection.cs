/*
 * Reads the "multiRenderings" section from EPiServer's current configuration. Each "rendering"
 * entry gives a name and a userAgent pattern, and the plugin's Start reads them through Instance.
 */
namespace EPiServer.Research {
    using System.Configuration;
    using EPiServer.Configuration;

    public class MultiRenderingSection : ConfigurationSection {
        private static MultiRenderingSection _instance;

        [ConfigurationProperty("renderings", IsDefaultCollection = true, IsRequired = false)]
        public RenderingCollection Renderings {
            get {
                return (RenderingCollection)this["renderings"];
            }
        }

        public static MultiRenderingSection Instance {
            get {
                // A null lookup is not cached, so a missing section is looked up again on each
                // access.
                if (_instance == null)
                    _instance = EPiServerSection.CurrentConfiguration.GetSection("multiRenderings") as MultiRenderingSection;
                return _instance;
            }
        }
    }

    /// <summary>
    /// The "rendering" items are read as a basic map, which is the collection Renderings returns.
    /// </summary>
    [ConfigurationCollection(typeof(RenderingElement), AddItemName = "rendering", CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public class RenderingCollection : GenericConfigurationElementCollection<RenderingElement> {

        protected override string ElementName {
            get {
                return "rendering";
            }
        }

    }

    public class RenderingElement : EPiServer.Configuration.ConfigurationElementBase {
        public RenderingElement()
            : base("rendering") {
        }


        /// <summary>
        /// Used as the subfolder name next to the requested page file, so "m" maps "/a/page.aspx"
        /// to "/a/m/page.aspx".
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name {
            get {
                return (string)this["name"];
            }
        }

        /// <summary>
        /// A regular expression tested against the request's user agent; an invalid pattern makes
        /// Start throw while building its rules.
        /// </summary>
        [ConfigurationProperty("userAgent", IsRequired = true)]
        public string UserAgent {
            get {
                return (string)this["userAgent"];
            }
        }
    }
}
