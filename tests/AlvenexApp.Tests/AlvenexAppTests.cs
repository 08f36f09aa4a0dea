using System;
using System.IO;
using System.Linq;
using System.Text;
using BelvoTra;
using Xunit;

namespace AlvenexApp.Tests
{
    // Jeder Test arbeitet in einem eigenen leeren Ordner als aktuellem Verzeichnis; unter Mono sind
    // die Windows-Pfade (D:\KI-Tools usw.) dort einfache Ordnernamen. Alle Tests stehen in einer Klasse,
    // damit sie nacheinander laufen.
    public sealed class AlvenexAppTests : IDisposable
    {
        private const string SpeicherAnalyseExe = "PC_Zenvaro_Speicher_Analyse_Scan2Html.exe";
        private const string InfoLinkName = "ALVENEX Info Sammlung für Kunden.lnk";
        private static readonly string RootDir = BelvoTra.AlvenexApp.AlvenexDesktopRootDir;
        private static readonly string DesktopDir = BelvoTra.AlvenexApp.KundenToolsDesktopDir;
        private static readonly string TargetDir = BelvoTra.AlvenexApp.KundenToolsTargetDir;
        private static readonly string LogsDir = BelvoTra.AlvenexApp.KundenToolsLogsDir;

        private readonly string previousDir;
        private readonly string workDir;

