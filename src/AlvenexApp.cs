using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BelvoTra
{
    public sealed partial class AlvenexApp : IDisposable
    {

private void CleanupOldDesktopRootLinks()
{
    try
    {
        // Every exception is caught and logged, so a failure in this cleanup never aborts the
        // shortcut setup that calls it.
        string rootDir = AlvenexDesktopRootDir;

        // Diese EXEs und Startfenster-Links sind Arbeitsdateien
        // und gehören in den Ordner "ALVENEX Kunden - Tools", nicht direkt auf den Desktop.
        string[] movedFromDesktopRoot = new[]
        {
            "PC-Zenvaro Update Assistent.lnk",
            "PC-Zenvaro Update Assistent Startfenster.lnk",
            "PC-Zenvaro Update Assistent KD Startfenster.lnk",
            "ALVENEX Problemloesung Greenshot Everything usw.lnk",
            "ALVENEX Problemloesung 1x monatlich starten.lnk",
            "ALVENEX Problemloesung starten 1x mtl.lnk",
            "ALVENEX Problemloesung 1x monatlich starten.lnk",
            "ALVENEX Problemloesung starten 1x mtl.lnk",
            "ALVENEX Teamviewer - Fernwartung starten.lnk",
            "ALVENEX AutoScreenshot Dokumentation.lnk",
            "ALVENEX Syncovery Benutzerpflichten Waechter.lnk",
            "PC-Blitz Info-Sammlung Kunden.lnk",
            "!! PC-Blitz Info - Sammlung fuer Kunden.lnk",
            "ALVENEX Teamviewer - Fernwartung starten.exe",
            "ALVENEX Info-Sammlung Kunden.lnk",
            "ALVENEX Info Kunden Web.lnk",
            "ALVENEX Info Kunden Web.lnk.old",
            "ALVENEX Info Sammlung fuer Kunden-Lokale Datei.lnk",
            "ALVENEX Fernwartung starten alt.lnk",
            "ALVENEX Pflichten einstellen alt.lnk",
            "ALVENEX Pflichten einstellen.lnk"
        };

        // Entries listed twice are harmless, because the second pass finds the file already gone.
        // One failed delete is logged and does not stop the rest.
        foreach (string name in movedFromDesktopRoot)
        {
            string path = Path.Combine(rootDir, name);
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                    LogUi("Alter Desktop-Ordner-Link entfernt: " + path);
                }
                catch (Exception ex)
                {
                    LogUi("Alter Desktop-Ordner-Link konnte nicht entfernt werden: " + path + " | " + ex.Message);
                }
            }
        }
    }
    catch (Exception ex)
    {
        LogUi("Cleanup alter Desktop-Ordner-Links fehlgeschlagen: " + ex.Message);
    }
}

private void MigrateOldProblemloesungenFolderName()
{
    try
    {
        string[] oldFolders = new[]
        {
            @"D:\Eigene Dateien\Desktop\ALVENEX Problemlösungen",
            @"D:\Eigene Dateien\Desktop\ALVENEX Update Assistent"
        };
        string newDir = KundenToolsDesktopDir;
        Directory.CreateDirectory(newDir);

        foreach (string oldDir in oldFolders)
        {
            if (!Directory.Exists(oldDir)) continue;

            foreach (string file in Directory.GetFiles(oldDir, "*.lnk"))
            {
                try
                {
                    string target = Path.Combine(newDir, Path.GetFileName(file));
                    // Copy with overwrite plus delete is used instead of File.Move because the
                    // target may already exist. If the delete fails, the copy remains and the old
                    // file stays, and only the error is logged.
                    File.Copy(file, target, true);
                    File.Delete(file);
                    LogUi("Alter Ordnername bereinigt, Link verschoben: " + target);
                }
                catch (Exception ex)
                {
                    LogUi("Link aus altem Ordner konnte nicht verschoben werden: " + file + " | " + ex.Message);
                }
            }

            try
            {
                var remainingNames = Directory.GetFiles(oldDir).Select(Path.GetFileName).ToList();
                // The old folder is only removed when nothing but its desktop.ini and folder icons
                // remain, so unknown user files keep the folder alive.
                if (remainingNames.Count == 0 || remainingNames.All(n => string.Equals(n, "desktop.ini", StringComparison.OrdinalIgnoreCase) || string.Equals(n, "ALVENEX Problemlösungen.ico", StringComparison.OrdinalIgnoreCase) || string.Equals(n, "ALVENEX Update Assistent.ico", StringComparison.OrdinalIgnoreCase) || string.Equals(n, "ALVENEX Kunden - Tools.ico", StringComparison.OrdinalIgnoreCase)))
                {
                    foreach (string file in Directory.GetFiles(oldDir))
                    {
                        // The leftover icon and desktop.ini are normally Hidden/System, so their
                        // attributes are cleared before deleting. Failures are ignored and then
                        // leave the folder in place.
                        try { File.SetAttributes(file, FileAttributes.Normal); File.Delete(file); } catch { }
                    }
                    // A non-recursive delete fails while subfolders remain; that failure is
                    // swallowed and the folder stays.
                    try { Directory.Delete(oldDir, false); LogUi("Alter Ordnername entfernt: " + oldDir); } catch { }
                }
            }
            catch { }
        }
    }
    catch (Exception ex)
    {
        LogUi("Alter Ordnername konnte nicht bereinigt werden: " + ex.Message);
    }
}

