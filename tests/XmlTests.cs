/*
 * Runs UTIL.Xml against real files in a temporary folder: dvdid.xml files are written and read
 * back, and a DvdInfoCache file built from one template is read into an InfoCache, then edited and
 * saved. xUnit makes a new class instance for each test, so each test gets its own folder, and
 * Dispose removes it.
 */
using System;
using System.IO;
using System.Xml;

using BLL;
using UTIL;
using Xunit;

namespace Tests
{
    /* UTIL.Xml called as MainWindow and EditWindow call it, on files in a temporary folder */
    public class XmlTests : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder per instance keeps tests from seeing each other's files.
        /// </summary>
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// The {0} placeholder is where string.Format puts the cover params lines; the template
        /// holds no other braces, and adding any would make Format throw.
        /// </summary>
        const string infocache = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<METADATA>\n  <MDR-DVD>\n    <MetadataExpires>2026-01-01T00:00:00</MetadataExpires>\n    <version>5.0</version>\n    <dvdTitle>Old Title</dvdTitle>\n    <studio>Studio</studio>\n{0}    <title><titleNum>1</titleNum><chapter><chapterNum>1</chapterNum></chapter></title>\n  </MDR-DVD>\n</METADATA>\n";
        const string coverparams = "    <largeCoverParams>large.jpg</largeCoverParams>\n    <smallCoverParams>small.jpg</smallCoverParams>\n";

        public void Dispose()
        {
            // Recursive, because the tests leave files in the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// ReadDvdInfoCacheXml stores the loaded document in ic, which EditDvdInfoCacheXml needs
        /// later.
        /// </summary>
        InfoCache ReadInfoCache(string coverParams)
        {
            string path = Path.Combine(folder, "70464E8C-56B47572.xml");
            File.WriteAllText(path, string.Format(infocache, coverParams));

            InfoCache ic = new InfoCache();
            ic.DvdInfoCacheFilePath = path;
            Xml.ReadDvdInfoCacheXml(ref ic);
            return ic;
        }

        [Fact]
        public void WrittenDvdIdIsReadBackAndReplacesTheOldFile()
        {
            string path = Path.Combine(folder, "Movie.dvdid.xml");

            Assert.True(Xml.WriteDVDIDXml("Old", "00000000|00000000", path));
            // Second write to the same path: the assertions below only pass if it replaced the
            // first file.
            Assert.True(Xml.WriteDVDIDXml("Movie Title", "70464E8C|56B47572", path));

            Assert.Equal("70464E8C|56B47572", Xml.ReadDvdId(path));
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            Assert.Equal("Movie Title", doc.SelectSingleNode("/DISC/NAME").InnerText);
        }

        [Fact]
        public void DvdIdIsReadFromAFileOfAnotherTool()
        {
            string path = Path.Combine(folder, "Other.dvdid.xml");
            // Root and name elements differ in case from what WriteDVDIDXml writes; ReadDvdId's
            // //ID search still finds the ID.
            File.WriteAllText(path, "<?xml version=\"1.0\"?>\n<Disc>\n  <Name>Other</Name>\n  <ID>11111111|22222222</ID>\n</Disc>");

            Assert.Equal("11111111|22222222", Xml.ReadDvdId(path));
        }

        [Fact]
        public void WriteToAMissingFolderReturnsFalse()
        {
            // The Gone folder doesn't exist, so Save throws DirectoryNotFoundException, an
            // IOException that WriteDVDIDXml turns into false.
            string path = Path.Combine(folder, "Gone", "Gone.dvdid.xml");

            Assert.False(Xml.WriteDVDIDXml("Gone", "70464E8C|56B47572", path));
        }

        [Fact]
        public void DvdInfoCacheReadSetsTitleAndCoverParamsFlags()
        {
            InfoCache ic = ReadInfoCache(coverparams);
            Assert.Equal("Old Title", ic.Title);
            Assert.True(ic.IsLargeCoverParamsSet);
            Assert.True(ic.IsSmallCoverParamsSet);
            Assert.NotNull(ic.DvdInfoCacheXmlDocument);

            // An empty argument leaves {0} blank, so neither cover params element exists.
            ic = ReadInfoCache(string.Empty);
            Assert.False(ic.IsLargeCoverParamsSet);
            Assert.False(ic.IsSmallCoverParamsSet);
        }

        [Fact]
        public void EditSetsTitleRemovesOnlyTheChosenCoverParamsAndSaves()
        {
            InfoCache ic = ReadInfoCache(coverparams);

            Xml.EditDvdInfoCacheXml(ic, "New Title", true, false);

            InfoCache saved = new InfoCache();
            saved.DvdInfoCacheFilePath = ic.DvdInfoCacheFilePath;
            Xml.ReadDvdInfoCacheXml(ref saved);
            Assert.Equal("New Title", saved.Title);
            Assert.False(saved.IsLargeCoverParamsSet);
            Assert.True(saved.IsSmallCoverParamsSet);

            XmlDocument expected = new XmlDocument();
            // Neither document keeps whitespace, so only elements and text are compared, not
            // indentation.
            expected.LoadXml(string.Format(infocache, "<smallCoverParams>small.jpg</smallCoverParams>").Replace("Old Title", "New Title"));
            XmlDocument file = new XmlDocument();
            file.Load(ic.DvdInfoCacheFilePath);
            // Whole-document comparison proves nothing else changed and dvdTitle kept its place.
            Assert.Equal(expected.OuterXml, file.OuterXml);
        }
    }
}
