using Android.Graphics;

namespace ServiceTechnician
{
	public static class BitmapHelpers
	{
		/// <summary>
		/// Reads the photo's size first, then decodes it scaled down by a whole factor that brings it
		/// near width x height, so a large camera image is never decoded at full size.
		/// </summary>
		public static Bitmap LoadAndResizeBitmap (string fileName, int width, int height)
		{
			BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
			BitmapFactory.DecodeFile (fileName, options);

			int inSampleSize = 1;
			if (options.OutHeight > height || options.OutWidth > width) {
				inSampleSize = options.OutWidth > options.OutHeight ? options.OutHeight / height : options.OutWidth / width;
			}

			options.InSampleSize = inSampleSize;
			options.InJustDecodeBounds = false;
			return BitmapFactory.DecodeFile (fileName, options);
		}
	}
}