private void EnsureKundenToolsFolderIcon()
{
    try
    {
        Directory.CreateDirectory(KundenToolsDesktopDir);
        string iconPath = Path.Combine(KundenToolsDesktopDir, "ALVENEX Kunden - Tools.ico");
        try { File.SetAttributes(iconPath, FileAttributes.Normal); } catch { }
        // Hidden or System files cannot be overwritten by WriteAllBytes, so the attributes are
        // reset first. The failure of that reset is ignored because the file may not exist yet.
        File.WriteAllBytes(iconPath, Convert.FromBase64String(KundenToolsFolderIconBase64));

        string iniPath = Path.Combine(KundenToolsDesktopDir, "desktop.ini");
        string ini =
            "[.ShellClassInfo]" + Environment.NewLine +
            "IconResource=" + iconPath + ",0" + Environment.NewLine +
            "IconFile=" + iconPath + Environment.NewLine +
            "IconIndex=0" + Environment.NewLine +
            "InfoTip=PC-Zenvaro Kunden-Tools: Fernwartung, monatliche Updates, AutoScreenshot, Info-Webseite und Benutzerpflichten" + Environment.NewLine +
            "LocalizedResourceName=ALVENEX Kunden - Tools" + Environment.NewLine;
        try { File.SetAttributes(iniPath, FileAttributes.Normal); } catch { }
        // Explorer reads desktop.ini as UTF-16 with a byte order mark, which Encoding.Unicode
        // writes.
        File.WriteAllText(iniPath, ini, Encoding.Unicode);

        // The icon and desktop.ini are hidden again after writing so they do not show up as loose
        // files in the folder.
        File.SetAttributes(iconPath, FileAttributes.Hidden | FileAttributes.System | FileAttributes.Archive);
        File.SetAttributes(iniPath, FileAttributes.Hidden | FileAttributes.System | FileAttributes.Archive);

        try
        {
            FileAttributes a = File.GetAttributes(KundenToolsDesktopDir);
            // Explorer only evaluates desktop.ini when the folder itself carries ReadOnly or
            // System, so without this the custom icon is ignored.
            File.SetAttributes(KundenToolsDesktopDir, a | FileAttributes.ReadOnly | FileAttributes.System);
        }
        catch (Exception attrEx)
        {
            LogUi("Ordnerattribute für ALVENEX Kunden - Tools konnten nicht vollständig gesetzt werden: " + attrEx.Message);
        }

        try
        {
            // attrib.exe is a second attempt at the same folder attributes, in case the managed
            // call above failed.
            var psi = new ProcessStartInfo
            {
                FileName = "attrib.exe",
                Arguments = "+s +r \"" + KundenToolsDesktopDir + "\"",
                UseShellExecute = false,
                CreateNoWindow = true
            };
            // The wait is capped at 3 seconds so a hanging attrib cannot block the caller; the
            // process is not killed after the timeout.
            using (Process p = Process.Start(psi)) { p?.WaitForExit(3000); }
        }
        catch (Exception attribEx)
        {
            LogUi("attrib für ALVENEX Kunden - Tools konnte nicht ausgeführt werden: " + attribEx.Message);
        }

        RefreshWindowsIconCacheHint();
        LogUi("Rotes ALVENEX Kunden-Tools-Ordnersymbol gesetzt/erzwungen: " + KundenToolsDesktopDir);
    }
    catch (Exception ex)
    {
        LogUi("Rotes ALVENEX Kunden-Tools-Symbol konnte nicht gesetzt werden: " + ex.Message);
    }
}

