// Stand-in for Mono.Android's views, widgets and graphics: the members the app calls, with the state
// the stand-in device shows on its screen (Device.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View : Java.Lang.Object
    {
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public Drawable Background { get; set; }
        public event EventHandler Click;

        public virtual void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        internal virtual string State => "";
    }

    public class ViewGroup : View
    {
        public readonly List<View> Children = new List<View>();
        internal void Add(View child) { child.Parent = this; Children.Add(child); }
        public override View FindViewById(int id) => base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater
    {
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Device.Inflate(resource);
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() { lock (Device.Toasts) Device.Toasts.Add(text); }
    }

    public class LinearLayout : ViewGroup { }

    public class TextView : View
    {
        string text;
        public enum BufferType { Normal }
        public string Text { get => text ?? ""; set { text = value; TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs()); } }
        public string Hint { get; set; }
        public Color? TextColor { get; private set; }
        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
        public void SetText(string text, BufferType type) => Text = text;
        public void SetTextColor(Color color) => TextColor = color;
        internal override string State => "\"" + Text + "\"" + (Text == "" && Hint != null ? " hint \"" + Hint + "\"" : "") + (TextColor != null ? " " + TextColor : "");
    }

    public class EditText : TextView { }

    public class Button : TextView { }

    public class Switch : Button
    {
        public bool Checked { get; set; }
        public override void PerformClick() { Checked = !Checked; base.PerformClick(); }
        internal override string State => (Checked ? "on " : "off ") + base.State;
    }

    public class ImageView : View
    {
        public Bitmap Bitmap { get; private set; }
        public void SetImageBitmap(Bitmap bitmap) => Bitmap = bitmap;
        internal override string State => Bitmap == null ? "no image" : "image " + Bitmap.Width + "x" + Bitmap.Height;
    }

    public class ImageButton : ImageView { }

    public class ProgressBar : View
    {
        public int Progress { get; set; }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    // Shows each item's ToString().
    public class ArrayAdapter : BaseAdapter
    {
        readonly IList items;
        public ArrayAdapter(Context context, int textViewResourceId, IList objects) { items = objects; }
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => new Java.Lang.Object(items[position]);
        public override long GetItemId(int position) => position;
        /// <summary>
        /// Creates a new TextView on every call and ignores convertView and the resource given to
        /// the constructor; Android's ArrayAdapter inflates that resource and reuses convertView.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => new TextView { Text = items[position]?.ToString() };
        /// <summary>
        /// Ignored in this stub; Android uses this layout for the drop-down rows.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects) { }
    }

    // Like Android, selection and rows are reported at the next layout pass, after the current UI message.
    public abstract class AdapterView : ViewGroup
    {
        BaseAdapter adapter;
        internal int Selected = -1, Reported = -1;
        internal bool Fresh;

        public BaseAdapter Adapter
        {
            get => adapter;
            // A null adapter throws here through value.Count, while Android accepts null to clear
            // the view.
            set { adapter = value; Selected = value.Count > 0 ? 0 : -1; Fresh = true; Device.RequestLayout(this); }
        }
        public Java.Lang.Object GetItemAtPosition(int position) => adapter.GetItem(position);
        internal abstract void Layout();

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public class Spinner : AdapterView
    {
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public void SetSelection(int position)
        {
            if (position == Selected) return;
            Selected = position;
            Device.RequestLayout(this);
        }
        internal override void Layout()
        {
            bool fire = Selected >= 0 && (Fresh || Selected != Reported);
            Fresh = false;
            Reported = Selected;
            if (fire) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(Selected));
        }
        public string SelectedText => Selected >= 0 ? GetItemAtPosition(Selected).ToString() : null;
        internal override string State => "[" + Selected + "] " + SelectedText + "  of: " +
            string.Join(" | ", Enumerable.Range(0, Adapter?.Count ?? 0).Select(i => GetItemAtPosition(i).ToString()));
    }

    public class ListView : AdapterView
    {
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public List<View> Rows { get; private set; } = new List<View>();
        /// <summary>
        /// Every item gets a row view here, not only the rows on screen as in Android.
        /// </summary>
        internal override void Layout() => Rows = Enumerable.Range(0, Adapter.Count).Select(i => Adapter.GetView(i, null, this)).ToList();
        internal void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        Color(int argb) { this.argb = argb; }
        public static Color Rgb(int r, int g, int b) => new Color(unchecked((int)0xFF000000) | r << 16 | g << 8 | b);
        public static Color Black => Rgb(0, 0, 0);
        public static Color White => Rgb(255, 255, 255);
        public static Color Red => Rgb(255, 0, 0);
        public static Color ForestGreen => Rgb(34, 139, 34);
        public static Color IndianRed => Rgb(205, 92, 92);
        public override string ToString()
        {
            var known = new Dictionary<int, string> { { Black.argb, "black" }, { White.argb, "white" }, { Red.argb, "red" }, { ForestGreen.argb, "green" }, { IndianRed.argb, "indian red" } };
            return known.TryGetValue(argb, out var name) ? name : "#" + (argb & 0xFFFFFF).ToString("X6");
        }
    }

    // Real decoding, scaling and JPEG encoding with System.Drawing.
    public class Bitmap : Java.Lang.Object
    {
        internal readonly System.Drawing.Bitmap Image;
        internal Bitmap(System.Drawing.Bitmap image) { Image = image; }
        public int Width => Image.Width;
        public int Height => Image.Height;

        public enum CompressFormat { Jpeg }

        /// <summary>
        /// filter is ignored; System.Drawing chooses the resampling.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(new System.Drawing.Bitmap(src.Image, dstWidth, dstHeight));

        /// <summary>
        /// format is ignored and JPEG is always written; a failed save throws here instead of
        /// returning false as it does on Android.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            var parameters = new EncoderParameters(1) { Param = { [0] = new EncoderParameter(Encoder.Quality, (long)quality) } };
            Image.Save(stream, codec, parameters);
            return true;
        }
    }

    public static class BitmapFactory
    {
        public class Options
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            using (var file = File.OpenRead(pathName))
            using (var image = System.Drawing.Image.FromStream(file, false, !opts.InJustDecodeBounds))
            {
                opts.OutWidth = image.Width;
                opts.OutHeight = image.Height;
                if (opts.InJustDecodeBounds) return null;
                // The sample size divides exactly here, so 3 turns 3000x2000 into 1000x666;
                // Android rounds the size down to a power of two and gives 1500x1000. Null opts
                // throws here, while Android accepts null.
                int sample = Math.Max(1, opts.InSampleSize);
                return new Bitmap(new System.Drawing.Bitmap(image, Math.Max(1, image.Width / sample), Math.Max(1, image.Height / sample)));
            }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class ColorDrawable : Drawable
    {
        /// <summary>
        /// The color is dropped in this stub, whereas Android draws it.
        /// </summary>
        public ColorDrawable(Color color) { }
    }
}
