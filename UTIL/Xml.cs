using System;
using System.IO;
using System.Xml;

using BLL;

namespace UTIL
{
    /* Reads and writes the Xml files of Windows Media Center: a movie's dvdid.xml and its DvdInfoCache file */
    public static class Xml
    {
        //Element of the DvdInfoCache file that holds the title and the cover params
        const string mdrdvd = "/METADATA/MDR-DVD";

        /// <summary>
        /// Returns the DvdId of a dvdid.xml file, from its ID element wherever it stands
        /// </summary>
        public static string ReadDvdId(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);

            XmlNode id = doc.SelectSingleNode("//ID");
            return id == null ? string.Empty : id.InnerText;
        }

        /// <summary>
        /// Writes (or replaces) a dvdid.xml file; false when it could not be written
        /// </summary>
        public static bool WriteDVDIDXml(string title, string dvdId, string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));

            XmlElement disc = doc.CreateElement("DISC");
            disc.AppendChild(doc.CreateElement("NAME")).InnerText = title;
            disc.AppendChild(doc.CreateElement("ID")).InnerText = dvdId;
            doc.AppendChild(disc);

            try
            {
                doc.Save(path);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the DvdInfoCache file of ic and sets its title and which cover params it has
        /// </summary>
        public static void ReadDvdInfoCacheXml(ref InfoCache ic)
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.Load(ic.DvdInfoCacheFilePath);
            ic.DvdInfoCacheXmlDocument = doc;

            XmlNode title = doc.SelectSingleNode(mdrdvd + "/dvdTitle");
            if (title != null)
            {
                ic.Title = title.InnerText;
            }

            ic.IsLargeCoverParamsSet = doc.SelectSingleNode(mdrdvd + "/largeCoverParams") != null;
            ic.IsSmallCoverParamsSet = doc.SelectSingleNode(mdrdvd + "/smallCoverParams") != null;
        }

        /// <summary>
        /// Sets the title, removes the chosen cover params and saves the DvdInfoCache file of ic
        /// </summary>
        public static void EditDvdInfoCacheXml(InfoCache ic, string title, bool removeLargeCoverParams, bool removeSmallCoverParams)
        {
            XmlDocument doc = ic.DvdInfoCacheXmlDocument;
            XmlNode mdr = doc.SelectSingleNode(mdrdvd);

            XmlNode dvdtitle = mdr["dvdTitle"] ?? mdr.AppendChild(doc.CreateElement("dvdTitle"));
            dvdtitle.InnerText = title;

            if (removeLargeCoverParams && mdr["largeCoverParams"] != null)
            {
                mdr.RemoveChild(mdr["largeCoverParams"]);
            }

            if (removeSmallCoverParams && mdr["smallCoverParams"] != null)
            {
                mdr.RemoveChild(mdr["smallCoverParams"]);
            }

            doc.Save(ic.DvdInfoCacheFilePath);
        }
    }
}
