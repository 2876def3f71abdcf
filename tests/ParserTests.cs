using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Parser;
using Xunit;

namespace DorteRo.Tests
{
    [Collection("stand-ins")]
    public class ParserTests
    {
        private readonly DownloadServerFixture server;

        public ParserTests(DownloadServerFixture server)
        {
            this.server = server;
        }

        private static string[] Versions(UpdateType type, bool beta)
        {
            return new CUpdateInfoParser().ParseUpdateInfos("GC573", type, beta, "US", "en-US").Select(i => i.Version).ToArray();
        }

        [Fact]
        public void TypedQueryReturnsTheServersEntriesForProductAndTab()
        {
            var info = new CUpdateInfoParser().ParseUpdateInfos("GC573", UpdateType.AP_CHECK, false, "US", "en-US").Single();

            Assert.Equal("4.1.0.1", info.Version);
            Assert.Equal("GC573_AP", info.DownloadName);
            Assert.Equal("2026/10/01", info.Type);
            Assert.Equal("http://127.0.0.1/a.exe", info.DownloadLinkGlobal);
            Assert.Equal("http://127.0.0.1/b.exe", info.DownloadLinkFtp);
            Assert.Equal("http://127.0.0.1/c.exe", info.Link);
            Assert.Equal("Win10", info.Platform);
            Assert.False(info.IsBeta);
        }

        [Fact]
        public void DriverTabFollowsUpdateTypeAndBeta()
        {
            Assert.Equal(new[] { "4.1.0.1" }, Versions(UpdateType.AP_ONLY_CHECK, false));
            Assert.Equal(new[] { "4.1.0.2" }, Versions(UpdateType.AP_CHECK, true));
            Assert.Equal(new[] { "4.1.0.6" }, Versions(UpdateType.DR_CHECK, false));
            Assert.Equal(new[] { "4.1.0.7" }, Versions(UpdateType.DR_CHECK, true));
            Assert.Equal(new[] { "4.1.0.3" }, Versions(UpdateType.FW_CHECK, true));
            Assert.Equal(new[] { "4.1.0.8" }, Versions(UpdateType.STREAM_ENGINE, false));
            Assert.Equal(new[] { "4.1.0.10" }, Versions(UpdateType.GAMING_UTILITY, false));
            Assert.Empty(Versions(UpdateType.NONE, false));
            Assert.Empty(Versions(UpdateType.AP_CHECK | UpdateType.DR_CHECK, false));
        }

        [Fact]
        public void NameFormTakesProductBeforeUnderscoreAndTabsFromName()
        {
            var parser = new CUpdateInfoParser();
            var driver = parser.ParseUpdateInfos("https://www.dortero.example/RECentral/GC573_DR_update.xml", null, "en-US");
            Assert.Equal(new[] { "4.1.0.6" }, driver.Select(i => i.Version));

            var beta = parser.ParseUpdateInfos("http://www.dortero.example/RECentral/GC573_DR_beta_update.xml", null, "en-US");
            Assert.Equal(new[] { "4.1.0.7" }, beta.Select(i => i.Version));
            Assert.True(beta[0].IsBeta);

            // "recentral" stands for "RECentral 4"; tabs 1 and 4, and only 4.x versions are kept.
            var program = parser.ParseUpdateInfos("https://www.dortero.example/RECentral/recentral_v4_update.xml", null, "en-US");
            Assert.Equal(new[] { "4.2.0.0", "4.2.0.4" }, program.Select(i => i.Version));

            Assert.Empty(parser.ParseUpdateInfos("https://www.dortero.example/RECentral/GC573update.xml", null, "en-US"));
            Assert.Empty(parser.ParseUpdateInfos("https://www.dortero.example/RECentral/NOSUCH_DR_update.xml", null, "en-US"));
        }

        [Fact]
        public void LocalFileFormReadsTheTestHtmlBesideIt()
        {
            string folder = Path.Combine(server.Folder, "local");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "x_test.html"),
                "<html>[{\"version\":\"X_1\",\"version_s\":\"1. 2. 3\",\"show_date\":\"d\",\"description\":\"a \\\"quoted\\\" <b>note<\\/b>\",\"download_global\":\"g\",\"download_ftp\":\"f\",\"url\":\"u\",\"os\":\"o\",\"show_download\":\"0\"}]</html>");

            var info = new CUpdateInfoParser().ParseUpdateInfos(Path.Combine(folder, "x_update.xml")).Single();

