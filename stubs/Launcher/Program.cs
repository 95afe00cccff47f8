// The device's part, no more: plays the phone for the app on the Android host stand-in. It
// creates the app's [Application] class, starts the MainLauncher activity (with a deep link if one
// is given, as the OS would deliver it) and prints each screen, dialog and toast as it appears.
// Usage: Employment.Mobile.Launcher [--data DIR] [--manifest FILE] [miveliaLaunchScheme://...]
// (--manifest: the installed build's AndroidManifest.xml, by default the one beside the launcher)
// Then, on standard input, one command a line, each read once the app has settled: "tap TEXT",
// "type TEXT = VALUE", "pick TEXT = VALUE", "show", "back", "menu ID", "dialog N" (press a
// dialog's button 1-3), "camera FILE" (what the camera sees), "file PATH" (the open picker
// returns that file; "file" alone cancels it), "open LINK" (a deep link opened from elsewhere
// while the app runs), "push KEY=VALUE ..." (a push message as Firebase delivers it, with these
// data), "notification N" (tap the N-th notification shown), "quit". A screen is printed once it
// has settled on top.
using System;
using System.IO;
using System.Linq;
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
            AndroidHost.EventRaised += e => Console.WriteLine(e.ToString());
            AndroidHost.Launch(typeof(MIVELIA.AndroidUI.Main).Assembly, deepLink);
            Settle();

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                var rest = line.Trim().Substring(words[0].Length).Trim();
                var (name, value) = rest.Contains('=') ? (rest.Substring(0, rest.IndexOf('=')).Trim(), rest.Substring(rest.IndexOf('=') + 1).Trim()) : (rest, null);
                if (words[0] == "open")
                {
                    // A link opened elsewhere (a browser, a message) reaches the running app as the OS delivers it.
                    AndroidHost.Launch(typeof(MIVELIA.AndroidUI.Main).Assembly, rest);
                    Settle();
                    continue;
                }
                try
                {
                    AndroidHost.Run(() =>
                    {
                        switch (words[0])
                        {
                            case "tap": Console.WriteLine(Finger.Tap(rest)); break;
                            case "type": Console.WriteLine(Finger.Type(name, value ?? "")); break;
                            case "pick": Console.WriteLine(Finger.Pick(name, value ?? "")); break;
                            case "show": Console.WriteLine(AndroidHost.Describe(Finger.TopScreen)); break;
                            case "camera": AndroidHost.CameraImage = rest; Console.WriteLine("the camera sees " + rest); break;
                            case "back": AndroidHost.PressBack(); break;
                            case "menu": AndroidHost.PressMenuItem(int.Parse(words[1])); break;
                            case "dialog": (AndroidHost.TopDialog?.GetButton(-int.Parse(words[1])) ?? throw new InvalidOperationException("no button " + words[1] + " on a dialog here")).PerformClick(); break;
                            case "file": AnswerPicker(rest); break;
                            case "push": AndroidHost.DeliverPush(new Firebase.Messaging.RemoteMessage(PushData(rest))); break;
                            case "notification": AndroidHost.Notifications[int.Parse(words[1]) - 1].Tap(); break;
                            default: Console.WriteLine("? tap TEXT | type TEXT = VALUE | pick TEXT = VALUE | show | back | menu ID | dialog N | camera FILE | file [PATH] | open LINK | push KEY=VALUE ... | notification N | quit"); break;
                        }
                    });
                }
                catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentOutOfRangeException)
                {
                    Console.WriteLine("? " + e.Message);
                }
                Settle(words[0] != "type" && words[0] != "pick" && words[0] != "show");
            }
            AndroidHost.Shutdown();
            return 0;
        }

        /// <summary>
        /// The data of a push message: KEY=VALUE pairs apart by spaces; a value in double quotes
        /// may hold spaces.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, string> PushData(string text)
        {
            var data = new System.Collections.Generic.Dictionary<string, string>();
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(text, @"(\w+)=(?:""([^""]*)""|(\S*))"))
                data[m.Groups[1].Value] = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
            return data;
        }

        /// <summary>The device's open picker (a file or photo chooser) returns the file the user names, or is cancelled when none is named.</summary>
        static void AnswerPicker(string path)
        {
            var picker = AndroidHost.AwaitingExternal.LastOrDefault() ?? throw new InvalidOperationException("no picker is open");
            if (path.Length > 0 && !File.Exists(path)) throw new InvalidOperationException("no file " + path);
            AndroidHost.FinishExternal(picker, path.Length > 0 ? Android.App.Result.Ok : Android.App.Result.Canceled,
                path.Length > 0 ? new Android.Content.Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(path)))) : null);
        }

        static object shown;
        static string shownOutline;

        /// <summary>
        /// Waits until the app has settled, then prints the screen on top if another screen is on
        /// top than the one printed last, or (after a tap or a key) if what it shows has changed.
        /// </summary>
        static void Settle(bool printChanges = true)
        {
            AndroidHost.Settle(TimeSpan.FromSeconds(60));
            AndroidHost.Run(() =>
            {
                var top = Finger.TopScreen;
                var outline = top == null ? null : AndroidHost.Describe(top);
                if (top != null && (top != shown || printChanges && outline != shownOutline))
                    Console.WriteLine(outline);
                shown = top;
                shownOutline = outline;
            });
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
