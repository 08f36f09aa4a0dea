using System;
using System.Windows.Forms;

namespace BelvoTra
{
    public sealed partial class AlvenexApp
    {

private readonly Form mainForm;
private readonly TextBox logBox;

public AlvenexApp()
{
    mainForm = new Form
    {
        Text = "ALVENEX Kunden - Tools",
        Width = 900,
        Height = 600,
        StartPosition = FormStartPosition.CenterScreen
    };

    logBox = new TextBox
    {
        Multiline = true,
        ReadOnly = true,
        ScrollBars = ScrollBars.Vertical,
        Dock = DockStyle.Fill
    };

    mainForm.Controls.Add(logBox);
    mainForm.Shown += (sender, e) => RunKundenToolsSetup();
}

public void Run()
{
    Application.Run(mainForm);
}

// Ablauf beim Start: Reste aufräumen, dann Ordner, Links und Ordnersymbol anlegen.
internal void RunKundenToolsSetup()
{
    CleanupKdUpdateAssistentReste();
    CreateCustomerToolDesktopShortcuts();
}

private void LogUi(string message)
{
    logBox.AppendText(message + Environment.NewLine);
}

public void Dispose()
{
    mainForm.Dispose();
}
    }
}
