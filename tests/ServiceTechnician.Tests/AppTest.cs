/*
 * Base class for the UI tests: each instance gets a new temp data folder and starts the stub host
 * as a separate mono process on a free port. It then clears the app's own files so the app starts
 * as on a new phone. Helpers sign in, open calls and read screens through Device. They also read
 * rows straight from the phone's SQLite file and from the stub's database. Dispose stops the
 * server and deletes the folder, so nothing carries over to the next test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android;
using Android.Widget;
using SQLite;

namespace ServiceTechnician.Tests
{
    // Each test: a fresh app folder and a fresh server stand-in; the app is driven on the device as a user would.
    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// Shared by every test, unlike Data. The constructor therefore deletes the app's identity
        /// file and local database here before each test.
        /// </summary>
        protected static readonly string Home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// A new folder per instance. It is handed to the stub as STUB_DATA, so PELROTRA.db is
        /// created and seeded again from seed.sql for each test. Server() reads from it and Dispose
        /// deletes it.
        /// </summary>
        protected readonly string Data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        readonly Process server;

        protected AppTest()
        {
            Directory.CreateDirectory(Home);
            File.Delete(Path.Combine(Home, "Identity.txt"));
            File.Delete(Path.Combine(Home, "db_adonet.db"));
            Device.Online = true;
            // Binding to port 0 lets the OS choose a free port, which is read and released before
            // the stub process claims it. The stub also takes port+1 for the SMS service.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // These match Host.Main, which serves PELROTRAService on the given port and
            // Sms_services on the next one.
            Environment.SetEnvironmentVariable("PELROTRA_URL", $"http://localhost:{port}/PELROTRAService.asmx");
            Environment.SetEnvironmentVariable("SMS_URL", $"http://localhost:{port + 1}/Sms_services.asmx");
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "ServiceTechnician.sln"))) root = Path.GetDirectoryName(root);
            var start = new ProcessStartInfo("mono", $"\"{root}/stubs/PELROTRAService/bin/PELROTRAService.exe\" {port}") { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["STUB_DATA"] = Data;
            server = Process.Start(start);
            // Host prints one "Serving" line after each listener starts. Waiting for both lines
            // means the test cannot send requests before the two services are listening.
            server.StandardOutput.ReadLine();
            server.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // The stub process is stopped before its data folder is deleted.
            StopServer();
            Directory.Delete(Data, true);
        }

        protected void StopServer()
        {
            // Tests call this to simulate a dead server. The HasExited check lets Dispose call it
            // again afterwards without failing.
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
        }

        protected static void Start() => Device.Start(typeof(MainActivity).Assembly);

        protected static void SignIn(string user = "T100", string password = "pass100")
        {
            Start();
            Device.Type("txtUserName", user);
            Device.Type("txtPassword", password);
            Device.Tap("btnLogin");
        }

        /// <summary>
        /// Reads the call code shown in each row of the pending list. OpenCall relies on the order
        /// of these codes matching the row positions.
        /// </summary>
        protected static List<string> Rows() => Device.View<ListView>("listView1").Rows.Select(r => r.FindViewById<TextView>(Device.Id("textComp")).Text).ToList();

        // From the home screen: the pending list, then the call's row.
        protected static void OpenCall(string code)
        {
            Device.Tap("btnPendingCalls");
            // If the code is not listed, IndexOf gives -1 and that index is passed on to
            // Device.Item.
            Device.Item("listView1", Rows().IndexOf(code));
        }

        protected static string Text(string id) => Device.View<TextView>(id).Text;
        protected static bool Shown(string id) => Device.Shown(Device.View<Android.Views.View>(id));
        /// <summary>
        /// The most recent toast, or null when none has been shown.
        /// </summary>
        protected static string Toast => Device.Toasts.LastOrDefault();
        protected static string Selected(string id) => Device.View<Spinner>(id).SelectedText;
        protected static string[] Items(string id)
        {
            var spinner = Device.View<Spinner>(id);
            // Returns every entry, placeholder included, in adapter order. Pick uses the same list
            // to turn a visible text into a position.
            return Enumerable.Range(0, spinner.Adapter.Count).Select(i => spinner.GetItemAtPosition(i).ToString()).ToArray();
        }
        protected static void Pick(string id, string item) => Device.Pick(id, Array.IndexOf(Items(id), item));

        protected static clsOfflineComplaintList Local(string code) => LocalRow<clsOfflineComplaintList>(code);
        protected static clsTechDetails LocalTech(string code) => LocalRow<clsTechDetails>(code);
        static T LocalRow<T>(string code) where T : new()
        {
            // The table is named after the row type, and the call is matched on COMPLAINTCODE.
            // Gives null when the phone holds no such row, for example after a call has been sent
            // to the server.
            using (var db = new SQLiteConnection(Path.Combine(Home, "db_adonet.db")))
                return db.Query<T>($"SELECT * FROM {typeof(T).Name} WHERE COMPLAINTCODE = ?", code).FirstOrDefault();
        }

        protected string Server(string sql, params object[] args)
        {
            // Reads the stub's database directly and returns the first column of the first row as
            // a string. This lets tests check what the server stored without going through the
            // service.
            using (var db = new SQLiteConnection(Path.Combine(Data, "PELROTRA.db")))
                return db.ExecuteScalar<string>(sql, args);
        }

        // A camera photo (JPEG) and product QR codes (PNG), made here.
        protected static string Photo()
        {
            // A 1600x1200 solid-colour image written to a fixed temp path. Tests set Device.Camera
            // to this file.
            var file = Path.Combine(Path.GetTempPath(), "ServiceTechnician.Tests.jpg");
            using (var image = new Bitmap(1600, 1200))
            {
                using (var g = Graphics.FromImage(image)) g.Clear(Color.SteelBlue);
                image.Save(file, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            return file;
        }

        protected static void Scan(string qrText)
        {
            // Each scan overwrites the same PNG file, points the camera at it, and then taps the
            // scan button.
            Device.Camera = Path.Combine(Path.GetTempPath(), "ServiceTechnician.Tests.png");
            var writer = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 300, Height = 300 } };
            using (var image = writer.Write(qrText)) image.Save(Device.Camera, System.Drawing.Imaging.ImageFormat.Png);
            Device.Tap("btnScanQRCode");
        }
    }
}
