/*
 * Home screen activity: it shows the technician's name from clsCommon, opens the pending-call list
 * or the master download on button taps, and on creation stores today's date in
 * clsCommon.currDate. When a network is connected, it downloads the technician's calls on a worker
 * thread behind a spinner that cannot be cancelled. Only calls whose code is not in the local
 * SQLite table yet are added.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Widget;
using ServiceTechnician.PELROTRAServices;

namespace ServiceTechnician
{
    [Activity(Theme = "@android:style/Theme.Holo.Light.NoActionBar.Fullscreen", ScreenOrientation = ScreenOrientation.Portrait)]
    public class clsHomeScreen : Activity
    {
        /// <summary>
        /// A single SOAP client per activity instance; DownloadComplaints uses it on the worker
        /// thread.
        /// </summary>
        PELROTRAService PELROTRA = new PELROTRAService();

        /// <summary>
        /// async void: the await in the connected branch hands control back while the download
        /// runs, then resumes on the UI thread to show the toast and dismiss the spinner.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.HomeScreen);

            // The serial-date and warranty checks parse this month-first.
            clsCommon.currDate = DateTime.Today.ToString("MM-dd-yyyy");

            FindViewById<TextView>(Resource.Id.txtTechName).Text = clsCommon.TechName;
            FindViewById<Button>(Resource.Id.btnPendingCalls).Click += delegate
            {
                StartActivity(typeof(clsPendingComplaintList));
            };
            FindViewById<Button>(Resource.Id.btnDownloadMaster).Click += delegate
            {
                StartActivity(typeof(clsDownloadMaster));
            };

            ConnectivityManager cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            NetworkInfo activeNetwork = cm.ActiveNetworkInfo;

            // Offline, the stored calls stay as they are.
            if (activeNetwork != null && activeNetwork.IsConnected)
            {
                ProgressDialog progress = new ProgressDialog(this);
                progress.Indeterminate = true;
                progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                progress.SetMessage("Downloading Calls.. Please wait!");
                progress.SetCancelable(false);
                progress.Show();
                try
                {
                    // An exception from the web call or from the SQLite writes surfaces at this
                    // await and becomes the toast; rows inserted before the failure stay stored.
                    await Task.Run(() => DownloadComplaints());
                }
                catch (Exception)
                {
                    Toast.MakeText(this, "Error occured while connecting to server, Please try after sometime!", ToastLength.Long).Show();
                }
                // Runs after both outcomes, because the catch swallows the exception.
                progress.Dismiss();
            }
        }

        /// <summary>
        /// Stores each of the technician's calls from the server that is not stored yet, as pending
        /// (Flag '0'); the server's columns map to the properties of the same name.
        /// </summary>
        private void DownloadComplaints()
        {
            DataTable dtComplaints = PELROTRA.GetComplaintList(clsCommon.TechID).Tables[0];
            SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);

            foreach (DataRow row in dtComplaints.Rows)
            {
                // Stored calls are skipped, so their local Flag and edits are kept; if the server
                // lists a code twice, the first insert makes this count 1 and the second copy is
                // skipped.
                if (db.ExecuteScalar<int>("SELECT COUNT(*) FROM clsOfflineComplaintList WHERE COMPLAINTCODE = ?", row["COMPLAINTCODE"].ToString()) > 0)
                {
                    continue;
                }

                clsOfflineComplaintList complaint = new clsOfflineComplaintList { Flag = "0" };
                foreach (DataColumn column in dtComplaints.Columns)
                {
                    // Columns without a string property of that name are dropped; a DBNull cell
                    // becomes an empty string through ToString.
                    var property = typeof(clsOfflineComplaintList).GetProperty(column.ColumnName);
                    if (property != null && property.PropertyType == typeof(string))
                    {
                        property.SetValue(complaint, row[column].ToString());
                    }
                }
                db.Insert(complaint);
            }
        }
    }
}
