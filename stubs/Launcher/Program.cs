// The device's part, no more: plays the phone for the app on the Android host stand-in. It
// creates the app's [Application] class, starts the MainLauncher activity (with a deep link if one
// is given, as the OS would deliver it) and prints each screen, dialog and toast as it appears.
// Usage: Employment.Mobile.Launcher [--data DIR] [--manifest FILE] [miveliaLaunchScheme://...]
// (--manifest: the installed build's AndroidManifest.xml, by default the one beside the launcher)
// Then, on standard input: "back", "menu ID", "dialog N" (press a dialog's button 1-3), "quit".
using System;
using System.IO;
using Android.Host;

namespace Employment.Mobile.Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string deepLink = null, manifest = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    AndroidHost.DataDir = args[++i];
                else if (args[i] == "--manifest" && i + 1 < args.Length)
                    manifest = args[++i];
                else
                    deepLink = args[i];
            }

            Device.Prepare(manifest);
            AndroidHost.EventRaised += e =>
            {
                Console.WriteLine(e.ToString());
                // A screen is printed once it has appeared, after its own start-up work.
                if (e.Kind == "activity-resumed")
                    AndroidHost.Post(() => Console.WriteLine(AndroidHost.Describe(e.Subject)));
            };
            AndroidHost.Launch(typeof(MIVELIA.AndroidUI.Main).Assembly, deepLink);
            Settle();

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                AndroidHost.Run(() =>
                {
                    switch (words[0])
                    {
                        case "back": AndroidHost.PressBack(); break;
                        case "menu": AndroidHost.PressMenuItem(int.Parse(words[1])); break;
                        case "dialog": AndroidHost.TopDialog?.GetButton(-int.Parse(words[1])).PerformClick(); break;
                        default: Console.WriteLine("? back | menu ID | dialog N | quit"); break;
                    }
                });
                Settle();
            }
            AndroidHost.Shutdown();
            return 0;
        }

        static void Settle()
        {
            AndroidHost.WaitForIdle(TimeSpan.FromSeconds(60));
        }
    }

    /// <summary>
    /// What the device knows of the installed app: its manifest and its resources.
    /// </summary>
    public static class Device
    {
        public static void Prepare(string manifest = null)
        {
            var folder = AppContext.BaseDirectory;
            AndroidHost.ManifestPath = manifest ?? Path.Combine(folder, "AndroidManifest.xml");
            AndroidHost.RegisterResources(typeof(Base.AndroidUI.Resource), Path.Combine(folder, "Resources", "Base"));
            AndroidHost.RegisterResources(typeof(MIVELIA.AndroidUI.Resource), Path.Combine(folder, "Resources", "App"));
        }
    }
}
