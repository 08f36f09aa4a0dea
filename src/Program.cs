using System;

namespace BelvoTra
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            using (AlvenexApp app = new AlvenexApp())
            {
                app.Run();
            }
        }
    }
}
