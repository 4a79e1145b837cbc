/*
 * Runs the launch screen of the app. On start it reads the network state once, sets the paths of
 * the stored identity file and the local database, and then reads the identity on a pool thread.
 * From that result it shows the login form, an offline message or a version prompt, or it loads
 * data and moves on to the home screen. Sign-in checks the form, asks the remote service for the
 * user's details, saves them as JSON and runs the same database load and version check. Shared
 * state sits in clsCommon's static fields, which the home screen can read after this activity
 * finishes, and in the fields dsUser, content and Online.
 */
using System;
using Android.Net;
using System.Data;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.Threading.Tasks;
using System.IO;
using ServiceTechnician.PELROTRAServices;

namespace ServiceTechnician
{
    /// <summary>
    /// Launcher activity, locked to portrait, using a full-screen theme with no action bar.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@android:style/Theme.Holo.Light.NoActionBar.Fullscreen", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Activity
    {
        ProgressBar progress;
        LinearLayout layoutLogin;
        TextView txtLoaderText;
        EditText txtUserName, txtPassword;
        Button btnLogin;
        /// <summary>
        /// Holds the raw identity file text. CheckInitials sets it to null before each read, so a
        /// missing file leaves it null.
        /// </summary>
        string content;
        /// <summary>
        /// Set once in OnCreate and never refreshed, so the login button, CheckInitials and
        /// LoadDatabase all see the network state from launch time.
        /// </summary>
        bool Online;
        /// <summary>
        /// LoadDatabase returns this as its success value, and checkLogin accepts only 0 from
        /// LoadDatabase as success, so sign-in depends on it staying 0.
        /// </summary>
        int ComplaintCount;
        /// <summary>
        /// AuthenticateUser writes this on a pool thread, and checkLogin reads it after that task
        /// is awaited.
        /// </summary>
        DataSet dsUser;

        /// <summary>
        /// One service client is shared by AuthenticateUser and LoadDatabase for every remote call.
        /// </summary>
        PELROTRAService PELROTRA = new PELROTRAService();

        /// <summary>
        /// Each await resumes on the UI thread, so the view changes after each await run on the
        /// thread that owns the views.
        /// </summary>
        protected async override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the splash layout resource
            SetContentView(Resource.Layout.Activity_Splash);

            // ActiveNetworkInfo is null when no network is active, and the next line then treats
            // the device as offline.
            ConnectivityManager cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
            NetworkInfo activeNetwork = cm.ActiveNetworkInfo;

            Online = (activeNetwork != null && activeNetwork.IsConnected);

            // The identity file and the database both go in the app's private Personal folder, so
            // they sit side by side.
            clsCommon.txtpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            clsCommon.txtfilename = System.IO.Path.Combine(clsCommon.txtpath, "Identity.txt");

            clsCommon.dbFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            clsCommon.dbpath = System.IO.Path.Combine(clsCommon.dbFolder, "db_adonet.db");

            // Get the file contents in a string.
            content = null;

            // Create text Views and Button
            layoutLogin = FindViewById<LinearLayout>(Resource.Id.layoutLogin);
            // The password field is not looked up here; checkLogin finds both fields itself before
            // it reads them.
            progress = FindViewById<ProgressBar>(Resource.Id.progress);
            txtLoaderText = FindViewById<TextView>(Resource.Id.txtLoaderText);
            btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
            txtUserName = FindViewById<EditText>(Resource.Id.txtUserName);

            // Setting visibility for..
            // Login Area
            layoutLogin.Visibility = ViewStates.Gone;
            // Progress bar
            progress.Visibility = ViewStates.Visible;

            // The identity file is read off the UI thread, and the progress bar stays visible
            // until the read finishes.
            string val = await CheckInitials();
            progress.Visibility = ViewStates.Gone;
            // "0" from a failed read shows the login area like "1", so signing in again writes a
            // new identity. Every value other than "0", "1", "2" or "3" is a technician ID.
            if (val == "1" || val == "0")
            {
                txtLoaderText.Visibility = ViewStates.Gone;
                layoutLogin.Visibility = ViewStates.Visible;
            }
            else if (val == "2")
            {
                // Here the login area stays hidden and no click handler is attached, so nothing on
                // this screen lets the user go further without relaunching.
                txtLoaderText.Text = "You are offline, Please turn on data connection!";
                txtLoaderText.SetTextColor(Color.Red);
                Toast.MakeText(this, "You are offline, Please turn on data connection!", ToastLength.Long).Show();
            }
            else if (val == "3")
            {
                // The prompt cannot be cancelled with back or an outside tap. Yes opens the update
                // page with an ActionView intent, and No ends the process.
                AlertDialog.Builder confirm = new AlertDialog.Builder(this);
                confirm.SetTitle("Version Update");
                confirm.SetMessage("Your application is not updated, Please update to latest version.");
                confirm.SetCancelable(false);
                confirm.SetPositiveButton("Yes", (object sender, DialogClickEventArgs e) =>
                {
                    var uri = Android.Net.Uri.Parse("https://goo.gl/v05OyY");
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                }
                );
                confirm.SetNegativeButton("No", (object sender, DialogClickEventArgs e) =>
                {
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                }
                );
                confirm.Create().Show();
            }
            else
            {
                // A stored technician ID reaches this branch. For example, an identity file with
                // strTechID "T01" and strFuture1 "V 1.8" makes val "T01".
                progress.Visibility = ViewStates.Visible;
                txtLoaderText.Visibility = ViewStates.Visible;


                // The result is 0 on success or offline, 2 on an exception, and 3 when the server
                // version differs.
                int loaded = await this.LoadDatabase(val);

                progress.Visibility = ViewStates.Gone;
                
                // A failed load is reported; the stored calls can still be worked offline.
                if (loaded == 2)
                {
                    Toast.MakeText(this, "Error occured while connecting to server, Please try after sometime!", ToastLength.Long).Show();
                }
                // On 3 the update prompt stays on this screen.
                if (loaded != 3)
                {
                    StartActivity(typeof(clsHomeScreen));
                    Finish();
                }
            }

            // The handler is attached only when the login area was made visible, that is for "0"
            // or "1". In every other branch the button has no handler.
            if (layoutLogin.Visibility == ViewStates.Visible)
            {
                btnLogin.Click += async delegate
                {
                    // This uses the network state captured at launch, not the current one.
                    if (Online)
                    {
                        // 1 means success, 2 means no matching user, and 0 means empty input, an
                        // error or the update prompt, each already told by checkLogin. Only 1
                        // proceeds, and only 2 shows the mismatch toast.
                        int count = await checkLogin();

                        if (count == 1)
                        {
                            StartActivity(typeof(clsHomeScreen));
                            Finish();
                        }
                        else if (count == 2)
                        {
                            Toast.MakeText(this, "Username Password doesn't match!", ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        Toast.MakeText(this, "You are offline, Please turn on data connection!", ToastLength.Long).Show();
                    }
                };
            }
        }

        /// <summary>
        /// Reads and parses the identity file on a pool thread. A missing file, an empty file or
        /// one holding a single space gives "1" online or "2" offline. A parsed file copies the ID,
        /// names and version into clsCommon and returns the ID, or "3" when the stored version is
        /// not "V 1.8". An exception gives "0".
        /// </summary>
        async Task<string> CheckInitials()
        {
            return await Task.Run<string>(() =>
            {
                string val = "0";
                try
                {

                    // Get the file contents in a string.
                    content = null;
                    if (File.Exists(clsCommon.txtfilename))
                    {
                        using (StreamReader reader = new StreamReader(clsCommon.txtfilename))
                        {
                            content = reader.ReadToEnd();
                        }
                    }

                    // Now based on file contents
                    if ((content == "") || (content == " ") || (content == null))
                    {
                        if (Online)
                        {
                            val = "1";
                        }
                        else
                        {
                            val = "2";
                        }
                    }
                    else
                    {

                        // extract the stored user details
                        clsUserDetails json = Newtonsoft.Json.JsonConvert.DeserializeObject<clsUserDetails>(content);

                        clsCommon.TechID = json.strTechID;
                        clsCommon.TechName = json.strTechName;
                        clsCommon.PELROTRAName = json.strPELROTRAName;
                        clsCommon.Version = json.strFuture1;
                        // The version check below overrides the ID. checkLogin saves strFuture1 as
                        // "", and only a successful online LoadDatabase rewrites it to "V 1.8". If
                        // that load fails after a login, the next launch reads "" here and returns
                        // "3".
                        val = json.strTechID;
                        if (clsCommon.Version != "V 1.8")
                        {
                            val = "3";
                        }
                    }
                }
                catch (Exception ex)
                {
                    val = "0";
                    // This body runs inside Task.Run, so the toast is posted to the UI thread.
                    RunOnUiThread(() => Toast.MakeText(this, ex.Message, ToastLength.Long).Show());
                }

                return val;
            });
        }

        /// <summary>
        /// Runs the service call on a pool thread and leaves its DataSet in dsUser for checkLogin.
        /// The result is 0 when the call returns.
        /// </summary>
        async Task<int> AuthenticateUser(string UserName, string Passwd)
        {
            // Failures are caught and reported as 1, and dsUser is then null, so a stale result of an
            // earlier attempt is never read.
            return await Task.Run<int>(() =>
            {
                int val = 0;
                try
                {
                    dsUser = PELROTRA.AuthenticateMobile(UserName, Passwd);
                }
                catch (Exception)
                {
                    dsUser = null;
                    val = 1;
                }
                return val;
            });
        }

        /// <summary>
        /// The return value is 3 when the server reports another version, 2 on an exception, and
        /// otherwise ComplaintCount, which is never assigned here and so stays 0. The TechID
        /// argument is not used.
        /// </summary>
        async Task<int> LoadDatabase(string TechID)
        {
            // Everything below runs on a pool thread, so its UI work has to be posted with
            // RunOnUiThread.
            return await Task.Run<int>(() =>
            {
                int val = 0;
                try
                {
                    // Copy SQLite Database
                    if (!(File.Exists(clsCommon.dbpath)))
                    {
                        // The bundled database is copied from the app assets only when no file
                        // exists yet. An existing database is kept as it is.
                        using (var assetsDb = Assets.Open("db_adonet.db"))
                        using (var dbStream = File.Create(clsCommon.dbpath))
                        {
                            assetsDb.CopyTo(dbStream);
                        }
                    }
                    // When offline, the version check and the identity rewrite are skipped, and
                    // the method ends with ComplaintCount, so the offline case counts as success.
                    if (Online)
                    {
                        string Value = "";
                        DataSet ds = PELROTRA.GetVersionDetails();
                        if ((ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                        {
                            // The version comes from column 1 of the first row. If the table or
                            // its rows are missing, Value stays "" and the update prompt is shown.
                            Value = ds.Tables[0].Rows[0][1].ToString();
                        }
                        if (Value == "V 1.8")
                        {

                            // Saves the identity again, with the server version in strFuture1 for
                            // CheckInitials to compare on the next launch. It reads clsCommon, so
                            // CheckInitials or checkLogin must have filled those fields first.
                            var json = new clsUserDetails
                            {
                                strTechID = clsCommon.TechID,
                                strTechName = clsCommon.TechName,
                                strPELROTRAName = clsCommon.PELROTRAName,
                                strFuture1 = Value,
                                strFuture2 = "",
                                strFuture3 = "",
                                strFuture4 = "",
                                strFuture5 = "",
                            };

                            var JsonData = Newtonsoft.Json.JsonConvert.SerializeObject(json);

                            // Passing false overwrites the file instead of appending to it.
                            using (StreamWriter outputFile = new StreamWriter(clsCommon.txtfilename, false))
                            {
                                outputFile.WriteLine(JsonData);
                            }

                        }
                        else
                        {
                            // This runs on a pool thread inside Task.Run, so the dialog is made and
                            // shown on the UI thread.
                            AlertDialog.Builder confirm = new AlertDialog.Builder(this);
                            confirm.SetTitle("Version Update");
                            confirm.SetMessage("Your application is not updated, Please update to latest version.");
                            confirm.SetCancelable(false);
                            confirm.SetPositiveButton("Yes", (object sender, DialogClickEventArgs e) =>
                            {
                                var uri = Android.Net.Uri.Parse("https://goo.gl/v05OyY");
                                var intent = new Intent(Intent.ActionView, uri);
                                StartActivity(intent);
                            }
                            );
                            confirm.SetNegativeButton("No", (object sender, DialogClickEventArgs e) =>
                            {
                                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                            }
                            );
                            RunOnUiThread(() => confirm.Create().Show());
                            // Returning from inside the try skips the ComplaintCount assignment,
                            // so callers get exactly 3.
                            return 3;
                        }

                    }

                    val = ComplaintCount;
                }
                catch (Exception)
                {
                    val = 2;
                }
                return val;
            });
        }

        /// <summary>
        /// Runs on the UI thread and returns 1 after a full sign-in. It checks the form, shows a
        /// spinner, authenticates, saves the identity and loads the database. Every path that shows
        /// the spinner dismisses it again.
        /// </summary>
        async Task<int> checkLogin()
        {
            int val = 0;
            var progressDialog = new ProgressDialog(this);

            try
            {
                // Both fields are looked up again here because OnCreate never finds the password
                // field.
                txtUserName = FindViewById<EditText>(Resource.Id.txtUserName);
                txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);

                // Trim is used only for this check; the untrimmed text is sent to the service and
                // saved as the technician ID.
                if (txtUserName.Text.Trim() == "")
                {
                    Toast.MakeText(this, "Please enter UserName!", ToastLength.Long).Show();
                    return 0;
                }
                else if (txtPassword.Text.Trim() == "")
                {
                    Toast.MakeText(this, "Please enter Password!", ToastLength.Long).Show();
                    return 0;
                }
                else
                {
                    progressDialog.Indeterminate = true;
                    progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    progressDialog.SetMessage("Authenticating.. Please wait!");
                    progressDialog.SetCancelable(false);

                    progressDialog.Show();

                    // The return value is discarded. If the service call failed, dsUser is null
                    // and the next line throws, which lands in the catch below and shows the
                    // server error toast.
                    await this.AuthenticateUser(txtUserName.Text, txtPassword.Text);

                    // Column 0 of the first row is read as the technician name and column 1 as the
                    // PELROTRA name.
                    if (dsUser.Tables[0].Rows.Count > 0)
                    {
                        var json = new clsUserDetails
                        {
                            strTechID = txtUserName.Text,
                            strTechName = dsUser.Tables[0].Rows[0][0].ToString(),
                            strPELROTRAName = dsUser.Tables[0].Rows[0][1].ToString(),
                            strFuture1 = "",
                            strFuture2 = "",
                            strFuture3 = "",
                            strFuture4 = "",
                            strFuture5 = "",
                        };

                        // clsCommon is filled before LoadDatabase runs, because LoadDatabase
                        // builds the rewritten identity from these values.
                        clsCommon.TechID = txtUserName.Text;
                        clsCommon.TechName = dsUser.Tables[0].Rows[0][0].ToString();
                        clsCommon.PELROTRAName = dsUser.Tables[0].Rows[0][1].ToString();

                        var JsonData = Newtonsoft.Json.JsonConvert.SerializeObject(json);

                        // The identity is saved before the database load, with an empty version.
                        // The load then either rewrites it or leaves it that way.
                        using (StreamWriter outputFile = new StreamWriter(clsCommon.txtfilename, false))
                        {
                            outputFile.WriteLine(JsonData);
                        }

                        int loaded = await this.LoadDatabase(txtUserName.Text);

                        // The spinner is closed before any toast is shown, whatever the load
                        // result.
                        progressDialog.Dismiss();

                        // A failed load is the server error; on 3 the update prompt is shown.
                        if (loaded == 2)
                        {
                            Toast.MakeText(this, "Error occured while connecting to server, Please try after sometime!", ToastLength.Long).Show();
                        }
                        else if (loaded == 0)
                        {
                            // Only 0 from the load counts as success. On 3 the update prompt is
                            // already showing and val stays 0.
                            val = 1;
                        }
                    }
                    else
                    {
                        progressDialog.Dismiss();
                        // An empty first table means no matching user; OnCreate shows the mismatch
                        // toast for 2.
                        val = 2;
                    }

                }
            }
            catch (Exception)
            {
                // An exception from the service, the table reads or the file write ends here. The
                // spinner is closed and val stays 0.
                progressDialog.Dismiss();
                Toast.MakeText(this, "Error occured while connecting to server, Please try after sometime!", ToastLength.Long).Show();
            }
            return val;
        }
    }
}