/// <summary>
/// The first matching file name wins, and unknown names get the generic fallback text, so this
/// never returns null.
/// </summary>
private static string GetShortcutDescriptionForCustomerTool(string fileName)
{
    if (fileName.Equals("PC-Zenvaro Update Assistent.exe", StringComparison.OrdinalIgnoreCase))
        return "PC-Zenvaro Update Assistent: bitte etwa 1x monatlich starten, damit wichtige PC-Zenvaro-Programme aktualisiert und geprüft werden.";
    if (fileName.Equals("PC-Blitz Info-Sammlung Kunden-Lokale Datei.html", StringComparison.OrdinalIgnoreCase))
        return "PC-Zenvaro Info-Sammlung im Web öffnen. Immer aktuelle Kundeninformationen direkt von HiDrive laden.";
    if (fileName.Equals(BenutzerpflichtenExeName, StringComparison.OrdinalIgnoreCase))
        return "PC-Zenvaro Benutzerpflichten: Erinnerung und Startmöglichkeiten für Sicherung, Benutzerpflichten und Syncovery-Aufgaben einstellen.";
    if (fileName.Equals("ALVENEX Teamviewer - Fernwartung starten.exe", StringComparison.OrdinalIgnoreCase))
        return "PC-Zenvaro Fernwartung: TeamViewer starten und ID/Passwort mit großer Buchstabierhilfe an PC-Zenvaro durchgeben.";
    if (fileName.Equals("PC-Zenvaro Update Assistent.exe", StringComparison.OrdinalIgnoreCase))
        return "PC-Zenvaro Update-Assistent für Kunden mit Wartungsvertrag.";
    if (fileName.Equals("PC-Zenvaro Update Assistent-KD.exe", StringComparison.OrdinalIgnoreCase))
        return "PC-Zenvaro Update-Assistent für Kunden ohne Wartungsvertrag.";
    if (fileName.Equals("ALVENEX-AutoScreenshot-Dokumentation.exe", StringComparison.OrdinalIgnoreCase))
        return "PC-Zenvaro AutoScreenshot: Arbeitsschritte automatisch mit Screenshots dokumentieren.";
    return "PC-Zenvaro Kunden-Tool öffnen.";
}

private void CreateFernwartungDesktopRootLink()
{
    try
    {
        string rootDir = AlvenexDesktopRootDir;
        Directory.CreateDirectory(rootDir);

        string fernwartungExe = Path.Combine(KundenToolsTargetDir, "ALVENEX Teamviewer - Fernwartung starten.exe");
        // Without the executable no link is created, so the desktop root never gets a link
        // pointing at a missing file.
        if (!File.Exists(fernwartungExe))
        {
            LogUi("Fernwartung-KI-Tools-Link nicht erstellt, EXE fehlt: " + fernwartungExe);
            return;
        }

        // This link sits directly in the desktop root, unlike the other tool links, which go into
        // the Kunden-Tools folder.
        string rootLink = Path.Combine(rootDir, "ALVENEX Fernwartung starten.lnk");
        CreateWindowsShortcut(rootLink, fernwartungExe, KundenToolsTargetDir, GetShortcutDescriptionForCustomerTool("ALVENEX Teamviewer - Fernwartung starten.exe"), fernwartungExe + ",0", "");
        LogUi("Fernwartung-Link direkt auf dem Desktop erstellt/aktualisiert: " + rootLink);
    }
    catch (Exception ex)
    {
        LogUi("Fernwartung-Link direkt auf dem Desktop konnte nicht erstellt werden: " + ex.Message);
    }
}

