// Stand-in for the phone's launcher (the host's part): loads the app assembly, starts its launcher
// activity on the stand-in device and runs the shell, one command a line from standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Widget;

namespace Android
{
    static class Launcher
    {
        static int toasts, intents;

        static void Main(string[] args)
        {
            // mono Mono.Android.exe [APP.dll] [--offline]: the phone starts with its data connection off.
            Device.Online = !args.Contains("--offline");
            var app = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceTechnician.dll");
            if (!Do(() => Device.Start(Assembly.LoadFrom(app)))) return;
            for (string line; (line = Console.ReadLine()) != null;)
            {
                var words = line.Trim().Split(new[] { ' ' }, 3);
                if (words[0] == "quit") return;
                if (words[0] == "" || words[0].StartsWith("#")) continue;
                if (!Do(() => Command(words))) return;
            }
        }

        static void Command(string[] w)
        {
            switch (w[0])
            {
                case "tap": Device.Tap(w[1]); break;
                case "type": Device.Type(w[1], w.Length > 2 ? w[2] : ""); break;
                case "pick": Device.Pick(w[1], int.Parse(w[2])); break;
                case "item": Device.Item(w[1], int.Parse(w[2])); break;
                case "dialog": Device.Press(string.Join(" ", w.Skip(1))); break;
                case "date": Device.PickDate(DateTime.Parse(w[1])); break;
                case "back": Device.Back(); break;
                case "camera": Device.Camera = w.Length > 1 ? Path.GetFullPath(w[1]) : null; break;
                case "gps": Device.Gps(double.Parse(w[1]), double.Parse(w[2])); break;
                case "net": Device.Online = w[1] == "on"; break;
                case "screen": break;
                default: throw new InvalidOperationException("commands: tap ID | tap ID@LIST:N | type ID TEXT | pick ID N | item ID N | dialog TEXT | date YYYY-MM-DD | back | camera [FILE] | gps LAT LON | net on|off | screen | quit");
            }
        }

        // Runs one command and prints the screen; false once the app has ended.
        static bool Do(Action command)
        {
            try { command(); }
            catch (Exception e) when (!Device.Ended) { Console.WriteLine("! " + e.Message); }
            catch (Exception) { }
            Console.Write(Device.Screen());
            foreach (var toast in Device.Toasts.Skip(toasts)) Console.WriteLine("toast: " + toast);
            foreach (var intent in Device.Intents.Skip(intents)) Console.WriteLine("intent: " + intent);
            toasts = Device.Toasts.Count;
            intents = Device.Intents.Count;
            return !Device.Ended;
        }
    }
}
