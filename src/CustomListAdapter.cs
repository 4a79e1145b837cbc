/*
 * Loads not-yet-flagged complaints from the local SQLite database into an adapter for a ListView,
 * one row per complaint. The constructor runs the query and turns each record into a flat display
 * row. When consecutive records share a customer, the later rows leave the name, area and mobile
 * fields blank. GetView fills each row from those display rows, shades alternate rows, hides the
 * customer block for blank-name rows and wires a tap on the phone icon to a confirm-then-dial
 * dialog.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Text;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using ServiceTechnician.PELROTRAServices;

namespace ServiceTechnician
{
    public class CustomListAdapter : BaseAdapter
    {
        /// <summary>
        /// Activity used to inflate rows, build the dialog and start the dial intent.
        /// </summary>
        Activity context;
        /// <summary>
        /// Display rows built once in the constructor; Count, GetItemAtPosition and GetView all
        /// index into this list.
        /// </summary>
        public List<clsList> items;
        /// <summary>
        /// Customer name of the previously processed record, used only during construction to
        /// detect consecutive repeats.
        /// </summary>
        string lastCustomerName = "";
        PELROTRAService PELROTRA = new PELROTRAService();


        public CustomListAdapter(Activity context)
            : base()
        {
            this.context = context;
            items = new List<clsList>();
            List<clsOfflineComplaintList> lstOfflineComp = fetchComplaintList();

            foreach (clsOfflineComplaintList complist in lstOfflineComp)
            {
                // The 1-based queue number comes from the record's position in the query result,
                // giving counters such as "3/5" for the third of five records.
                var index = lstOfflineComp.IndexOf(complist);
                var QueueIndex = index + 1;
                // Only adjacent records are compared, so names A, A, B give rows with names A,
                // blank, B, but A, B, A shows A twice. Because the field starts as "", a first
                // record with an empty name also takes this branch.
                if (complist.CUSTOMERNAME == lastCustomerName)
                {
                    items.Add(new clsList()
                    {
                        CustomerName = "",
                        Area = "",
                        MobileNo = "",
                        Counter = QueueIndex + "/" + lstOfflineComp.Count.ToString(),
                        ComplaintCode = complist.COMPLAINTCODE,
                        ProductDetails = complist.DIQ_PG_DESC + " - " + complist.PRODUCTTYPENAME,
                        Address = complist.ADDRESS
                    });
                }
                else
                {
                    // First row for a customer carries the upper-cased name, area and the mobile
                    // number with a fixed prefix prepended.
                    items.Add(new clsList()
                    {
                        CustomerName = complist.CUSTOMERNAME.ToUpper(),
                        Area = complist.AREA,
                        MobileNo = "+91" + complist.MOBILENUMBER,
                        Counter = QueueIndex + "/" + lstOfflineComp.Count.ToString(),
                        ComplaintCode = complist.COMPLAINTCODE,
                        ProductDetails = complist.DIQ_PG_DESC + " - " + complist.PRODUCTTYPENAME,
                        Address = complist.ADDRESS
                    });
                }
                // Stores the raw name, not the upper-cased one, so the comparison on the next
                // record is against the original text.
                lastCustomerName = complist.CUSTOMERNAME;
            }
        }

        /// <summary>
        /// Reads every record whose Flag column is '0'. If an SQLiteException is raised, the list
        /// is still the empty one created above, so the adapter shows no rows.
        /// </summary>
        private List<clsOfflineComplaintList> fetchComplaintList()
        {
            List<clsOfflineComplaintList> lstOfflineComp = new List<clsOfflineComplaintList>();
            try
            {

                using SQLiteConnection db = new SQLiteConnection(clsCommon.dbpath, false);
                lstOfflineComp = db.Query<clsOfflineComplaintList>("SELECT * FROM clsOfflineComplaintList where Flag = '0'").ToList();
                return lstOfflineComp;


            }
            catch (SQLiteException ex)
            {
                return lstOfflineComp;
            }
        }





        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Returns the boxed position rather than the row; callers wanting the row data use
        /// GetItemAtPosition.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public clsList GetItemAtPosition(int position)
        {
            return items[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            clsList item = items[position];

            // Reuses a recycled row when the ListView supplies one and otherwise inflates
            // listitem_row without attaching it to the parent.
            LinearLayout view = (convertView ??
                context.LayoutInflater.Inflate(Resource.Layout.listitem_row, parent, false))
                as LinearLayout;
            TextView textName = view.FindViewById<TextView>(Resource.Id.textName);
            TextView textPhoneNo = view.FindViewById<TextView>(Resource.Id.textmobno);
            ImageView phone = view.FindViewById<ImageView>(Resource.Id.phone);
            TextView countView = view.FindViewById<TextView>(Resource.Id.serial);
            TextView txtCompCode = view.FindViewById<TextView>(Resource.Id.textComp);
            TextView prdname = view.FindViewById<TextView>(Resource.Id.textprdname);
            LinearLayout custwithmob = view.FindViewById<LinearLayout>(Resource.Id.linearLayout1);
            LinearLayout Backcolor = view.FindViewById<LinearLayout>(Resource.Id.nameLayout);
            TextView txtcustadd = view.FindViewById<TextView>(Resource.Id.textadd);
            textName.SetText(item.CustomerName, TextView.BufferType.Normal);
            textPhoneNo.SetText(item.MobileNo, TextView.BufferType.Normal);
            countView.SetText(item.Counter, TextView.BufferType.Normal);
            txtCompCode.SetText(item.ComplaintCode, TextView.BufferType.Normal);
            prdname.SetText(item.ProductDetails, TextView.BufferType.Normal);
            txtcustadd.SetText(item.Address, TextView.BufferType.Normal);

            // Odd positions are white and even positions light grey, so position 0 is grey and
            // position 1 is white.
            if (position % 2 != 0)
            {
                Backcolor.Background = new ColorDrawable(Color.White);
            }
            else
            {
                Backcolor.Background = new ColorDrawable(Color.Rgb(240, 240, 240));
            }

            // Repeat rows for the same customer have an empty name, so the name and mobile block
            // is collapsed and only the complaint details show.
            if (textName.Text == "")
            {
                custwithmob.Visibility = ViewStates.Gone;
            }
            else
            {
                custwithmob.Visibility = ViewStates.Visible;
            }
            // A focusable child inside a ListView row would take focus and keep the row's
            // ItemClick from firing.
            phone.Focusable = false;
            phone.FocusableInTouchMode = false;
            // The handler is attached only to freshly inflated rows, so a recycled row is not
            // given a second handler. The handler reads textPhoneNo.Text when tapped, so it dials
            // whatever number the row currently shows.
            if (convertView == null)
            {
                phone.Click += delegate
                {
                    try
                    {
                        var ab = new AlertDialog.Builder(context);
                        ab.SetMessage("Call " + textPhoneNo.Text + " ?");
                        // The neutral button starts an ActionCall intent with a tel: URI, which
                        // places the call directly instead of opening the dialer.
                        ab.SetNeutralButton("Call", (object t, DialogClickEventArgs a) =>
                        {
                            Intent callIntent = new Intent(Android.Content.Intent.ActionCall);
                            callIntent.SetData(Android.Net.Uri.Parse("tel:" + textPhoneNo.Text));
                            context.StartActivity(callIntent);
                        });
                        ab.SetNegativeButton("Cancel", (object dialog, DialogClickEventArgs dn) => { ((Dialog)dialog).Dismiss(); });
                        ab.Show();
                    }
                    catch (Exception et)
                    {
                        Toast.MakeText(context, et.Message, ToastLength.Long).Show();
                    }
                };
            }

            return view;


        }

    }
}