private void MigrateOldLogsFolderToNamedLogsFolder()
{
    try
    {
        string oldLogsDir = Path.Combine(KundenToolsTargetDir, "LOGS");
        if (!Directory.Exists(oldLogsDir)) return;

        Directory.CreateDirectory(KundenToolsLogsDir);
        foreach (string file in Directory.GetFiles(oldLogsDir))
        {
            try
            {
                string targetFile = Path.Combine(KundenToolsLogsDir, Path.GetFileName(file));
                // An existing file of the same name is kept, and the moved file gets a timestamp
                // suffix, e.g. "update.log" becomes "update_20240101_120000.log". If that name
                // already exists too, the move throws, is logged and the file stays in LOGS.
                if (File.Exists(targetFile))
                {
                    targetFile = Path.Combine(KundenToolsLogsDir, Path.GetFileNameWithoutExtension(file) + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + Path.GetExtension(file));
                }
                File.Move(file, targetFile);
                LogUi("Alte LOGS-Datei in neuen Ordner verschoben: " + targetFile);
            }
            catch (Exception ex)
            {
                LogUi("Alte LOGS-Datei konnte nicht verschoben werden: " + file + " | " + ex.Message);
            }
        }

        try
        {
            // The old folder is only deleted when it holds neither files nor subfolders, so files
            // that failed to move are not lost.
            if (!Directory.EnumerateFileSystemEntries(oldLogsDir).Any())
            {
                Directory.Delete(oldLogsDir, false);
                LogUi("Alter LOGS-Ordner entfernt: " + oldLogsDir);
            }
        }
        catch { }
    }
    catch (Exception ex)
    {
        LogUi("Migration alter LOGS-Ordner fehlgeschlagen: " + ex.Message);
    }
}

private void CleanupKdUpdateAssistentReste()
{
    try
    {
        Directory.CreateDirectory(KundenToolsTargetDir);
        Directory.CreateDirectory(KundenToolsDesktopDir);

        string[] scanDirs = new[]
        {
            KundenToolsTargetDir,
            KundenToolsDesktopDir,
            AlvenexDesktopRootDir
        };

        string[] exactFiles = new[]
        {
            "PC-Zenvaro Update Assistent-KD.exe",
            "PC-Zenvaro Update Assistent-KD.lnk",

            // Weitere alte / falsche Namen aus Umbenennungsphasen entfernen
            "PC-Zenvaro Update Assistent KD.lnk",
            "PC-Zenvaro Update Assistent KD Startfenster.lnk",
            "ALVENEX Update Assistent KD.lnk",
            "ALVENEX Update Assistent-KD.lnk",
            "ALVENEX Update Assistent KD Startfenster.lnk"
        };

        // Distinct avoids scanning one folder twice when two of the configured paths resolve to
        // the same string.
        foreach (string dir in scanDirs.Distinct(StringComparer.OrdinalIgnoreCase))
        {
            if (!Directory.Exists(dir)) continue;

            foreach (string fileName in exactFiles)
                DeleteFileIfExists(Path.Combine(dir, fileName), "KD-Updater-Rest entfernt");

            // Sicherheitsnetz: alles, was "KD" enthält und "Update" + "Assistent" markiert, alte EXE- und Link-Dateien entfernen.
            foreach (string file in Directory.GetFiles(dir, "*Update Assistent*KD*", SearchOption.TopDirectoryOnly))
            {
                string ext = Path.GetExtension(file);
                if (ext.Equals(".exe", StringComparison.OrdinalIgnoreCase) || ext.Equals(".lnk", StringComparison.OrdinalIgnoreCase))
                {
                    DeleteFileIfExists(file, "KD-Updater-Rest entfernt");
                }
            }
        }
    }
    catch (Exception ex)
    {
        LogUi("KD-Updater-Reste konnten nicht vollständig bereinigt werden: " + ex.Message);
    }
}

/// <summary>
/// Never throws: a missing file is a no-op and a failed delete is only logged.
/// </summary>
private void DeleteFileIfExists(string path, string logPrefix)
{
    try
    {
        if (!File.Exists(path)) return;
        // Resetting to Normal clears ReadOnly, Hidden and System, which would otherwise make
        // File.Delete fail on read-only files.
        File.SetAttributes(path, FileAttributes.Normal);
        File.Delete(path);
        LogUi(logPrefix + ": " + path);
    }
    catch (Exception ex)
    {
        LogUi(logPrefix + " fehlgeschlagen: " + path + " | " + ex.Message);
    }
}

