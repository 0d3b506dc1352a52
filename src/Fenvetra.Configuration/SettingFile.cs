namespace Fenvetra.Configuration {
    using System;
    using System.Web;
    using System.Web.Caching;
    using System.Xml;

    /// <summary><para>Used to load and manage setting files.</para></summary>
    public sealed class SettingFile {
        /// <summary><para>Gets an <see cref="XmlDocument"/> that represents a setting file.</para></summary>
        /// <param name="fileName">The name of the file to retrieve without the file extension.</param>
        /// <returns>Returns an <see cref="XmlDocument"/>.</returns>
        public static XmlDocument GetFile(string fileName) {
            XmlDocument document;

            // Needs a current web request, since both the cache and the path mapping come from
            // HttpContext.Current.
            if (HttpContext.Current.Cache[fileName] is XmlDocument) {
                document = (XmlDocument) HttpContext.Current.Cache[fileName];
            } else {
                // The file sits at the application root. For example, "Fenvetra.AdStation" maps to
                // ~/Fenvetra.AdStation.config.
                string path = "~/" + fileName + ".config";
                string mappedPath = HttpContext.Current.Server.MapPath(path);
                document = new XmlDocument();

                try {
                    document.Load(mappedPath);
                } catch (Exception e) {
                    // Any load failure is rethrown with the original as inner exception. The
                    // message names the virtual path, not the physical one.
                    throw new LoadSettingFileFailException("Unable to load setting file: " + path, e);
                }

                // The entry depends on the file, so any change to it, including UpdateFile, evicts
                // the entry and the next call reloads. Until then all callers share this one
                // instance.
                HttpContext.Current.Cache.Insert(fileName, document, new CacheDependency(mappedPath));
            }

            return document;
        }
        
        
        /// <summary>Gets an <see cref="XmlNodeList"/> of nodes from a setting file based on an XPath query.</summary>
        /// <param name="fileName">The name of the file to retrieve without the file extension.</param>
        /// <param name="xpath">The XPath query used to select the nodes.</param>
        /// <returns>Returns an <see cref="XmlNodeList"/> of nodes.</returns>
        public static XmlNodeList GetNodes(string fileName, string xpath) {
            XmlDocument document = GetFile(fileName);
            XmlNodeList nodes = null;

            try {
                // When nothing matches, SelectNodes returns an empty list rather than null. A
                // malformed XPath is wrapped instead.
                nodes = document.SelectNodes(xpath);
            } catch (Exception e) {
                throw new LoadSettingNodesFailException("Unable to load setting nodes: " + xpath, e);
            }

            return nodes;
        }


        /// <summary><para>Updates a setting file to reflect the content of the specified <see cref="XmlDocument"/>.</para></summary>
        /// <param name="fileName">The name of the file to retrieve without the file extension.</param>
        /// <param name="document">The <see cref="XmlDocument"/> that is the updated content of the file.</param>
        public static void UpdateFile(string fileName, XmlDocument document) {
            // Overwrites the whole file, and through the cache dependency this drops the cached
            // copy.
            document.Save(HttpContext.Current.Server.MapPath("~/" + fileName + ".config"));
        }
    }
}
