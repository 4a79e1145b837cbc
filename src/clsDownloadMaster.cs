using System;
using Android.App;
using Android.OS;
using Android.Widget;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ServiceTechnician
{
    [Activity(Label = "clsDownloadMaster")]
    public class clsDownloadMaster : Activity
    {
        WebClient webClient;
        CancellationTokenSource cancelSource;
        Button btnDownload;
        TextView lblInfo;
        ProgressBar progressBar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ChangePassword);

            btnDownload = FindViewById<Button>(Resource.Id.btnDownload);
            // The button starts in the start state and later swaps between this handler and
            // cancelDownload, so exactly one of them is attached at any time.
            btnDownload.Click += downloadAsync;
        }
        async void downloadAsync(object sender, EventArgs ea)
        {

            // Get references to our views
            lblInfo = FindViewById<TextView>(Resource.Id.lblInfo);
            progressBar = FindViewById<ProgressBar>(Resource.Id.prgbrDownload);
            btnDownload = FindViewById<Button>(Resource.Id.btnDownload);

            int count = 0;
            // Intialize our WebClient
            webClient = new WebClient();
            cancelSource = new CancellationTokenSource();
            // If the download progress changes, it records the new progress amount.
            webClient.DownloadProgressChanged += HandleDownloadProgressChanged;

            // Update our UI to be in a "Cancel" state
            btnDownload.Text = "Cancel";
            // Detach before attaching so one tap never runs both the start and the cancel handler.
            btnDownload.Click -= downloadAsync;
            btnDownload.Click += cancelDownload;

            lblInfo.Text = "Downloading...";

            try
            {
                // LoadCount catches its own query errors and returns 0, so a failed query shows
                // here as a count of zero, not as an exception. A cancel ends it as cancelled.
                count = await LoadCount(clsCommon.dbpath, cancelSource.Token);
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                System.Console.WriteLine("Task Canceled!");
                // The cancel handler has already put the button, label and bar back in their start
                // state, so this path leaves the UI untouched.
                return;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                // Download failure. Make sure our UI is back in it's original state.
                lblInfo.Text = "Click Dowload button to download the image";
                btnDownload.Click -= cancelDownload;
                btnDownload.Click += downloadAsync;
                btnDownload.Text = "Download";
                progressBar.Progress = 0;
                return;
            }
            // Code after the await resumes on the UI thread, so the views can be updated directly.
            lblInfo.Text = "Download Complete, Records found : " + count;
            System.Console.WriteLine("Loaded!");
            btnDownload.Click -= cancelDownload;
            btnDownload.Click += downloadAsync;
            btnDownload.Text = "Download";
            progressBar.Progress = 0;
        }
        void HandleDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100, which matches the default maximum of the bar.
            progressBar.Progress = e.ProgressPercentage;
        }

        // Fires when the users clicks the cancel button.
        // Will cancel the download.
        void cancelDownload(object sender, EventArgs ea)
        {
            Console.WriteLine("Cancel clicked!");
            if (webClient != null)
                webClient.CancelAsync();
            cancelSource.Cancel();
            webClient.DownloadProgressChanged -= HandleDownloadProgressChanged;
            btnDownload.Click -= cancelDownload;
            btnDownload.Click += downloadAsync;

            btnDownload.Text = "Download";
            progressBar.Progress = 0;
            lblInfo.Text = "Click Dowload button to download the image";
        }
        private async Task<int> LoadCount(string path, CancellationToken token)
        {
            int val = 0;

            // The query runs on a pool thread so the UI thread stays responsive while it runs.
            await Task.Run(() =>
            {
                try
                {
                    using var cn = new SQLite.SQLiteConnection(path);
                    // Only rows whose Flag is '0' are counted.
                    val = cn.ExecuteScalar<int>("SELECT Count(*) FROM clsOfflineComplaintList where Flag = '0'");
                }
                catch (Exception ex)
                {
                    // Any connection or query failure gives a result of 0.
                    val = 0;
                }
            });

            // The query itself cannot be stopped, so a cancel tapped while it ran drops its count.
            if (token.IsCancellationRequested)
                throw new TaskCanceledException();
            return val;
        }

    }

}