private void EnsureCustomerToolSubfoldersAndMoveLooseFiles()
{
    try
    {
        Directory.CreateDirectory(KundenToolsTargetDir);
        Directory.CreateDirectory(KundenToolsDesktopDir);
        Directory.CreateDirectory(KundenToolsLogsDir);

        // The logs folder has to exist before the loose files below are moved into it; migrating
        // old LOGS contents first keeps all logs in one place.
        MigrateOldLogsFolderToNamedLogsFolder();

        // Interner LOGS-Link gehört nicht zu den Kunden-Tools.
        string[] internalLogLinks = new[]
        {
            Path.Combine(AlvenexDesktopRootDir, "ALVENEX LOGS anzeigen.lnk"),
            Path.Combine(KundenToolsDesktopDir, "ALVENEX LOGS anzeigen.lnk")
        };

        foreach (string logLink in internalLogLinks)
        {
            try
            {
                if (File.Exists(logLink))
                {
                    File.Delete(logLink);
                    LogUi("Interner LOGS-Link entfernt: " + logLink);
                }
            }
            catch (Exception ex)
            {
                LogUi("Interner LOGS-Link konnte nicht entfernt werden: " + logLink + " | " + ex.Message);
            }
        }

        string[] loosePrivateFiles = new[]
        {
            "ALVENEX-Benutzerpflichten-Waechter.json",
            "ALVENEX-Benutzerpflichten-Waechter.log",
            "ALVENEX Syncovery Benutzerpflichten Waechter.json",
            "ALVENEX Syncovery Benutzerpflichten Waechter.log",
            "PC_Zenvaro_Update_Assistent_AUTO.log"
        };

        foreach (string fileName in loosePrivateFiles)
        {
            string source = Path.Combine(KundenToolsTargetDir, fileName);
            string target = Path.Combine(KundenToolsLogsDir, fileName);
            try
            {
                // A continue inside try still skips to the next file; files that are missing are
                // not logged.
                if (!File.Exists(source)) continue;

                // Existing files in the logs folder are never overwritten: the incoming file gets
                // a timestamp suffix instead.
                if (File.Exists(target))
                {
                    string suffixed = Path.Combine(KundenToolsLogsDir,
                        Path.GetFileNameWithoutExtension(fileName) + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + Path.GetExtension(fileName));
                    File.Move(source, suffixed);
                    LogUi("Lose Log-/JSON-Datei in PC-Zenvaro Update Assistent-LOGS verschoben, vorhandene Datei blieb erhalten: " + suffixed);
                    continue;
                }

                File.Move(source, target);
                LogUi("Lose Log-/JSON-Datei in PC-Zenvaro Update Assistent-LOGS verschoben: " + target);
            }
            catch (Exception ex)
            {
                LogUi("Lose Log-/JSON-Datei konnte nicht verschoben werden: " + source + " | " + ex.Message);
            }
        }
    }
    catch (Exception ex)
    {
        LogUi("PC-Zenvaro Update Assistent-LOGS-Ordner konnte nicht vorbereitet werden: " + ex.Message);
    }
}

