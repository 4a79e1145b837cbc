/*
 * Activity that shows the pending complaint list in portrait full-screen. OnCreate shows a
 * spinner, and FillList builds the adapter, which reads the database in its constructor. FillList
 * then shows either the list panel or the empty panel. Tapping a row opens clsComplaintDetails
 * with that row's complaint code as the "CallID" extra.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using System;
using System.Threading.Tasks;
using Android.Content;
using SQLite;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Text;
using Android.Runtime;
using Android.Views;
using ServiceTechnician.PELROTRAServices;
using Android.Content.PM;

namespace ServiceTechnician
{
    [Activity(Theme = "@android:style/Theme.Holo.Light.NoActionBar.Fullscreen", ScreenOrientation = ScreenOrientation.Portrait)]
    public class clsPendingComplaintList: Activity
    {

        /// <summary>
        /// Assigned in FillList; listView_ItemClick depends on it, so the click handler is attached
        /// only after FillList has run.
        /// </summary>
        CustomListAdapter listAdapter;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            ProgressDialog progress = null;
            try
            {
                base.OnCreate(savedInstanceState);
                

                // Create your application here
                SetContentView(Resource.Layout.PendingComplaintList);
                progress = new ProgressDialog(this);
                progress.Indeterminate = true;
                progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                progress.SetMessage("Loading.. Please wait!");
                progress.SetCancelable(false);
                progress.Show();
                // FillList has no await inside, so this runs synchronously and the spinner may
                // never be drawn before Dismiss is called.
                await FillList();
                progress.Dismiss();
                var listView = FindViewById<ListView>(Resource.Id.listView1);
                listView.ItemClick += listView_ItemClick;
            }
            catch (Exception et)
            {
                // progress is still null if the exception occurred before the dialog was created.
                progress?.Dismiss();
                Toast.MakeText(this, et.Message, ToastLength.Long).Show();
            }
        }

       


        void listView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Builds a fresh detached row for the tapped position only to read its complaint code,
            // which is the same value as items[e.Position].ComplaintCode.
            View parentView = listAdapter.GetView(e.Position, null, null);
            TextView textComp = parentView.FindViewById<TextView>(Resource.Id.textComp);
            Intent detailsIntent = new Intent(this, typeof(clsComplaintDetails));
            detailsIntent.PutExtra("CallID", textComp.Text);
            StartActivity(detailsIntent);
        }

        public void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
          
        }

        private async Task FillList()
        {
            // Constructing the adapter runs the database query, so the item count below is already
            // final.
            listAdapter = new CustomListAdapter(this);
            var listView = FindViewById<ListView>(Resource.Id.listView1);
            LinearLayout linearLayoutlist = FindViewById<LinearLayout>(Resource.Id.linearLayout1);
            LinearLayout linearLayoutEmpty = FindViewById<LinearLayout>(Resource.Id.linearLayoutEmpty);
            TextView textViewnumber = FindViewById<TextView>(Resource.Id.textmobno);
            listView.Adapter = listAdapter;
            // An empty result hides the list container and shows the empty-state layout instead.
            if (listAdapter.items.Count>0)
            {
                linearLayoutlist.Visibility = ViewStates.Visible;
                linearLayoutEmpty.Visibility = ViewStates.Gone;
            }
            else
            {
                linearLayoutlist.Visibility = ViewStates.Gone;
                linearLayoutEmpty.Visibility = ViewStates.Visible;
            }

        }
    }
}
