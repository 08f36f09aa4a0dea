using System;
using System.IO;
using System.Text;

namespace BelvoTra
{
    public sealed partial class AlvenexApp
    {

// Schreibt eine Windows-Verknüpfung (.lnk) nach [MS-SHLLINK] ohne COM, damit unter Windows und Mono dieselbe Datei entsteht.
// Das Ziel steht im EnvironmentVariableDataBlock (PreferEnvironmentPath); so kann es auch eine Web-Adresse sein.
private static void CreateWindowsShortcut(string lnkPath, string targetPath, string workingDir, string description, string iconLocation, string arguments)
{
    string iconFile = iconLocation;
    int iconIndex = 0;
    int comma = iconFile.LastIndexOf(',');
    if (comma >= 0)
    {
        int.TryParse(iconFile.Substring(comma + 1), out iconIndex);
        iconFile = iconFile.Substring(0, comma);
    }

    // HasName | HasWorkingDir | HasArguments | HasIconLocation | IsUnicode | HasExpString | PreferEnvironmentPath
    const uint linkFlags = 0x00000004 | 0x00000010 | 0x00000020 | 0x00000040 | 0x00000080 | 0x00000200 | 0x02000000;

    using (BinaryWriter w = new BinaryWriter(File.Create(lnkPath)))
    {
        w.Write(0x4C);
        w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
        w.Write(linkFlags);
        w.Write(new byte[4 + 8 + 8 + 8 + 4]); // FileAttributes, CreationTime, AccessTime, WriteTime, FileSize
        w.Write(iconIndex);
        w.Write(1); // SW_SHOWNORMAL
        w.Write(new byte[2 + 2 + 4 + 4]); // HotKey, Reserved1-3

        foreach (string text in new[] { description, workingDir, arguments, iconFile })
        {
            w.Write((ushort)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        byte[] targetAnsi = new byte[260];
        byte[] ansi = Encoding.Default.GetBytes(targetPath);
        Array.Copy(ansi, targetAnsi, Math.Min(ansi.Length, targetAnsi.Length - 1));
        byte[] targetUnicode = new byte[520];
        byte[] unicode = Encoding.Unicode.GetBytes(targetPath);
        Array.Copy(unicode, targetUnicode, Math.Min(unicode.Length, targetUnicode.Length - 2));

        w.Write(0x314);
        w.Write(0xA0000001);
        w.Write(targetAnsi);
        w.Write(targetUnicode);
        w.Write(0); // TerminalBlock
    }
}
    }
}