private void CopySpeicherAnalyseExeToKundenToolsDesktopDir()
{
    try
    {
        Directory.CreateDirectory(KundenToolsTargetDir);
        Directory.CreateDirectory(KundenToolsDesktopDir);

        string speicherAnalyseExeName = "PC_Zenvaro_Speicher_Analyse_Scan2Html.exe";
        string sourceExe = Path.Combine(KundenToolsTargetDir, speicherAnalyseExeName);
        string targetExe = Path.Combine(KundenToolsDesktopDir, speicherAnalyseExeName);

        if (!File.Exists(sourceExe))
        {
            LogUi("Speicher-Analyse-EXE nicht in ALVENEX Kunden - Tools kopiert, Quelle fehlt: " + sourceExe);
            return;
        }

        // When the target is missing it is always copied; the size and time comparison only
        // applies to an existing target.
        bool shouldCopy = true;
        if (File.Exists(targetExe))
        {
            FileInfo src = new FileInfo(sourceExe);
            FileInfo dst = new FileInfo(targetExe);
            // The 2-second tolerance allows for file systems that store write times coarsely. For
            // example, a source written at 10:00:05 against a target stamped 10:00:04 is not newer
            // than 10:00:06, so it is only copied if the lengths differ.
            shouldCopy = src.Length != dst.Length || src.LastWriteTimeUtc > dst.LastWriteTimeUtc.AddSeconds(2);
        }

        if (shouldCopy)
        {
            File.Copy(sourceExe, targetExe, true);
            // Copying the source's write time onto the target makes the next run's comparison see
            // equal times, so an unchanged file is not copied again.
            File.SetLastWriteTime(targetExe, File.GetLastWriteTime(sourceExe));
            LogUi("Speicher-Analyse-EXE in ALVENEX Kunden - Tools kopiert/aktualisiert: " + targetExe);
        }
        else
        {
            LogUi("Speicher-Analyse-EXE in ALVENEX Kunden - Tools bereits aktuell: " + targetExe);
        }

    }
    catch (Exception ex)
    {
        LogUi("Speicher-Analyse-EXE konnte nicht in ALVENEX Kunden - Tools kopiert werden: " + ex.Message);
    }
}

private void CreateCustomerToolDesktopShortcuts()
{
    try
    {
        Directory.CreateDirectory(KundenToolsDesktopDir);
        Directory.CreateDirectory(KundenToolsTargetDir);

        EnsureCustomerToolSubfoldersAndMoveLooseFiles();
        MigrateOldProblemloesungenFolderName();
        // The folder icon is applied here and again at the end, so files written into the folder
        // in between cannot leave it without its icon.
        EnsureKundenToolsFolderIcon();
        // This runs before the root Fernwartung link is created, and its list does not contain
        // that link's name, so the fresh link is not removed.
        CleanupOldDesktopRootLinks();

        string infoSammlungIconPath = Path.Combine(KundenToolsTargetDir, "ALVENEX Info Sammlung fuer Kunden.ico");

        foreach (CustomerToolDownload tool in GetCustomerToolDownloads())
        {
            // Skipped before the extension check, so this .exe never gets a link here;
            // CopySpeicherAnalyseExeToKundenToolsDesktopDir puts the real file into the folder
            // instead.
            if (tool.FileName.Equals("PC_Zenvaro_Speicher_Analyse_Scan2Html.exe", StringComparison.OrdinalIgnoreCase))
            {
                // Die Speicher-Analyse-EXE wird separat als reale Datei in den Arbeitsordner kopiert.
                // Bewusst keinen .lnk-Startlink erzeugen und keinen Desktop-Link doppelt erstellen.
                LogUi("Kein Desktop-/KI-Tools-Link gewünscht für: " + tool.FileName);
                continue;
            }
            string ext = Path.GetExtension(tool.FileName);
            // Only .exe, .html and .htm downloads get links; every other file type is passed over
            // silently.
            if (!ext.Equals(".exe", StringComparison.OrdinalIgnoreCase) &&
                !ext.Equals(".html", StringComparison.OrdinalIgnoreCase) &&
                !ext.Equals(".htm", StringComparison.OrdinalIgnoreCase))
                continue;

            string shortcutName = GetShortcutFileNameForCustomerTool(tool.FileName);
            string desktopLink = Path.Combine(KundenToolsDesktopDir, shortcutName);
            string kiToolsLink = Path.Combine(KundenToolsTargetDir, shortcutName);

            // HTML tools get web links with a fixed link name pointing at InfoSammlungOnlineUrl,
            // not at the downloaded file. Several HTML entries therefore overwrite the same two
            // links.
            if (ext.Equals(".html", StringComparison.OrdinalIgnoreCase) || ext.Equals(".htm", StringComparison.OrdinalIgnoreCase))
            {
                // A system icon is used as fallback when the .ico is missing, so the link still
                // gets an icon.
                string webIconLocation = File.Exists(infoSammlungIconPath)
                    ? infoSammlungIconPath
                    : @"%SystemRoot%\System32\SHELL32.dll,23";

                string infoLinkDesktop = Path.Combine(KundenToolsDesktopDir, "ALVENEX Info Sammlung für Kunden.lnk");
                CreateWindowsShortcut(
                    lnkPath: infoLinkDesktop,
                    targetPath: InfoSammlungOnlineUrl,
                    workingDir: KundenToolsTargetDir,
                    description: GetShortcutDescriptionForCustomerTool(tool.FileName),
                    iconLocation: webIconLocation,
                    arguments: "");
                LogUi("Desktop-Ordner-Weblink zur Info-Sammlung erstellt/aktualisiert: " + infoLinkDesktop + " -> " + InfoSammlungOnlineUrl);

                string infoLinkKi = Path.Combine(KundenToolsTargetDir, "ALVENEX Info Sammlung für Kunden.lnk");
                CreateWindowsShortcut(
                    lnkPath: infoLinkKi,
                    targetPath: InfoSammlungOnlineUrl,
                    workingDir: KundenToolsTargetDir,
                    description: GetShortcutDescriptionForCustomerTool(tool.FileName),
                    iconLocation: webIconLocation,
                    arguments: "");
                LogUi("KI-Tools-Weblink zur Info-Sammlung erstellt/aktualisiert: " + infoLinkKi + " -> " + InfoSammlungOnlineUrl);
                continue;
            }

            string targetExe = Path.Combine(KundenToolsTargetDir, tool.FileName);
            // No link is created for an executable that is not in KundenToolsTargetDir, so no link
            // points at a missing file.
            if (!File.Exists(targetExe))
            {
                LogUi("Link nicht erstellt, Datei fehlt: " + targetExe);
                continue;
            }

            // ",0" selects the first icon resource embedded in the executable.
            string iconLocation = targetExe + ",0";

            CreateWindowsShortcut(
                lnkPath: desktopLink,
                targetPath: targetExe,
                workingDir: KundenToolsTargetDir,
                description: GetShortcutDescriptionForCustomerTool(tool.FileName),
                iconLocation: iconLocation,
                arguments: "");
            LogUi("Desktop-Ordner-Link erstellt/aktualisiert: " + desktopLink);

            CreateWindowsShortcut(
                lnkPath: kiToolsLink,
                targetPath: targetExe,
                workingDir: KundenToolsTargetDir,
                description: GetShortcutDescriptionForCustomerTool(tool.FileName),
                iconLocation: iconLocation,
                arguments: "");
            LogUi("KI-Tools-Link erstellt/aktualisiert: " + kiToolsLink);
        }

        CopySpeicherAnalyseExeToKundenToolsDesktopDir();

        CreateFernwartungDesktopRootLink();

        // Writes the same KI-Tools web link as the HTML branch above, so the link exists even when
        // the download list has no HTML entry.
        CreateInfoSammlungKiToolsLink();
        CreateBenutzerpflichtenStartfensterShortcuts();
        CreateUpdateAssistentStartfensterShortcuts();
        EnsureKundenToolsFolderIcon();
    }
    catch (Exception ex)
    {
        LogUi("Links konnten nicht erstellt werden: " + ex.Message);
    }
}

