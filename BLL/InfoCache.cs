namespace BLL
{
    /// <summary>
    /// Holds no logic; the path and the loaded XmlDocument are set independently, so nothing keeps
    /// them in sync or non-null.
    /// </summary>
    public class InfoCache
    {
        /// <summary>
        /// Path to cache file
        /// </summary>
        public string DvdInfoCacheFilePath { get; set; }

        /// <summary>
        /// Cache file contents in XmlDocument format
        /// </summary>
        public System.Xml.XmlDocument DvdInfoCacheXmlDocument { get; set; }

        /// <summary>
        /// Title of info
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Mark if cover (image) cache for this image was already set
        /// </summary>
        public bool IsLargeCoverParamsSet { get; set; }
        /// <summary>
        /// Tracked separately from the large cover flag; both default to false until set.
        /// </summary>
        public bool IsSmallCoverParamsSet { get; set; }
    }
}
