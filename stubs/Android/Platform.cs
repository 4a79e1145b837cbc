// Stand-in for Mono.Android: the Java, OS, content, network, telephony, location and other
// platform types that the app calls, backed by the stand-in device (Device.cs).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        readonly object value;
        public Object() { }
        internal Object(object value) { this.value = value; }
        public static implicit operator Object(int value) => new Object(value);
        public override string ToString() => value?.ToString() ?? base.ToString();
        public void Dispose() { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(File dir, string name) { Path = System.IO.Path.Combine(dir.Path, name); }
        public string Path { get; }
        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);
        public bool Mkdirs() => Directory.CreateDirectory(Path).Exists;
    }
}

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        public long Time { get; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}

namespace Android
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.Runtime
{
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs { }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public static class Process
    {
        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;
        /// <summary>
        /// Ignores pid and ends the app through Device.Kill in this stub; on Android this kills the
        /// process with that id.
        /// </summary>
        public static void KillProcess(int pid) => Android.Device.Kill();
    }

    public static class Environment
    {
        public static readonly string DirectoryPictures = "Pictures";
        // External storage is a folder under the app's home.
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "sdcard", type));
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string text) => new Uri(text);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.Path);
        public string Path => text.StartsWith("file://") ? text.Substring(7) : text;
        public override string ToString() => text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        /// <summary>
        /// Any active network reports connected here; on Android an active network can still be
        /// connecting.
        /// </summary>
        public bool IsConnected => true;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Android.Device.Online ? new NetworkInfo() : null;
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        public string DeviceId => Android.Device.Imei;
        public string Line1Number => Android.Device.LineNumber;
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Locations
{
    public enum Accuracy { Coarse = 2 }
    public enum Power { Medium = 2 }
    public enum Availability { Available = 2 }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    public class Location : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras);
    }

    // Providers "network" and "gps" are both on; a fix given to the device reaches every registered listener.
    public class LocationManager : Java.Lang.Object
    {
        public const string NetworkProvider = "network", GpsProvider = "gps";
        public IList<string> AllProviders => new List<string> { NetworkProvider, GpsProvider };
        public bool IsProviderEnabled(string provider) => AllProviders.Contains(provider);
        /// <summary>
        /// Chooses by accuracy alone and ignores the power requirement and enabledOnly; Android
        /// weighs all the criteria among the providers.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => criteria.Accuracy == Accuracy.Coarse ? NetworkProvider : GpsProvider;
        /// <summary>
        /// provider, minTime and minDistance are ignored in this stub, so no fix is held back by
        /// time or distance.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (Android.Device.Listeners) Android.Device.Listeners.Add(listener);
        }
        public void RemoveUpdates(ILocationListener listener)
        {
            lock (Android.Device.Listeners) Android.Device.Listeners.Remove(listener);
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
    public enum PackageInfoFlags { MatchDefaultOnly = 65536 }
    public class ResolveInfo : Java.Lang.Object { }

    public class PackageManager : Java.Lang.Object
    {
        // The phone's camera app answers image captures.
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            intent.Action == Android.Provider.MediaStore.ActionImageCapture ? new List<ResolveInfo> { new ResolveInfo() } : new List<ResolveInfo>();
    }
}

namespace Android.Content.Res
{
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// The screen size is fixed here; Android reports the device's own size.
        /// </summary>
        public int WidthPixels => 720;
        public int HeightPixels => 1280;
    }

    public class Resources : Java.Lang.Object
    {
        public DisplayMetrics DisplayMetrics => new DisplayMetrics();
    }

    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string name) => File.OpenRead(Path.Combine(Android.Device.AppDir, "Assets", name));
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity", TelephonyService = "phone", LocationService = "location";

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                case LocationService: return new Android.Locations.LocationManager();
                // An unknown service name throws here, where Android returns null.
                default: throw new NotSupportedException("no system service " + name);
            }
        }

        public virtual void StartActivity(Intent intent) => Android.Device.StartActivity(intent);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW", ActionCall = "android.intent.action.CALL",
            ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();
        internal Type Component;

        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context context, Type type) { Component = type; }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
        public Intent PutExtra(string name, object value) { Extras[name] = value; return this; }
        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var value) ? value as string : null;
        public override string ToString() => Action + " " + Data;
    }

    public class DialogClickEventArgs : EventArgs { }
}