private void CreateBenutzerpflichtenStartfensterShortcuts()
{
    try
    {
        Directory.CreateDirectory(KundenToolsTargetDir);
        Directory.CreateDirectory(KundenToolsDesktopDir);
        Directory.CreateDirectory(KundenToolsLogsDir);

        string exePath = Path.Combine(KundenToolsTargetDir, BenutzerpflichtenExeName);
        if (!File.Exists(exePath))
        {
            LogUi("Benutzerpflichten-Startfenster-Link nicht erstellt, EXE fehlt: " + exePath);
            return;
        }

        string iconLocation = exePath + ",0";
        string description = "PC-Zenvaro Benutzerpflichten-Startfenster öffnen: Syncovery starten, Benutzerpflichten öffnen oder Einstellungen ändern.";

        const string shortcutName = "ALVENEX Benutzerpflichten Startfenster.lnk";
        string kiToolsLink = Path.Combine(KundenToolsTargetDir, shortcutName);
        // The working directory is the logs folder, so relative files the tool writes land there.
        // "/startfenster" selects the start window mode.
        CreateWindowsShortcut(
            kiToolsLink,
            exePath,
            KundenToolsLogsDir,
            description,
            iconLocation,
            "/startfenster");
        LogUi("Benutzerpflichten-Startfenster-Link in KI-Tools erstellt/aktualisiert: " + kiToolsLink);

        string desktopLink = Path.Combine(KundenToolsDesktopDir, shortcutName);
        CreateWindowsShortcut(
            desktopLink,
            exePath,
            KundenToolsLogsDir,
            description,
            iconLocation,
            "/startfenster");
        LogUi("Benutzerpflichten-Startfenster-Link in ALVENEX Kunden - Tools erstellt/aktualisiert: " + desktopLink);
    }
    catch (Exception ex)
    {
        LogUi("Benutzerpflichten-Startfenster-Links konnten nicht erstellt werden: " + ex.Message);
    }
}


