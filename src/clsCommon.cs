/*
 * Holds app-wide values in public static fields that any code can read or overwrite; nothing here
 * sets them, so each is null until assigned.
 */
using System;
namespace ServiceTechnician
{
	public static class clsCommon
	{
		public static string TechID;
		public static string TechName;
		public static string PELROTRAName;
		public static string Version;
		public static string Lat;
		public static string Long;
		public static string dbFolder;
		public static string dbpath;
		public static string txtpath;
		public static string txtfilename;
		public static string currDate;
		public static string CallPhoneNo;

		/// <summary>
		/// Android file objects kept in static fields stay reachable until overwritten.
		/// </summary>
		public static Java.IO.File _file;
		public static Java.IO.File _dir;
		public static Android.Graphics.Bitmap bitmap;

		public static string strimgSrNoFlag;
		public static string strimgWarrantyCardFlag;

	}
}
