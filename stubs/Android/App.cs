// Stand-in for Mono.Android's Android.App: activities, dialogs and the attributes the app uses,
// run by the stand-in device (Device.cs).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }
    public enum ProgressDialogStyle { Spinner = 0 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context { }

    public class Activity : Context
    {
        internal View Content;
        internal bool Resumed;

        public Intent Intent { get; internal set; }
        public Application Application => Device.Application;
        public LayoutInflater LayoutInflater => new LayoutInflater();
        public Android.Content.Res.Resources Resources => new Android.Content.Res.Resources();
        public Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager();
        public PackageManager PackageManager => new PackageManager();

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnResume() { Resumed = true; }
        protected internal virtual void OnPause() { Resumed = false; }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual Dialog OnCreateDialog(int id) => null;

        public void SetContentView(int layoutResID) => Content = Device.Inflate(layoutResID);
        public T FindViewById<T>(int id) where T : View => (T)Content.FindViewById(id);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivityForResult(this, intent, requestCode);
        public virtual void Finish() => Device.Finish(this);
        public void RunOnUiThread(Action action) => Device.Post(action);
        /// <summary>
        /// This stub calls OnCreateDialog on every ShowDialog, unlike Android, which creates the
        /// dialog once per id and shows that same dialog again.
        /// </summary>
        public void ShowDialog(int id) => OnCreateDialog(id).Show();
        public void SendBroadcast(Intent intent) => Device.Record(intent);
    }

    public class Dialog : Java.Lang.Object
    {
        public void Show() { lock (Device.Dialogs) Device.Dialogs.Add(this); }
        public void Hide() { lock (Device.Dialogs) Device.Dialogs.Remove(this); }
        public void Dismiss() => Hide();
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) { }
        public bool Indeterminate { get; set; }
        /// <summary>
        /// The style here and the cancelable flag below are ignored in this stub; on Android they
        /// set the spinner's look and whether Back closes the dialog.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public void SetMessage(string message) => Message = message;
        public void SetCancelable(bool cancelable) { }
    }

    public class AlertDialog : Dialog
    {
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public readonly List<(string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(string, EventHandler<DialogClickEventArgs>)>();

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetCancelable(bool cancelable) => this;
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(text, handler);
            Builder Add(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler)); return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public class DatePicker
    {
        public long MaxDate { get; set; } = long.MaxValue;
    }

    public class DatePickerDialog : AlertDialog
    {
        internal readonly EventHandler<DateSetEventArgs> Handler;
        /// <summary>
        /// The year, month and day are ignored, so Date keeps its default until UpdateDate is
        /// called; on Android the picker opens on the given date.
        /// </summary>
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) { Handler = callBack; }
        public DatePicker DatePicker { get; } = new DatePicker();
        public DateTime Date { get; private set; }
        public void UpdateDate(DateTime date) => Date = date;

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
        }
    }
}