private void CreateUpdateAssistentStartfensterShortcuts()
{
    try
    {
        Directory.CreateDirectory(KundenToolsTargetDir);
        Directory.CreateDirectory(KundenToolsDesktopDir);
        Directory.CreateDirectory(KundenToolsLogsDir);

        // Each executable is checked on its own, so a missing one only skips its own two links.
        Action<string, string, string> createOne = (exeName, linkName, description) =>
        {
            string exePath = Path.Combine(KundenToolsTargetDir, exeName);
            if (!File.Exists(exePath))
            {
                LogUi("Update-Assistent-Startfenster-Link nicht erstellt, EXE fehlt: " + exePath);
                return;
            }

            string iconLocation = exePath + ",0";
            string kiToolsLink = Path.Combine(KundenToolsTargetDir, linkName);
            CreateWindowsShortcut(kiToolsLink, exePath, KundenToolsLogsDir, description, iconLocation, "/startfenster");
            LogUi("Update-Assistent-Startfenster-Link in KI-Tools erstellt/aktualisiert: " + kiToolsLink);

            string desktopLink = Path.Combine(KundenToolsDesktopDir, linkName);
            CreateWindowsShortcut(desktopLink, exePath, KundenToolsLogsDir, description, iconLocation, "/startfenster");
            LogUi("Update-Assistent-Startfenster-Link in ALVENEX Kunden - Tools erstellt/aktualisiert: " + desktopLink);
        };

        createOne("PC-Zenvaro Update Assistent.exe", "PC-Zenvaro Update Assistent Startfenster.lnk", "PC-Zenvaro Update-Assistent: Wartungs-Erinnerungsfenster anzeigen und danach den normalen Ablauf starten.");
        createOne("PC-Zenvaro Update Assistent-KD.exe", "PC-Zenvaro Update Assistent KD Startfenster.lnk", "PC-Zenvaro Update-Assistent KD: Wartungs-Erinnerungsfenster anzeigen und danach den normalen Ablauf starten.");
    }
    catch (Exception ex)
    {
        LogUi("Update-Assistent-Startfenster-Links konnten nicht erstellt werden: " + ex.Message);
    }
}

// Info-Sammlung-Web-Link direkt im KI-Tools-Ordner verankern.
private void CreateInfoSammlungKiToolsLink()
{
    try
    {
        string infoIconPath = Path.Combine(KundenToolsTargetDir, "ALVENEX Info Sammlung fuer Kunden.ico");
        // The same icon fallback as in CreateCustomerToolDesktopShortcuts, so both writers of this
        // link produce the same result.
        string webIconLocation = File.Exists(infoIconPath)
            ? infoIconPath
            : @"%SystemRoot%\System32\SHELL32.dll,23";

        string kiToolsLink = Path.Combine(KundenToolsTargetDir, "ALVENEX Info Sammlung für Kunden.lnk");
        CreateWindowsShortcut(
            lnkPath: kiToolsLink,
            targetPath: InfoSammlungOnlineUrl,
            workingDir: KundenToolsTargetDir,
            description: "PC-Zenvaro Info-Sammlung im Web öffnen. Immer aktuelle Kundeninformationen direkt von HiDrive laden.",
            iconLocation: webIconLocation,
            arguments: "");

        LogUi("Info-Sammlung-Weblink direkt im KI-Tools-Ordner erstellt/aktualisiert: " + kiToolsLink + " -> " + InfoSammlungOnlineUrl);
    }
    catch (Exception ex)
    {
        LogUi("Info-Sammlung-Weblink direkt im KI-Tools-Ordner konnte nicht erstellt werden: " + ex.Message);
    }
}
    }
}
