// Stand-in for the Android phone that runs the app: one UI loop, the activity stack, layouts read from
// the app's Resources/layout/*.axml, dialogs, toasts, intents, connectivity, telephony, GPS and camera.
// Tests drive it through this C# API; the launcher (Launcher.cs) drives it from text commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Device
    {
        public static bool Online = true;
        public static string Imei = "356938035643809", LineNumber = "9822012345";
        // The image file loaded into the camera; null: the user cancels the capture.
        public static string Camera;
        public static readonly List<string> Toasts = new List<string>(), Intents = new List<string>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly HashSet<ILocationListener> Listeners = new HashSet<ILocationListener>();
        public static bool Ended { get; private set; }
        public static Exception Crash { get; private set; }
        public static Activity Top => Activities.LastOrDefault();
        public static Dialog Dialog { get { lock (Dialogs) return Dialogs.LastOrDefault(); } }

        internal static Application Application = new Application();
        internal static string AppDir;
        static Type ids, layouts;
        static BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly List<AdapterView> pending = new List<AdapterView>();
        static int operations;
        static readonly UiContext ui = new UiContext();

        // Starts the app's launcher activity on a fresh device.
        public static void Start(Assembly app)
        {
            // The culture is fixed to en-US for every run, unlike a phone, whose culture follows
            // its locale setting.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            AppDir = Path.GetDirectoryName(app.Location);
            var resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            ids = resource.GetNestedType("Id");
            layouts = resource.GetNestedType("Layout");
            queue = new BlockingCollection<Action>();
            operations = 0;
            Ended = false; Crash = null; Camera = null;
            Activities.Clear(); Toasts.Clear(); Intents.Clear(); Dialogs.Clear(); Listeners.Clear(); pending.Clear();
            var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Run(() => StartActivity(new Intent(Application, main)));
        }

        // Posts one input to the UI loop and pumps until the app is idle.
        public static void Run(Action input)
        {
            if (Ended) throw new InvalidOperationException(Crash != null ? "the app crashed" : "the app has ended");
            Post(input);
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ui);
            Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture;
            try
            {
                var until = DateTime.Now.AddSeconds(30);
                while (!Ended)
                {
                    if (!queue.TryTake(out var next))
                    {
                        // Run returns only when the queue is empty and no async void method begun
                        // under UiContext is still running, for example an awaiting OnCreate; it
                        // waits up to 30 seconds. A real device never waits for the app like this.
                        if (Volatile.Read(ref operations) == 0) break;
                        if (DateTime.Now > until) throw new TimeoutException("the app is busy");
                        if (!queue.TryTake(out next, 100)) continue;
                    }
                    try { next(); }
                    catch (Exception e) { Crash = e; Ended = true; Console.WriteLine("The app crashed: " + e); }
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
            if (Crash != null) throw new InvalidOperationException("the app crashed", Crash);
        }

        public static void Post(Action action) => queue.Add(action);

        internal static void RequestLayout(AdapterView view)
        {
            lock (pending)
            {
                if (pending.Contains(view)) return;
                pending.Add(view);
                if (pending.Count == 1) Post(Layout);
            }
        }

        static void Layout()
        {
            AdapterView[] views;
            lock (pending) { views = pending.ToArray(); pending.Clear(); }
            foreach (var view in views) view.Layout();
        }

        internal static void StartActivity(Intent intent)
        {
            if (intent.Component == null) { Record(intent); return; }
            // The activity below gets only OnPause here; on Android a fully covered activity is
            // also stopped.
            Post(() =>
            {
                var top = Top;
                if (top != null && top.Resumed) top.OnPause();
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                Activities.Add(activity);
                activity.OnCreate(null);
                activity.OnStart();
                activity.OnResume();
            });
        }

        // The camera: copies the loaded image to the intent's output file, or cancels without one.
        internal static void StartActivityForResult(Activity activity, Intent intent, int requestCode)
        {
            // Only camera captures are handled; any other intent for a result throws here, where
            // Android would start the matching activity. The caller is paused and resumed, never
            // stopped.
            if (intent.Action != Android.Provider.MediaStore.ActionImageCapture) throw new NotSupportedException(intent.ToString());
            Post(() =>
            {
                activity.OnPause();
                var ok = Camera != null;
                if (ok) File.Copy(Camera, ((Android.Net.Uri)intent.Extras[Android.Provider.MediaStore.ExtraOutput]).Path, true);
                activity.OnActivityResult(requestCode, ok ? Result.Ok : Result.Canceled, null);
                activity.OnResume();
            });
        }

        /// <summary>
        /// The activity that becomes the top again gets only OnResume here, whereas Android
        /// restarts and starts a stopped activity before it resumes it.
        /// </summary>
        internal static void Finish(Activity activity) => Post(() =>
        {
            bool top = activity == Top;
            if (!Activities.Remove(activity)) return;
            if (activity.Resumed) activity.OnPause();
            activity.OnStop();
            if (Activities.Count == 0) Ended = true;
            else if (top && !Top.Resumed) Top.OnResume();
        });

        // What another app (browser, dialer, media scanner) receives.
        internal static void Record(Intent intent)
        {
            lock (Intents) Intents.Add(intent.ToString());
        }

        internal static void Kill() { Ended = true; Activities.Clear(); }

        internal static View Inflate(int layout)
        {
            var name = layouts.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == layout)?.Name ?? throw new InvalidOperationException("no layout " + layout);
            return Build(XDocument.Load(Path.Combine(AppDir, "Resources", "layout", name + ".axml")).Root);
        }

        static View Build(XElement element)
        {
            // Inflation reads only the nesting and the id, text, hint and visibility attributes;
            // enabled state, sizes and all other layout attributes are ignored, unlike Android.
            var type = typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName) ?? typeof(View).Assembly.GetType("Android.Views." + element.Name.LocalName)
                ?? throw new InvalidOperationException("no view " + element.Name.LocalName);
            var view = (View)Activator.CreateInstance(type);
            string Attribute(string name) => (string)element.Attribute(XName.Get(name, "http://schemas.android.com/apk/res/android"));
            var id = Attribute("id");
            if (id != null) view.Id = Id(id.Substring(id.IndexOf('/') + 1));
            if (view is TextView text) { text.Text = Attribute("text"); text.Hint = Attribute("hint"); }
            if (Attribute("visibility") != null) view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), Attribute("visibility"), true);
            if (view is ViewGroup group) foreach (var child in element.Elements()) group.Add(Build(child));
            return view;
        }

        public static int Id(string name) => (int)(ids.GetField(name) ?? throw new InvalidOperationException("no id " + name)).GetValue(null);

        // A view of the top activity by id, or of row N of a list when given as "id@list:N".
        public static T View<T>(string name) where T : View
        {
            var at = name.Split('@');
            if (at.Length == 1) return (T)(Top.Content.FindViewById(Id(name)) ?? throw new InvalidOperationException("no view " + name + " on this screen"));
            var list = at[1].Split(':');
            return (T)View<ListView>(list[0]).Rows[int.Parse(list[1])].FindViewById(Id(at[0]));
        }

        public static bool Shown(View view)
        {
            for (; view != null; view = view.Parent) if (view.Visibility != ViewStates.Visible) return false;
            return true;
        }

        static T Input<T>(string name) where T : View
        {
            var view = View<T>(name);
            if (!Shown(view) || !view.Enabled) throw new InvalidOperationException(name + " is not there to use");
            return view;
        }

        public static void Tap(string id) { var view = Input<View>(id); Run(view.PerformClick); }
        public static void Type(string id, string text) { var view = Input<TextView>(id); Run(() => view.Text = text); }
        public static void Pick(string id, int position) { var view = Input<Spinner>(id); Run(() => view.SetSelection(position)); }
        public static void Item(string id, int position) { var view = Input<ListView>(id); Run(() => view.PerformItemClick(position)); }
        public static void Back() { var top = Top; Run(() => top.Finish()); }
        public static void Gps(double latitude, double longitude) =>
            Run(() => { lock (Listeners) foreach (var l in Listeners.ToList()) l.OnLocationChanged(new Location { Latitude = latitude, Longitude = longitude }); });

        // Presses a button of the open dialog by its text.
        public static void Press(string text)
        {
            var dialog = Dialog as AlertDialog ?? throw new InvalidOperationException("no dialog");
            var button = dialog.Buttons.FirstOrDefault(b => b.Text == text);
            if (button.Text == null) throw new InvalidOperationException("no button " + text);
            Run(() => { dialog.Hide(); button.Handler?.Invoke(dialog, new DialogClickEventArgs()); });
        }

        // Picks a date in the open date picker (not after its MaxDate).
        public static void PickDate(DateTime date)
        {
            var dialog = Dialog as DatePickerDialog ?? throw new InvalidOperationException("no date picker");
            if (new DateTimeOffset(date).ToUnixTimeMilliseconds() > dialog.DatePicker.MaxDate) throw new InvalidOperationException("the picker allows no date after " + DateTimeOffset.FromUnixTimeMilliseconds(dialog.DatePicker.MaxDate).LocalDateTime.ToString("yyyy-MM-dd"));
            Run(() => { dialog.Hide(); dialog.Handler(dialog, new DatePickerDialog.DateSetEventArgs(date)); });
        }

        // The top activity, its visible views with their state, the open dialog.
        public static string Screen()
        {
            var text = new StringBuilder();
            if (Top == null) return Ended ? "(the app has ended)\n" : "(no activity)\n";
            text.AppendLine("== " + Top.GetType().Name);
            Write(text, Top.Content, "  ");
            switch (Dialog)
            {
                case DatePickerDialog picker: text.AppendLine("date picker: " + picker.Date.ToString("yyyy-MM-dd")); break;
                case ProgressDialog progress: text.AppendLine("progress: " + progress.Message); break;
                case AlertDialog alert: text.AppendLine("dialog: " + alert.Title + " \"" + alert.Message + "\" " + string.Join(" ", alert.Buttons.Select(b => "[" + b.Text + "]"))); break;
            }
            return text.ToString();
        }

        static void Write(StringBuilder text, View view, string indent)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return;
            var name = ids.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == view.Id)?.Name;
            if (name != null || view.State != "\"\"" && view.State != "")
                text.AppendLine(indent + (name ?? "-") + ": " + view.GetType().Name + " " + view.State + (view.Enabled ? "" : " (disabled)"));
            if (view is ListView list)
                for (int i = 0; i < list.Rows.Count; i++) { text.AppendLine(indent + "  row " + i + ":"); Write(text, list.Rows[i], indent + "    "); }
            else if (view is ViewGroup group)
                foreach (var child in group.Children) Write(text, child, name == null ? indent : indent + "  ");
        }

        class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref operations);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
