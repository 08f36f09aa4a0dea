using System;
using System.IO;

namespace BelvoTra
{
    public sealed partial class AlvenexApp
    {

internal const string AlvenexDesktopRootDir = @"D:\Eigene Dateien\Desktop";
internal static readonly string KundenToolsDesktopDir = Path.Combine(AlvenexDesktopRootDir, "ALVENEX Kunden - Tools");
internal const string KundenToolsTargetDir = @"D:\KI-Tools";
internal static readonly string KundenToolsLogsDir = Path.Combine(KundenToolsTargetDir, "PC-Zenvaro Update Assistent-LOGS");
private const string BenutzerpflichtenExeName = "ALVENEX Syncovery Benutzerpflichten Waechter.exe";
private const string InfoSammlungOnlineUrl = "https://kundeninfo.example/updates/info-sammlung.html";

private sealed class CustomerToolDownload
{
    public string FileName { get; set; }
}

// Kunden-Tools im KI-Tools-Ordner; der KD-Update-Assistent ist ausgemustert.
private static CustomerToolDownload[] GetCustomerToolDownloads()
{
    return new[]
    {
        new CustomerToolDownload { FileName = "PC-Zenvaro Update Assistent.exe" },
        new CustomerToolDownload { FileName = "PC-Blitz Info-Sammlung Kunden-Lokale Datei.html" },
        new CustomerToolDownload { FileName = BenutzerpflichtenExeName },
        new CustomerToolDownload { FileName = "ALVENEX Teamviewer - Fernwartung starten.exe" },
        new CustomerToolDownload { FileName = "ALVENEX-AutoScreenshot-Dokumentation.exe" },
        new CustomerToolDownload { FileName = "PC_Zenvaro_Speicher_Analyse_Scan2Html.exe" }
    };
}

private static string GetShortcutFileNameForCustomerTool(string fileName)
{
    if (fileName.Equals("ALVENEX-AutoScreenshot-Dokumentation.exe", StringComparison.OrdinalIgnoreCase))
        return "ALVENEX AutoScreenshot Dokumentation.lnk";
    return Path.GetFileNameWithoutExtension(fileName) + ".lnk";
}
    }
}