            Assert.Equal("1.2.3", info.Version);
            Assert.Equal("X_1", info.DownloadName);
            Assert.Equal("g", info.DownloadLinkGlobal);
            Assert.Empty(new CUpdateInfoParser().ParseUpdateInfos(Path.Combine(folder, "none_update.xml")));
        }

        [Fact]
        public void XmlFormPicksRegionThenLanguageAndFallsBackToRoot()
        {
            string path = Path.Combine(server.Folder, "update.xml");
            File.WriteAllText(path,
                "<?xml version=\"1.0\"?><!-- c --><Root>" +
                "<UpdateInfo Type=\"AP\" NewestVersion=\"1.0.0.0\" ReleaseNote=\"global\" Link=\"l\" Beta=\"y\"/>" +
                "<Region location=\"TW\"><Language language=\"zh-TW\"><UpdateInfo NewestVersion=\"2.0.0.0\" Beta=\"Y\"/></Language></Region>" +
                "<Region location=\"US\"><UpdateInfo NewestVersion=\"3.0.0.0\"/></Region>" +
                "</Root>");
            var parser = new CUpdateInfoParser();

            var tw = parser.ParseUpdateInfos(path, "zh-TW", "ZH-tw", 0).Single();
            Assert.Equal("2.0.0.0", tw.Version);
            Assert.True(tw.IsBeta);
            Assert.Equal("3.0.0.0", parser.ParseUpdateInfos(path, "en-US", "fr-FR", 0).Single().Version);
            var global = parser.ParseUpdateInfos(path, "TW", "fr-FR", 0).Single();
            Assert.Equal("global", global.ReleaseNote);
            Assert.False(global.IsBeta);
            Assert.Equal("1.0.0.0", parser.ParseUpdateInfo(path, "de-DE", null).Version);
            Assert.Null(parser.ParseUpdateInfos(Path.Combine(server.Folder, "missing.xml"), null, null, 0));
        }

        [Fact]
        public void ShowTypeAndShowDownloadComeFromShowDownload()
        {
            var ap = new CUpdateInfoParser().ParseUpdateInfos("GC573", UpdateType.AP_CHECK, false, null, "en-US").Single();
            Assert.Equal(UpdateShowType.SHOW_AND_SELECT, ap.ShowType);
            Assert.True(ap.ShowDownload);

            var beta = new CUpdateInfoParser().ParseUpdateInfos("GC573", UpdateType.AP_CHECK, true, null, "en-US").Single();
            Assert.Equal(UpdateShowType.SHOW_NOT_SELECT, beta.ShowType);
            Assert.True(beta.ShowDownload);

            var fw = new CUpdateInfoParser().ParseUpdateInfos("GC573", UpdateType.FW_CHECK, false, null, "en-US").Single();
            Assert.Equal(UpdateShowType.NOT_SHOW, fw.ShowType);
            Assert.False(fw.ShowDownload);

            var se = new CUpdateInfoParser().ParseUpdateInfos("GC573", UpdateType.STREAM_ENGINE, false, null, "en-US").Single();
            Assert.Equal(UpdateShowType.SHOW_AND_SELECT, se.ShowType);
            Assert.False(se.ShowDownload);
        }

        [Fact]
        public void DescriptionLosesMarkupAndKeepsLineBreaks()
        {
            var info = new CUpdateInfoParser().ParseUpdateInfos("GC573", UpdateType.AP_CHECK, false, null, "en-US").Single();
            Assert.Equal("Line one\r\nLine & two", info.ReleaseNote);
            Assert.Equal("x y", CUpdateInfoParser.StripHTML("<i>x</i> <b>y</b>"));
        }

        [Fact]
        public void UnknownLanguageGivesEmptyCountry()
        {
            MethodInfo convert = typeof(CUpdateInfoParser).GetMethod("LanguageConverter", BindingFlags.NonPublic | BindingFlags.Instance);
            var parser = new CUpdateInfoParser();
            Assert.Equal("", convert.Invoke(parser, new object[] { "xx-XX" }));
            Assert.Equal("", convert.Invoke(parser, new object[] { null }));
            Assert.Equal("tocofficial_ro", convert.Invoke(parser, new object[] { "ro" }));
            Assert.Equal("recentral_jp", convert.Invoke(parser, new object[] { "ja-JP" }));
        }

        [Fact]
        public void VersionComparisons()
        {
            Assert.True(CUpdateInfoParser.CheckUpdateVersion("1.2.10", "1.2.9"));
            Assert.False(CUpdateInfoParser.CheckUpdateVersion("1.2.9", "1.2.10"));
            Assert.False(CUpdateInfoParser.CheckUpdateVersion("1.2.3.4", "1.2.3.4"));
            Assert.True(CUpdateInfoParser.CheckUpdateVersion("1.2.0.1", "1.2"));
            Assert.False(CUpdateInfoParser.CheckUpdateVersion(null, "1.0"));
            Assert.True(CUpdateInfoParser.CheckIsNormalVersion("1.2", "1.2.0.0"));
            Assert.False(CUpdateInfoParser.CheckIsNormalVersion("1.2.0.1", "1.2"));
            Assert.False(CUpdateInfoParser.CheckIsNormalVersion("", "1.2"));
        }
    }
}