        public AlvenexAppTests()
        {
            previousDir = Environment.CurrentDirectory;
            workDir = Path.Combine(Path.GetTempPath(), "alvenex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(workDir);
            Environment.CurrentDirectory = workDir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDir;
            try { Directory.Delete(workDir, true); } catch { }
        }

        private static void RunSetup()
        {
            using (BelvoTra.AlvenexApp app = new BelvoTra.AlvenexApp())
            {
                app.RunKundenToolsSetup();
            }
        }

        private static string Touch(string dir, string name, string content = "")
        {
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        private static string LinkText(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            byte[] header = new byte[] { 0x4C, 0, 0, 0 }.Concat(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray()).ToArray();
            Assert.Equal(header, bytes.Take(20).ToArray());
            return Encoding.Unicode.GetString(bytes);
        }

        // Ein StringData-Eintrag des Links: Zeichenanzahl, dann der Text (UTF-16).
        private static string StringData(string value)
        {
            return (char)value.Length + value;
        }

        private static string[] LinkNames(string dir)
        {
            return Directory.GetFiles(dir, "*.lnk").Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void Setup_CreatesToolLinksStartfensterAndWebLinks()
        {
            string[][] tools =
            {
                new[] { "PC-Zenvaro Update Assistent.exe", "PC-Zenvaro Update Assistent.lnk" },
                new[] { "ALVENEX Syncovery Benutzerpflichten Waechter.exe", "ALVENEX Syncovery Benutzerpflichten Waechter.lnk" },
                new[] { "ALVENEX Teamviewer - Fernwartung starten.exe", "ALVENEX Teamviewer - Fernwartung starten.lnk" },
                new[] { "ALVENEX-AutoScreenshot-Dokumentation.exe", "ALVENEX AutoScreenshot Dokumentation.lnk" }
            };
            foreach (string[] tool in tools)
                Touch(TargetDir, tool[0]);
            Touch(TargetDir, SpeicherAnalyseExe);

            RunSetup();

            foreach (string dir in new[] { DesktopDir, TargetDir })
            {
                foreach (string[] tool in tools)
                {
                    string text = LinkText(Path.Combine(dir, tool[1]));
                    Assert.Contains(Path.Combine(TargetDir, tool[0]), text);
                    Assert.Contains(StringData(TargetDir), text);
                }

                foreach (string name in new[] { "ALVENEX Benutzerpflichten Startfenster.lnk", "PC-Zenvaro Update Assistent Startfenster.lnk" })
                {
                    string text = LinkText(Path.Combine(dir, name));
                    Assert.Contains(StringData("/startfenster"), text);
                    Assert.Contains(StringData(LogsDir), text);
                }

                Assert.Contains("https://kundeninfo.example/updates/info-sammlung.html", LinkText(Path.Combine(dir, InfoLinkName)));
                Assert.DoesNotContain(LinkNames(dir), n => n.StartsWith("PC_Zenvaro_Speicher_Analyse", StringComparison.Ordinal));
            }

            Assert.Contains(Path.Combine(TargetDir, "ALVENEX Teamviewer - Fernwartung starten.exe"), LinkText(Path.Combine(RootDir, "ALVENEX Fernwartung starten.lnk")));
            Assert.True(File.Exists(Path.Combine(DesktopDir, SpeicherAnalyseExe)));
        }

        [Fact]
        public void Setup_WithoutTools_MakesOnlyTheWebLinks()
        {
            RunSetup();

            Assert.Equal(new[] { InfoLinkName }, LinkNames(DesktopDir));
            Assert.Equal(new[] { InfoLinkName }, LinkNames(TargetDir));
            Assert.Empty(LinkNames(RootDir));
            Assert.False(File.Exists(Path.Combine(DesktopDir, SpeicherAnalyseExe)));
        }

        [Fact]
        public void Setup_RemovesKdLeftoversAndOldLinksAndMigratesOldFolders()
        {
            foreach (string dir in new[] { TargetDir, DesktopDir, RootDir })
            {
                Touch(dir, "PC-Zenvaro Update Assistent-KD.exe");
                Touch(dir, "ALVENEX Update Assistent KD Startfenster.lnk");
                Touch(dir, "Alter Update Assistent KD Rest.lnk");
                Touch(dir, "Alter Update Assistent KD Rest.exe");
                Touch(dir, "Alter Update Assistent KD Notiz.txt");
            }
            Touch(RootDir, "ALVENEX Pflichten einstellen.lnk");
            Touch(RootDir, "PC-Zenvaro Update Assistent Startfenster.lnk");

            string oldFolder = @"D:\Eigene Dateien\Desktop\ALVENEX Problemlösungen";
            Touch(oldFolder, "Alter Problemlink.lnk");
            Touch(oldFolder, "desktop.ini");
            Touch(oldFolder, "ALVENEX Problemlösungen.ico");
            string keptFolder = @"D:\Eigene Dateien\Desktop\ALVENEX Update Assistent";
            Touch(keptFolder, "Alter Updatelink.lnk");
            Touch(keptFolder, "Notiz.txt");

            RunSetup();

            foreach (string dir in new[] { TargetDir, DesktopDir, RootDir })
            {
                Assert.DoesNotContain(Directory.GetFiles(dir), f => f.Contains("KD") && !f.EndsWith(".txt", StringComparison.Ordinal));
                Assert.True(File.Exists(Path.Combine(dir, "Alter Update Assistent KD Notiz.txt")));
            }
            Assert.False(File.Exists(Path.Combine(RootDir, "ALVENEX Pflichten einstellen.lnk")));
            Assert.False(File.Exists(Path.Combine(RootDir, "PC-Zenvaro Update Assistent Startfenster.lnk")));

            Assert.True(File.Exists(Path.Combine(DesktopDir, "Alter Problemlink.lnk")));
            Assert.False(Directory.Exists(oldFolder));
            Assert.True(File.Exists(Path.Combine(DesktopDir, "Alter Updatelink.lnk")));
            Assert.Equal(new[] { "Notiz.txt" }, Directory.GetFiles(keptFolder).Select(Path.GetFileName).ToArray());
        }

        [Fact]
        public void Setup_MovesLooseLogFilesAndOldLogsFolder()
        {
            Touch(TargetDir, "ALVENEX-Benutzerpflichten-Waechter.json", "neu");
            Touch(LogsDir, "ALVENEX-Benutzerpflichten-Waechter.json", "alt");
            Touch(TargetDir, "PC_Zenvaro_Update_Assistent_AUTO.log", "auto");
            Touch(Path.Combine(TargetDir, "LOGS"), "Waechter-2025.log", "2025");
            Touch(RootDir, "ALVENEX LOGS anzeigen.lnk");
            Touch(DesktopDir, "ALVENEX LOGS anzeigen.lnk");

            RunSetup();

            Assert.False(File.Exists(Path.Combine(TargetDir, "ALVENEX-Benutzerpflichten-Waechter.json")));
            Assert.Equal("alt", File.ReadAllText(Path.Combine(LogsDir, "ALVENEX-Benutzerpflichten-Waechter.json")));
            string kept = Assert.Single(Directory.GetFiles(LogsDir, "ALVENEX-Benutzerpflichten-Waechter_*.json"));
            Assert.Equal("neu", File.ReadAllText(kept));
            Assert.Equal("auto", File.ReadAllText(Path.Combine(LogsDir, "PC_Zenvaro_Update_Assistent_AUTO.log")));
            Assert.Equal("2025", File.ReadAllText(Path.Combine(LogsDir, "Waechter-2025.log")));
            Assert.False(Directory.Exists(Path.Combine(TargetDir, "LOGS")));
            Assert.False(File.Exists(Path.Combine(RootDir, "ALVENEX LOGS anzeigen.lnk")));
            Assert.False(File.Exists(Path.Combine(DesktopDir, "ALVENEX LOGS anzeigen.lnk")));
        }

        [Fact]
        public void Setup_WritesFolderIconAndDesktopIni()
        {
            RunSetup();

            string iconPath = Path.Combine(DesktopDir, "ALVENEX Kunden - Tools.ico");
            Assert.Equal(new byte[] { 0, 0, 1, 0 }, File.ReadAllBytes(iconPath).Take(4).ToArray());
            string ini = File.ReadAllText(Path.Combine(DesktopDir, "desktop.ini"), Encoding.Unicode);
            Assert.Contains("IconResource=" + iconPath + ",0", ini);
        }

        [Fact]
        public void Setup_CopiesSpeicherAnalyseOnlyWhenChanged()
        {
            string source = Touch(TargetDir, SpeicherAnalyseExe, "abc");
            string target = Path.Combine(DesktopDir, SpeicherAnalyseExe);
            RunSetup();
            Assert.Equal("abc", File.ReadAllText(target));

            File.WriteAllText(target, "xyz");
            RunSetup();
            Assert.Equal("xyz", File.ReadAllText(target));

            File.WriteAllText(source, "abcd");
            RunSetup();
            Assert.Equal("abcd", File.ReadAllText(target));
        }
    }
}
