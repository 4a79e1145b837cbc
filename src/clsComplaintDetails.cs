/*
 * Shows one service call loaded from the local SQLite store and lets the technician correct its
 * product classification, serial number, defects, bill and warranty data and photos, then save it
 * back. OnCreate reads the call ID from the intent and loads the stored row through loadData. It
 * then fills a chain of spinners: the BU picks the product groups, the product group picks the
 * product types and primary defects, the product type picks the models, and the model picks the
 * vendor numbers and warranty months; each defect level also picks the next. Fields such as BU,
 * PGValue, ModelID and the defect IDs are shared state. Spinner handlers, the item-code search and
 * the QR scanner write them, and the update button reads them. Saving runs
 * LoadSaveComplaintDetails off the UI thread: it writes the local row and records device and
 * location data, and if the device was online at start it pushes every resolved call and its
 * photos to the PELROTRA service before deleting the local copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Net;
using System.Net.Sockets;
using ServiceTechnician.PELROTRAServices;
using ServiceTechnician.SMS;
using System.Data;
using System.Globalization;
using Java.IO;
using Android.Graphics;
using ZXing;
using ZXing.Mobile;
using ZXing.Common;
using Android.Locations;
using System.IO;
using Android.Provider;
using Android.Telephony;

namespace ServiceTechnician
{
    /// <summary>
    /// Portrait-only, full-screen activity that also listens for location updates itself. The
    /// latitude and longitude it receives are attached to the technician record written on save.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.Holo.Light.NoActionBar.Fullscreen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class clsComplaintDetails : Activity, ILocationListener
    {
        /// <summary>
        /// Read once in OnCreate from the telephony service. It may be null or empty, in which case
        /// LoadSaveComplaintDetails stores "NA".
        /// </summary>
        private string IMEI;
        private string TechPhoneNo;
        /// <summary>
        /// Set only by OnLocationChanged. It stays null until a fix arrives, and is then replaced
        /// by "NA" when the call is saved.
        /// </summary>
        private string LATITUDE;
        private string LONGITUDE;
        /// <summary>
        /// ClosureID holds the call's current secret code. loadData fills it from the stored row,
        /// and the Generate button replaces it, so LoadSaveComplaintDetails compares the typed code
        /// against the newest value. ClosureStatus becomes "1" only when the typed code matches it.
        /// </summary>
        private string ClosureStatus, ProdSrNo, ImgID, ComplaintID, CustContNo, ClosureID;

        /// <summary>
        /// issue_id returned by GetProdFailureStatus for the chosen secondary and tertiary defect
        /// pair. A value of 1 shows the failure-reason panel and keeps the reason the user picked.
        /// Any other value replaces FailureReasonID when the call is saved.
        /// </summary>
        int FailureStatus;

        /// <summary>
        /// "0" in these fields means nothing has been chosen yet, and the update button refuses to
        /// save while any of them is still "0". Month and year use "00" because those are the first
        /// entries of strMonth and strYear, and the warranty and date checks skip work while either
        /// is "00".
        /// </summary>
        string MnthID = "00", YearID = "00", VendorNumber = "0", BU = "0", PGValue = "0", PTValue = "0", ModelID = "0";
        string CallType = "0", PrimaryDefect = "0", SecondaryDefect = "0", TertiaryDefect = "0", FailureReasonID = "0";

        /// <summary>
        /// QRCODEFLAG becomes "1" once a scan resolves the product and is saved in QRCODE_FLAG.
        /// WarrantyMonths is the WARRANTY column for the selected model, kept as text and read by
        /// WarrantyStatus.
        /// </summary>
        string QRCODEFLAG = "0", WarrantyMonths = "0";

        /// <summary>
        /// Kept as fields so the QR handler can find the spinner position of a scanned month or
        /// year with Array.IndexOf.
        /// </summary>
        string[] strMonth;
        string[] strYear;

        /// <summary>
        /// Each list is the backing data of one spinner adapter. Handlers map a selected position
        /// back to its CItem.ID, so a list must not change without its adapter being rebuilt.
        /// </summary>
        List<CItem> lstSpinnerComplaintType = new List<CItem>();
        List<CItem> lstBU = new List<CItem>();
        List<CItem> lstSpinnerProdGroup = new List<CItem>();
        List<CItem> lstSpinnerProdType = new List<CItem>();
        List<CItem> lstSpinnerModel = new List<CItem>();
        List<CItem> lstVendorNo = new List<CItem>();

        List<CItem> lstUploadImg = new List<CItem>();
        List<CItem> lstFailureReason = new List<CItem>();


        /// <summary>
        /// Defect lists are cleared and refilled each time the level above changes. Position 0
        /// always holds a "Select …" entry with ID "0".
        /// </summary>
        List<CItem> lstPrimarySpinnerDefect = new List<CItem>();
        List<CItem> lstSecSpinnerDefect = new List<CItem>();
        List<CItem> lstTertiarySpinnerDefect = new List<CItem>();

        /// <summary>
        /// Defect IDs stored in the complaint row. Each Populate step uses them to preselect the
        /// saved choice after it rebuilds a defect spinner, and an empty string means no
        /// preselection.
        /// </summary>
        string strPrimaryDefect = "", strSecondaryDefect = "", strTertiaryDefect = "";

        /// <summary>
        /// Web service client used for secret-code regeneration and for pushing resolved calls,
        /// technician details and images.
        /// </summary>
        PELROTRAService PELROTRA = new PELROTRAService();

        Spinner spinnerPrimaryDefect, spinnerSecondaryDefect, spinnerTeriaryDefect, spinnerImageUpload, spinnerComplaintType, spinnerBU, spinnerProdGroup, spinnerProdType, spinnerModel, spinnerVendor, spinnerMonth, spinnerYear, SpinnerFailureReason;
        EditText txtBillDate, txtSrNo, txtWarrantyNo, txtBillNo, txtServiceCharge, txtTechRemark, txtSecretCode, txtItemCode;
        TextView txtBU, txtPG, txtPT, txtModel, txtProdSrNo, txtProdUnderWarranty;
        DateTime _date;
        Switch togglebtnQRCode;
        /// <summary>
        /// Connectivity snapshot taken once in OnCreate. It decides whether the Generate button is
        /// shown and whether saving also syncs to the server; it is not refreshed while the
        /// activity is alive.
        /// </summary>
        bool Online;
        Button btnGenerateCode, btnUpdate, btnScanQRCode;
        LocationManager locMgr;
        LinearLayout linearLayoutQRCode, lnrLayoutOne, linearLayoutSrNoTitle, linearLayoutSno, linearLayoutFailureReason, linearLayoutSnoAuto;

        /// <summary>
        /// Created once in OnCreate and reused for every scan. autoFocusCam reaches it from a
        /// background task.
        /// </summary>
        ZXing.Mobile.MobileBarcodeScanner scanner;

        /// <summary>
        /// Async void because it overrides the lifecycle method. Everything after the first await
        /// runs once loadData has filled the fields, which is why the complaint-type selection and
        /// the product spinners can rely on BU, CallType and the other values taken from the stored
        /// row.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The scanner library needs the application context before any MobileBarcodeScanner is
            // created further down.
            MobileBarcodeScanner.Initialize(this.Application);

            SetContentView(Resource.Layout.Views_ComplaintDetails);

            var btnHome = FindViewById<ImageButton>(Resource.Id.linearLayoutTechHome_Edit);
            var btnSearchItemCode = FindViewById<ImageButton>(Resource.Id.linearLayoutTechLogout);

            Sms_services SMS = new Sms_services();
            spinnerComplaintType = FindViewById<Spinner>(Resource.Id.spinnerCallType);
            spinnerBU = FindViewById<Spinner>(Resource.Id.spinnerBU);
            spinnerProdGroup = FindViewById<Spinner>(Resource.Id.spinnerPGName);
            spinnerProdType = FindViewById<Spinner>(Resource.Id.spinnerPTName);
            spinnerModel = FindViewById<Spinner>(Resource.Id.spinnerModelName);

            spinnerVendor = FindViewById<Spinner>(Resource.Id.spinnerVendorNo);
            spinnerMonth = FindViewById<Spinner>(Resource.Id.spinnerMonth);
            spinnerYear = FindViewById<Spinner>(Resource.Id.spinnerYear);

            spinnerImageUpload = FindViewById<Spinner>(Resource.Id.spinnerUploadImg);

            spinnerPrimaryDefect = FindViewById<Spinner>(Resource.Id.spinnerPrimaryDefect);
            spinnerSecondaryDefect = FindViewById<Spinner>(Resource.Id.spinnerSecondaryDefect);
            spinnerTeriaryDefect = FindViewById<Spinner>(Resource.Id.spinnerTeriaryDefect);

            SpinnerFailureReason = FindViewById<Spinner>(Resource.Id.spinnerFailureReason);

            btnGenerateCode = FindViewById<Button>(Resource.Id.btnGenerateCode);
            btnScanQRCode = FindViewById<Button>(Resource.Id.btnScanQRCode);
            btnUpdate = FindViewById<Button>(Resource.Id.btnUpdateCompDetails);

            txtBillDate = FindViewById<EditText>(Resource.Id.txtBillDate);
            txtSrNo = FindViewById<EditText>(Resource.Id.txtPSrNo);
            txtWarrantyNo = FindViewById<EditText>(Resource.Id.txtWarrantyNo);
            txtBillNo = FindViewById<EditText>(Resource.Id.txtBillNo);
            txtTechRemark = FindViewById<EditText>(Resource.Id.txtTechRemarks);
            txtServiceCharge = FindViewById<EditText>(Resource.Id.txtServiceCharge);
            txtSecretCode = FindViewById<EditText>(Resource.Id.txtSecretCode);
            txtItemCode = FindViewById<EditText>(Resource.Id.txtItemCode);

            txtBU = FindViewById<TextView>(Resource.Id.txtBU);
            txtPG = FindViewById<TextView>(Resource.Id.txtPG);
            txtPT = FindViewById<TextView>(Resource.Id.txtPT);
            txtModel = FindViewById<TextView>(Resource.Id.txtModel);
            txtProdSrNo = FindViewById<TextView>(Resource.Id.txtProdSrNo);
            txtProdUnderWarranty = FindViewById<TextView>(Resource.Id.txtProdUnderWarranty);

            togglebtnQRCode = FindViewById<Switch>(Resource.Id.togglebtnQRCode);
            linearLayoutQRCode = FindViewById<LinearLayout>(Resource.Id.linearLayoutQRCode);
            lnrLayoutOne = FindViewById<LinearLayout>(Resource.Id.linearLayout1);
            linearLayoutSrNoTitle = FindViewById<LinearLayout>(Resource.Id.linearLayoutSrNoTitle);
            linearLayoutSno = FindViewById<LinearLayout>(Resource.Id.linearLayoutSno);

            linearLayoutFailureReason = FindViewById<LinearLayout>(Resource.Id.linearLayoutFailureReason);
            linearLayoutSnoAuto = FindViewById<LinearLayout>(Resource.Id.linearLayoutSnoAuto);

            // The failure-reason panel appears only when a tertiary defect with failure status 1
            // is chosen. The auto serial panel appears only in QR mode, so both start hidden.
            linearLayoutFailureReason.Visibility = ViewStates.Gone;
            linearLayoutSnoAuto.Visibility = ViewStates.Gone;

            // Key of the complaint row in clsOfflineComplaintList. Every query, update, photo file
            // name and sync step here uses it.
            ComplaintID = Intent.GetStringExtra("CallID");

            // A missing active network counts as offline. The result is cached in Online for the
            // life of the activity.
            ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            Online = (activeConnection != null) && activeConnection.IsConnected;

            // Cancelable, so the user can dismiss it early. The await below still finishes
            // loadData before the spinners are built.
            ProgressDialog progress = new ProgressDialog(this);
            progress.Indeterminate = true;
            progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            progress.SetMessage("Loading.. Please wait!");
            progress.SetCancelable(true);
            progress.Show();

            await getDetails();

            progress.Dismiss();

            // Fixed call types with their IDs. CallType comes from the stored complaint, and this
            // spinner only shows the matching entry; a stored value not in this list leaves
            // position 0 ("Demo") showing.
            lstSpinnerComplaintType = new List<CItem>();
            lstSpinnerComplaintType.Add(new CItem { ID = "3", Values = "Demo" });
            lstSpinnerComplaintType.Add(new CItem { ID = "4", Values = "OOW" });
            lstSpinnerComplaintType.Add(new CItem { ID = "6", Values = "UW" });
            lstSpinnerComplaintType.Add(new CItem { ID = "7", Values = "Installation" });
            lstSpinnerComplaintType.Add(new CItem { ID = "9", Values = "SS" });
            ArrayAdapter spinnerArrayAdapterCompType = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstSpinnerComplaintType);
            spinnerArrayAdapterCompType.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinnerComplaintType.Adapter = spinnerArrayAdapterCompType;

            for (int i = 0; i < spinnerArrayAdapterCompType.Count; i++)
            {
                CItem pair = lstSpinnerComplaintType[i];

                if (CallType == pair.ID)
                {
                    spinnerComplaintType.SetSelection(i);
                    break;
                }
            }

            // Builds the product group, product type and model spinners from the values loadData
            // stored. Assigning each adapter and selection raises ItemSelected once the spinners
            // are laid out, and the handlers attached below then cascade to the next level.
            PopulateProdGroup();
            PopulateProdType();

            PopulateModel();

            // The image flags are static and shared with other screens, so they are reset here.
            // The update button then demands fresh serial-number and invoice or warranty photos
            // for this call.
            clsCommon.strimgSrNoFlag = "0";
            clsCommon.strimgWarrantyCardFlag = "0";

            btnHome.Click += delegate
            {
                StartActivity(typeof(clsHomeScreen));
            };

            btnSearchItemCode.Click += SearchItemCode_Click;

            // DeviceId and Line1Number are only read here and copied into the technician record on
            // save.
            TelephonyManager telephonyManager = (TelephonyManager)GetSystemService(TelephonyService);
            IMEI = telephonyManager.DeviceId;
            TechPhoneNo = telephonyManager.Line1Number;

            // The Generate button is wired only when the device was online at start. The inner
            // check repeats the same cached flag, so the else toast below is reached only if
            // Online changes later.
            if (Online)
            {
                btnGenerateCode.Visibility = ViewStates.Visible;
                btnGenerateCode.Click += delegate
                {
                    if (Online)
                    {
                        try
                        {
                            var builder = new Android.App.AlertDialog.Builder(this);
                            builder.SetMessage("Are you sure you want to generate new Secret Code for this call?");
                            // Only a confirmed request regenerates the code: on the server, then here,
                            // then for the customer. The service calls run off the UI thread.
                            builder.SetNeutralButton("Generate", async (call, args2) =>
                            {
                                ProgressDialog progressCode = new ProgressDialog(this);
                                progressCode.Indeterminate = true;
                                progressCode.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                                progressCode.SetMessage("Generating Secret Code.. Please wait!");
                                progressCode.SetCancelable(true);
                                progressCode.Show();

                                try
                                {
                                    // The service returns the new code in the first cell of the
                                    // first table. An empty result shows no toast, sends no SMS
                                    // and leaves ClosureID unchanged.
                                    DataSet dsClosureID = await Task.Run(() => PELROTRA.ReGenerateSecretCode(ComplaintID));
                                    if (dsClosureID.Tables.Count > 0 && dsClosureID.Tables[0].Rows.Count > 0)
                                    {
                                        // Updating ClosureID at once makes a later save compare
                                        // the typed code with the regenerated value rather than
                                        // the one loaded from the database.
                                        ClosureID = dsClosureID.Tables[0].Rows[0][0].ToString();

                                        // Writes the new code into CLOSUREID of the local row, so
                                        // a later reload of this call also expects it.
                                        await UpdateSecretCode(ComplaintID, dsClosureID.Tables[0].Rows[0][0].ToString());

                                        Toast.MakeText(this, "Secret Code generated successfully", ToastLength.Long).Show();
                                        // The SMS goes to the customer's mobile number taken from
                                        // the stored row. Any failure in these steps lands in the
                                        // catch below and is shown as a toast, while the progress
                                        // dialog is still dismissed.
                                        await Task.Run(() => SMS.SendTextSMS("SMS_USER_PLACEHOLDER", "SMS_PASSWORD_PLACEHOLDER", CustContNo, "Dear Customer, Regenerated secret code for Call No " + ComplaintID + " is " + dsClosureID.Tables[0].Rows[0][0].ToString() + ".Please share Secret Code with engineer on call resolution. Obritia Customer Care.", "SVCTEC"));
                                    }
                                }
                                catch (Exception Ex)
                                {
                                    Toast.MakeText(this, Ex.Message, ToastLength.Long).Show();
                                }

                                progressCode.Dismiss();
                            });
                            builder.SetNegativeButton("Cancel", (call, args2) =>
                            {
                            });
                            builder.Show();
                        }
                        catch (Exception Ex)
                        {
                            Toast.MakeText(this, Ex.Message, ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        Toast.MakeText(this, "Please ensure internet connection to generate Secret Code", ToastLength.Short).Show();
                    }
                };
            }
            else
            {
                btnGenerateCode.Visibility = ViewStates.Gone;
            }

            // Handlers are attached after the first population, so the cascade runs off the
            // selections made above when ItemSelected is delivered after layout.
            spinnerBU.ItemSelected += spinnerBU_ItemSelected;
            spinnerProdGroup.ItemSelected += spinnerProdGroup_ItemSelected;
            spinnerProdType.ItemSelected += spinnerProdType_ItemSelected;
            spinnerModel.ItemSelected += spinnerModel_ItemSelected;

            spinnerPrimaryDefect.ItemSelected += spinnerPrimaryDefect_Itemselected;
            spinnerSecondaryDefect.ItemSelected += spinnerSecondaryDefect_Itemselected;
            spinnerTeriaryDefect.ItemSelected += spinnerTertiaryDefect_ItemSelected;

            spinnerImageUpload.ItemSelected += spinnerImgUpload_ItemSelected;

            spinnerVendor.ItemSelected += spinnerVendor_ItemSelected;
            spinnerMonth.ItemSelected += spinnerMonth_ItemSelected;
            spinnerYear.ItemSelected += spinnerYear_ItemSelected;

            SpinnerFailureReason.ItemSelected += SpinnerFailureReason_ItemSelected;

            // Any change to the bill date, whether picked in the dialog or set by loadData,
            // recomputes the warranty label. YES shows green, NO red, and NA black.
            txtBillDate.TextChanged += (o, e) =>
            {
                try
                {
                    string strStatus = WarrantyStatus();
                    if (strStatus == "YES")
                    {
                        txtProdUnderWarranty.SetTextColor(Android.Graphics.Color.ForestGreen);
                    }
                    else if (strStatus == "NO")
                    {
                        txtProdUnderWarranty.SetTextColor(Android.Graphics.Color.IndianRed);
                    }
                    else
                    {
                        txtProdUnderWarranty.SetTextColor(Android.Graphics.Color.Black);
                    }

                    txtProdUnderWarranty.Text = strStatus;
                }
                catch (Exception Ex)
                {
                    Toast.MakeText(this, Ex.Message, ToastLength.Long).Show();
                }
            };

            // clsCommon._dir is created only when a camera app exists. TakeAPicture builds its
            // file path from that directory.
            if (IsThereAnAppToTakePictures())
            {
                CreateDirectoryForPictures();
            }

            // Opens managed dialog 0. Android creates it once through OnCreateDialog and reuses it
            // on later clicks.
            txtBillDate.Click += delegate
            {
                ShowDialog(0);
            };

            // Checks run in a fixed order and stop at the first failure with a toast, so nothing
            // is saved until every field and both required photos are present.
            btnUpdate.Click += async delegate
            {
                if (BU == "0")
                {
                    Toast.MakeText(this, "Please select Business Unit", ToastLength.Short).Show();
                    return;
                }

                if (PGValue == "0")
                {
                    Toast.MakeText(this, "Please select Product Group", ToastLength.Short).Show();
                    return;
                }

                if (PTValue == "0")
                {
                    Toast.MakeText(this, "Please select Product Type", ToastLength.Short).Show();
                    return;
                }

                if (ModelID == "0")
                {
                    Toast.MakeText(this, "Please select Model", ToastLength.Short).Show();
                    return;
                }

                if (CallType == "0")
                {
                    Toast.MakeText(this, "Please select Call Type", ToastLength.Short).Show();
                    return;
                }

                // The vendor list always starts with "X999", so VendorNumber is "0" only while no
                // model has produced a vendor list. It is also "0" when a QR vendor lookup failed
                // with an exception.
                if (VendorNumber == "0")
                {
                    Toast.MakeText(this, "Please enter correct Product Sr. No", ToastLength.Short).Show();
                    return;
                }

                // The serial part must be exactly six characters, for example "001403". Scans are
                // padded to that length.
                if (txtSrNo.Text.Length != 6)
                {
                    Toast.MakeText(this, "Please enter correct Product Sr. No", ToastLength.Short).Show();
                    return;
                }

                if (PrimaryDefect == "0")
                {
                    Toast.MakeText(this, "Please select Primary Defect", ToastLength.Short).Show();
                    return;
                }

                if (SecondaryDefect == "0")
                {
                    Toast.MakeText(this, "Please select Secondary Defect", ToastLength.Short).Show();
                    return;
                }

                if (TertiaryDefect == "0")
                {
                    Toast.MakeText(this, "Please select Tertiary Defect", ToastLength.Short).Show();
                    return;
                }

                // These flags are set in OnActivityResult: the serial flag by a "Product Sr No.
                // Image", the second flag by a "Bill Image" or a "Warranty Card Image".
                if (clsCommon.strimgSrNoFlag == "0")
                {
                    Toast.MakeText(this, "Please upload product serial No. image", ToastLength.Short).Show();
                    return;
                }

                if (clsCommon.strimgWarrantyCardFlag == "0")
                {
                    Toast.MakeText(this, "Please upload Invoice copy/warranty card copy image", ToastLength.Short).Show();
                    return;
                }
                // Example: vendor "X999", month "03", year "14" and serial "001403" give
                // "X999-03-14-001403", stored in PRODUCTSRNO.
                ProdSrNo = VendorNumber + '-' + MnthID + '-' + YearID + '-' + txtSrNo.Text;

                ProgressDialog progressUpdate = new ProgressDialog(this);
                progressUpdate.Indeterminate = true;
                progressUpdate.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                progressUpdate.SetMessage("Updating Call Details.. Please wait!");
                progressUpdate.SetCancelable(true);
                progressUpdate.Show();

                // Result codes from LoadSaveComplaintDetails: 3 means the secret code did not
                // match and nothing was written, 2 means the local save threw, and 1 means the
                // local save succeeded, even if the later server sync failed.
                int Result = await UpdateComplaintDetails();
                if (Result == 2)
                {
                    Toast.MakeText(this, "Unable to Update complaint!", ToastLength.Long).Show();
                }
                else if (Result == 3)
                {
                    Toast.MakeText(this, "Wrong secret code!", ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(this, "Complaint Updated Successfully!", ToastLength.Long).Show();
                    StartActivity(typeof(clsPendingComplaintList));
                    Finish();
                }
                progressUpdate.Dismiss();
            };

            // Manual entry is the default. The QR panel and the auto serial row appear only while
            // the switch is on.
            linearLayoutQRCode.Visibility = ViewStates.Gone;
            lnrLayoutOne.Visibility = ViewStates.Visible;

            // Switching to QR mode hides lnrLayoutOne and the manual serial rows. Switching back
            // restores them, but the values a scan placed in the shared fields remain.
            togglebtnQRCode.Click += (o, e) =>
            {
                if (togglebtnQRCode.Checked)
                {
                    linearLayoutQRCode.Visibility = ViewStates.Visible;
                    lnrLayoutOne.Visibility = ViewStates.Gone;
                    linearLayoutSrNoTitle.Visibility = ViewStates.Gone;
                    linearLayoutSno.Visibility = ViewStates.Gone;
                    linearLayoutSnoAuto.Visibility = ViewStates.Visible;
                }
                else
                {
                    linearLayoutQRCode.Visibility = ViewStates.Gone;
                    lnrLayoutOne.Visibility = ViewStates.Visible;
                    linearLayoutSrNoTitle.Visibility = ViewStates.Visible;
                    linearLayoutSno.Visibility = ViewStates.Visible;
                    linearLayoutSnoAuto.Visibility = ViewStates.Gone;
                }
            };

            // A single scanner instance is reused for every click on the scan button.
            scanner = new MobileBarcodeScanner();

            // Parses the scanned text into item code, vendor site and serial. It then fills either
            // the locked manual serial fields or the read-only product summary, and finally sets
            // BU, product group, type and model directly from the item master.
            btnScanQRCode.Click += async delegate
            {

                scanner.UseCustomOverlay = false;

                scanner.TopText = "Hold the camera up to the barcode\nAbout 6 inches away";
                scanner.BottomText = "Wait for the barcode to automatically scan!";

                var opts = new ZXing.Mobile.MobileBarcodeScanningOptions();
                // Restricts decoding to QR codes, so other barcode types on the product are
                // ignored.
                opts.PossibleFormats = new List<ZXing.BarcodeFormat>() { ZXing.BarcodeFormat.QR_CODE };
                // Runs on a separate task and triggers camera focus about two seconds after the
                // scan starts.
                new Task(autoFocusCam).Start();

                var result = await scanner.Scan(opts);

                if (result != null)
                {
                    try
                    {
                        // The text is split on '/': index 1 is the item code, index 2 the vendor
                        // site ID and index 3 the serial segment. Text with fewer parts throws
                        // here and ends in the invalid-code toast of the catch below.
                        string itmcd = result.Text.Split('/')[1];

                        List<csPT_Model> lstDetails = fetchDetailsOnModelNo(itmcd);

                        // The vendor site ID is looked up locally in ap_supplier_sites_all. A null
                        // result sends the code down the manual-serial branch further on.
                        string vendorcdalt = result.Text.Split('/')[2];
                        string VendorNo = GetVendorDetails(vendorcdalt);

                        string SrNoQR = result.Text.Split('/')[3];
                        // For a serial segment "SN1403", YearQR is "14" and MonthQR is "03". Both
                        // must be two-digit entries of strYear and strMonth for the spinner
                        // lookups below.
                        string YearQR = SrNoQR.Substring(2, 2);
                        string MonthQR = SrNoQR.Substring(4, 2);

                        StringBuilder QRCodeText = new StringBuilder();
                        // The text after the last '/' is the serial segment whenever the code has
                        // exactly four parts.
                        string strCodebar = result.ToString().Substring(result.ToString().LastIndexOf('/') + 1);
                        int iCNTSPECIAL = 0;

                        string strSecondSrNo = "";
                        // A segment longer than six characters is read as space-separated tokens.
                        // The first token without "SN" must equal the third token, as in "SN001403
                        // A 001403". A mismatch marks a master-carton code, and fewer than three
                        // tokens throws into the catch.
                        if (strCodebar.Length > 6)
                        {
                            string[] strsplitValue = strCodebar.Split(' ');
                            strSecondSrNo = strsplitValue[0].Replace("SN", "");
                            if (strSecondSrNo == strsplitValue[2])
                            {
                                iCNTSPECIAL = 0;
                            }
                            else
                            {
                                iCNTSPECIAL = 1;
                            }
                        }

                        // Master-carton codes are rejected before any field of this screen is
                        // changed.
                        if (iCNTSPECIAL == 1)
                        {
                            Toast.MakeText(this, "Invalid QR Code, This might be the Master Carton QR Code, Please ensure Product QR Code!", ToastLength.Long).Show();
                            return;
                        }

                        // Drops the first two characters and left-pads the rest to six digits:
                        // "SN1403" becomes "1403" and then "001403". A longer result is replaced
                        // by the serial taken from the first token above.
                        QRCodeText.Append(result.ToString().Substring(result.ToString().LastIndexOf('/') + 1).Remove(0, 2).PadLeft(6, '0'));
                        string strCheckthesrno = QRCodeText.ToString();
                        if (strCheckthesrno.Length > 6)
                        {
                            strCheckthesrno = strSecondSrNo;
                        }

                        // With no vendor found, the manual serial rows are shown, filled from the
                        // code and locked, and the technician still picks the vendor from its
                        // spinner. Setting the month and year selections raises their ItemSelected
                        // handlers, which update MnthID, YearID and the warranty label.
                        if (VendorNo == null)
                        {
                            linearLayoutSrNoTitle.Visibility = ViewStates.Visible;
                            linearLayoutSno.Visibility = ViewStates.Visible;
                            linearLayoutSnoAuto.Visibility = ViewStates.Gone;
                            txtSrNo.Text = strCheckthesrno;
                            spinnerMonth.SetSelection(System.Array.IndexOf(strMonth, MonthQR));
                            spinnerYear.SetSelection(System.Array.IndexOf(strYear, YearQR));
                            txtSrNo.Enabled = false;
                            spinnerMonth.Enabled = false;
                            spinnerYear.Enabled = false;
                        }
                        else
                        {
                            // With a vendor found, the read-only summary and the shared fields are
                            // set directly, for example "X999-03-14-001403". The month and year
                            // spinners are left untouched.
                            txtProdSrNo.Text = VendorNo + '-' + MonthQR + '-' + YearQR + '-' + strCheckthesrno;
                            VendorNumber = VendorNo;
                            MnthID = MonthQR;
                            YearID = YearQR;
                            txtSrNo.Text = strCheckthesrno;
                            ProdSrNo = VendorNumber + '-' + MnthID + '-' + YearID + '-' + txtSrNo.Text;
                            QRCODEFLAG = "1";
                        }

                        // The item-code check comes after the serial fields were filled, so a
                        // rejected code still leaves those fields set.
                        if (lstDetails.Count == 0)
                        {
                            Toast.MakeText(this, "Invalid QR Code, Ensure Valid QR Code!", ToastLength.Long).Show();
                            return;
                        }
                        else
                        {
                            QRCODEFLAG = "1";
                            // Sets the product fields straight from the item master. The last
                            // matching row wins. The BU label is the LastName of the
                            // OfflineComplaint row whose FirstName equals the division code. The
                            // product spinners are hidden in QR mode and are not refreshed here.
                            foreach (csPT_Model val in lstDetails)
                            {
                                BU = val.DVSN_CD;
                                PGValue = val.DIQ_PG_CD;
                                PTValue = val.SEGMENT4;
                                ModelID = val.ITM_CD;

                                txtPG.Text = val.DIQ_PG_DESC;
                                txtPT.Text = val.TYPE;
                                txtModel.Text = val.ITM_NM;

                                List<OfflineComplaint> lstBUName = fetchBUName(val.DVSN_CD);

                                foreach (OfflineComplaint valCurr in lstBUName)
                                {
                                    txtBU.Text = valCurr.LastName;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Toast.MakeText(this, "Invalid QR Code, Ensure Valid QR Code!", ToastLength.Long).Show();
                    }
                }
            };
        }

        /// <summary>
        /// Async void so it can be started as a fire-and-forget task. The two-second delay lets the
        /// scanner view open before autofocus is requested.
        /// </summary>
        async void autoFocusCam()
        {
            await Task.Delay(2000);
            scanner.AutoFocus();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Updates are registered on every resume and removed in OnPause, so the activity
            // listens only while it is in the foreground.
            locMgr = GetSystemService(LocationService) as LocationManager;

            if (locMgr.AllProviders.Contains(LocationManager.NetworkProvider) && locMgr.IsProviderEnabled(LocationManager.NetworkProvider))
            {
                // The network provider is used when present and enabled. Updates arrive at most
                // every 2000 ms and after a move of at least 1 metre.
                locMgr.RequestLocationUpdates(LocationManager.NetworkProvider, 2000, 1, this);
            }

            Criteria locationCriteria = new Criteria();
            locationCriteria.Accuracy = Accuracy.Coarse;
            locationCriteria.PowerRequirement = Power.Medium;

            // With every provider off there is no best provider, and no updates are asked for.
            string locationProvider = locMgr.GetBestProvider(locationCriteria, true);
            if (locationProvider != null)
            {
                locMgr.RequestLocationUpdates(locationProvider, 2000, 1, this);
            }
        }

        /// <summary>
        /// Pairs with OnResume. Without it the activity would keep receiving location updates in
        /// the background.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            locMgr.RemoveUpdates(this);
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Keeps only the latest fix, as text. The save stores whatever is held at that moment.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
            LATITUDE = location.Latitude.ToString();
            LONGITUDE = location.Longitude.ToString();
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

        /// <summary>
        /// Every dialog ID gets the same date picker. The latest selectable date is one second
        /// before now, so a bill date can never be in the future, and UpdateDate starts the picker
        /// on today.
        /// </summary>
        protected override Dialog OnCreateDialog(int id)
        {
            DatePickerDialog dialog = new DatePickerDialog(this, HandleDateSet, DateTime.Today.Day, DateTime.Today.Month, DateTime.Today.Year);
            dialog.DatePicker.MaxDate = new Java.Util.Date().Time - 1000;
            dialog.UpdateDate(DateTime.Now.Date);
            return dialog;
        }

        /// <summary>
        /// The "dd-MM-yyyy" layout is required: WarrantyStatus reads the day, month and year back
        /// by fixed character positions 0, 3 and 6. Setting the text also raises TextChanged, which
        /// refreshes the warranty label.
        /// </summary>
        private void HandleDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            _date = e.Date;
            txtBillDate.Text = _date.ToString("dd-MM-yyyy");
        }

        /// <summary>
        /// Fills the product chain from a typed item code. BU, group, type and model are taken from
        /// the last matching item row, then the BU spinner is rebuilt and set, and its ItemSelected
        /// handler cascades through PopulateProdGroup to the lower levels.
        /// </summary>
        private void SearchItemCode_Click(object sender, EventArgs e)
        {
            if (txtItemCode.Text.Trim() == "")
            {
                Toast.MakeText(this, "Please enter Item Code", ToastLength.Long).Show();
                return;
            }

            List<csPT_Model> lstDetails = fetchDetailsOnModelNo(txtItemCode.Text);

            if (lstDetails.Count == 0)
            {
                Toast.MakeText(this, "No product found!", ToastLength.Long).Show();
                return;
            }

            // Only the last row survives when several rows share the item code.
            foreach (csPT_Model val in lstDetails)
            {
                BU = val.DVSN_CD;
                PGValue = val.DIQ_PG_CD;
                PTValue = val.SEGMENT4;
                ModelID = val.ITM_CD;
            }

            // Unlike loadData, the list is cleared first, so repeated searches do not stack
            // duplicate BU entries.
            List<OfflineComplaint> lstBUDetails = fetchBU();
            lstBU.Clear();
            lstBU.Add(new CItem { ID = "0", Values = "Select BU" });

            foreach (OfflineComplaint val in lstBUDetails)
            {
                lstBU.Add(new CItem { ID = val.FirstName, Values = val.LastName });
            }

            ArrayAdapter spinnerArrayAdapterBU = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstBU);
            spinnerArrayAdapterBU.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinnerBU.Adapter = spinnerArrayAdapterBU;

            for (int i = 0; i < spinnerArrayAdapterBU.Count; i++)
            {
                CItem pair = lstBU[i];
                if (BU == pair.ID)
                {
                    spinnerBU.SetSelection(i);
                    break;
                }
            }
        }

        private async Task getDetails()
        {
            // loadData sets views, adapters and toasts, so it runs on the UI thread, after this
            // message lets the progress dialog show.
            await Task.Yield();
            loadData();
        }


        /// <summary>
        /// Fills the header views and the editable fields from the stored complaint row, then
        /// builds the BU, month, year, image-type and failure-reason spinners. It runs once, from
        /// getDetails. Each of the two try blocks shows its own generic toast on failure, so a
        /// missing complaint row still leaves the static spinners usable.
        /// </summary>
        private void loadData()
        {
            TextView txtCompCode = FindViewById<TextView>(Resource.Id.txtCompId);
            TextView txtActiveDt = FindViewById<TextView>(Resource.Id.txtActiveDate);
            TextView txtAssignedDt = FindViewById<TextView>(Resource.Id.txtAssignedDate);
            TextView txtCust = FindViewById<TextView>(Resource.Id.txtCustName);
            TextView txtAddress = FindViewById<TextView>(Resource.Id.txtAddress);
            TextView txtContact = FindViewById<TextView>(Resource.Id.txtContactDetails);
            TextView txtProb = FindViewById<TextView>(Resource.Id.txtProblem);

            try
            {
                // Reads the row for the call ID. Zero rows leave BU, PGValue and the other fields
                // at their "0" defaults, so the product spinners open on their "Select" entries.
                List<clsOfflineComplaintList> lstOfflineComp = fetchComplaintDetails(ComplaintID);

                if (lstOfflineComp.Count > 0)
                {
                    // If more than one row carried the same code, the last one would win. The
                    // stored defect IDs are kept only for preselection, while PrimaryDefect and
                    // the other level values are set by the spinner handlers.
                    foreach (clsOfflineComplaintList val in lstOfflineComp)
                    {
                        txtCompCode.Text = ComplaintID;
                        BU = val.BUSINESSUNITID;
                        PGValue = val.PG_CD;
                        PTValue = val.PRODUCTTYPEID;
                        ModelID = val.ITM_CD;
                        CallType = val.TYPEOFCALL;
                        CustContNo = val.MOBILENUMBER;
                        ClosureID = val.CLOSUREID;
                        txtActiveDt.Text = val.ACTIVEDATE;
                        txtAssignedDt.Text = val.ASSIGNEDDATE;
                        txtCust.Text = val.CUSTOMERNAME;
                        txtAddress.Text = val.ADDRESS;
                        txtContact.Text = val.MOBILENUMBER + "," + val.HOMEPHONE;
                        txtProb.Text = val.PROBLEM;

                        txtItemCode.Text = val.ITM_CD;
                        txtWarrantyNo.Text = val.WarrantyNo;
                        txtBillNo.Text = val.BillNo;
                        txtBillDate.Text = val.BillDate;
                        txtTechRemark.Text = val.TechRemark;
                        txtServiceCharge.Text = val.Amount;

                        strPrimaryDefect = val.PD_ID;
                        strSecondaryDefect = val.SD_ID;
                        strTertiaryDefect = val.TD_ID;
                    }
                }

            }
            catch (Exception)
            {
                Toast.MakeText(this, "Something has gone wrong! Please try after sometime.", ToastLength.Long).Show();
            }

            // lstBU is appended here without clearing, which keeps it correct only because
            // loadData runs once per activity instance.
            try
            {
                List<OfflineComplaint> lstBUDetails = fetchBU();
                // Position 0 is the "Select BU" placeholder with ID "0". Selecting it makes
                // PopulateProdGroup show only its own placeholder.
                lstBU.Add(new CItem { ID = "0", Values = "Select BU" });

                foreach (OfflineComplaint val in lstBUDetails)
                {
                    lstBU.Add(new CItem { ID = val.FirstName, Values = val.LastName });
                }

                ArrayAdapter spinnerArrayAdapterBU = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstBU);
                spinnerArrayAdapterBU.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                spinnerBU.Adapter = spinnerArrayAdapterBU;

                for (int i = 0; i < spinnerArrayAdapterBU.Count; i++)
                {
                    CItem pair = lstBU[i];
                    if (BU == pair.ID)
                    {
                        spinnerBU.SetSelection(i);
                        break;
                    }
                }


            }
            catch (Exception)
            {
                Toast.MakeText(this, "Something has gone wrong! Please try after sometime.", ToastLength.Long).Show();
            }

            // Position 0 "00" means no month has been chosen. The month handler resets to it when
            // the chosen serial date lies in the future.
            strMonth = new[]
            {
                "00",
                "01",
                "02",
                "03",
                "04",
                "05",
                "06",
                "07",
                "08",
                "09",
                "10",
                "11",
                "12"
            };

            ArrayAdapter spinnerArrayAdaptermonth = new ArrayAdapter<string>(this, Resource.Layout.spinner_dropdown_item, strMonth);
            spinnerArrayAdaptermonth.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinnerMonth.Adapter = spinnerArrayAdaptermonth;


            // Two-digit years are expanded as "20" + YearID, so "14" means 2014. Position 0 "00"
            // means no year has been chosen.
            strYear = new[]
            {
                "00",
                "07",
                "08",
                "09",
                "10",
                "11",
                "12",
                "13",
                "14",
                "15",
                "16"
            };

            ArrayAdapter spinnerArrayAdapteryear = new ArrayAdapter<string>(this, Resource.Layout.spinner_dropdown_item, strYear);
            spinnerArrayAdapteryear.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinnerYear.Adapter = spinnerArrayAdapteryear;

            // The IDs are the ImgID values that OnActivityResult maps to blob columns: 1 product,
            // 2 serial number, 3 bill, 4 call slip, 5 warranty card. ID "0" starts no capture.
            lstUploadImg.Add(new CItem { ID = "0", Values = "Select Image for" });
            lstUploadImg.Add(new CItem { ID = "1", Values = "Product Image" });
            lstUploadImg.Add(new CItem { ID = "2", Values = "Product Sr No. Image" });
            lstUploadImg.Add(new CItem { ID = "3", Values = "Bill Image" });
            lstUploadImg.Add(new CItem { ID = "4", Values = "Call Slip Image" });
            lstUploadImg.Add(new CItem { ID = "5", Values = "Warranty Card Image" });

            ArrayAdapter spinnerArrayAdapterlstImg = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstUploadImg);
            spinnerArrayAdapterlstImg.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinnerImageUpload.Adapter = spinnerArrayAdapterlstImg;

            // Used only when the chosen defect pair has failure status 1. Otherwise
            // LoadSaveComplaintDetails overwrites FailureReasonID with that status.
            lstFailureReason.Add(new CItem { ID = "0", Values = "Select Failure Reason" });
            lstFailureReason.Add(new CItem { ID = "1.1", Values = "Quality of Product" });
            lstFailureReason.Add(new CItem { ID = "1.2", Values = "Customer usage related problem" });
            lstFailureReason.Add(new CItem { ID = "1.3", Values = "Installation related problem" });

            ArrayAdapter spinnerArrayAdapterFReason = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstFailureReason);
            spinnerArrayAdapterFReason.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            SpinnerFailureReason.Adapter = spinnerArrayAdapterFReason;
        }

        /// <summary>
        /// Stores a regenerated secret code in CLOSUREID of the local row for the call. Returns 1
        /// on success and 2 when the database step throws. The body runs synchronously inside the
        /// async method.
        /// </summary>
        private async Task<int> UpdateSecretCode(string strCompCode, string strSecretCode)
        {
            int val;
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strUpdateCode = "UPDATE clsOfflineComplaintList Set CLOSUREID = ? WHERE COMPLAINTCODE = ?";
                string[] updateCode = { strSecretCode, strCompCode };
                SQLite.SQLiteCommand updateCodeCommand = db.CreateCommand(strUpdateCode, updateCode);
                updateCodeCommand.ExecuteNonQuery();

                val = 1;
            }
            catch (Exception)
            {
                val = 2;
            }
            return val;
        }

        /// <summary>
        /// Returns every row of OfflineComplaint, whose FirstName and LastName serve as the BU ID
        /// and label. An SQLite error yields an empty list.
        /// </summary>
        private List<OfflineComplaint> fetchBU()
        {
            List<OfflineComplaint> lstDetails = new List<OfflineComplaint>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetches = "SELECT * FROM OfflineComplaint";

                var queryResults = db.Query<OfflineComplaint>(strFetches);

                lstDetails = queryResults.ToList();

                return lstDetails;
            }
            catch (SQLite.SQLiteException)
            {
                return lstDetails;
            }
        }

        /// <summary>
        /// Secondary defects linked to the primary defect through defect_newwrkng. It returns the
        /// rows for the given product group together with the rows whose trimmed pg_cd is '9999';
        /// UNION drops duplicates.
        /// </summary>
        private List<SECONDARY_DEFECT_MASTER> fetchSecondaryDefect(string strPD, string strPG)
        {
            List<SECONDARY_DEFECT_MASTER> lstDetails = new List<SECONDARY_DEFECT_MASTER>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetches = "select sec.* from secondary_defect_master sec, defect_newwrkng stage where STAGE.PRIMARY_DEFECT_ID = ? and STAGE.SECONDARY_DEFECT_ID = SEC.SECONDARY_DEFECT_ID and trim(stage.pg_cd) = ? " +
                                    "UNION " +
                                    "select sec.* from secondary_defect_master sec, defect_newwrkng stage where STAGE.PRIMARY_DEFECT_ID = ? and STAGE.SECONDARY_DEFECT_ID = SEC.SECONDARY_DEFECT_ID and trim(stage.pg_cd) = '9999'";
                // The three values fill the three '?' placeholders in order: primary defect,
                // product group, then primary defect again for the second half of the union.
                string[] strReturn = { strPD, strPG, strPD };
                var queryResults = db.Query<SECONDARY_DEFECT_MASTER>(strFetches, strReturn);

                lstDetails = queryResults.ToList();

                return lstDetails;
            }
            catch (SQLite.SQLiteException)
            {
                return lstDetails;
            }
        }
        /// <summary>
        /// Primary defects whose PG_CD is the given group, joined by UNION with active rows (STATUS
        /// 'A') whose PG_CD is '9999'. The status filter applies only to the second half.
        /// </summary>
        private List<PRIMARY_DEFECT_MASTER> fetchPrimaryDefect(string strPG)
        {
            List<PRIMARY_DEFECT_MASTER> lstDetails = new List<PRIMARY_DEFECT_MASTER>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                // Only the '9999' half filters on STATUS, so every row matching the group itself
                // is returned regardless of status.
                string strFetches = "SELECT * FROM PRIMARY_DEFECT_MASTER where PG_CD in (?) UNION " +
                    "SELECT * FROM PRIMARY_DEFECT_MASTER WHERE PG_CD = ('9999') AND STATUS = 'A'";
                string[] strReturn = { strPG };

                var queryResults = db.Query<PRIMARY_DEFECT_MASTER>(strFetches, strReturn);

                lstDetails = queryResults.ToList();

                return lstDetails;
            }
            catch (SQLite.SQLiteException)
            {
                return lstDetails;
            }
        }

        /// <summary>
        /// Loads the complaint row or rows for one call code. An SQLite error gives an empty list,
        /// which loadData treats like a missing call.
        /// </summary>
        private List<clsOfflineComplaintList> fetchComplaintDetails(string strComplaintNo)
        {
            List<clsOfflineComplaintList> lstDetails = new List<clsOfflineComplaintList>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetchesCom = "SELECT * FROM clsOfflineComplaintList where COMPLAINTCODE = ?";
                string[] strReturn = { strComplaintNo };

                var queryResults = db.Query<clsOfflineComplaintList>(strFetchesCom, strReturn);

                lstDetails = queryResults.ToList();

                return lstDetails;
            }
            catch (SQLite.SQLiteException)
            {
                return lstDetails;
            }
        }
        /// <summary>
        /// Finds the BU display name for a division code, matching the code against the FirstName
        /// column. The QR handler shows the LastName of each match.
        /// </summary>
        private List<OfflineComplaint> fetchBUName(string BUID)
        {
            List<OfflineComplaint> lstDetails = new List<OfflineComplaint>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetchesCom = "SELECT * FROM OfflineComplaint where Firstname = ?";
                string[] strReturn = { BUID };

                var queryResults = db.Query<OfflineComplaint>(strFetchesCom, strReturn);

                lstDetails = queryResults.ToList();

                return lstDetails;
            }
            catch (SQLite.SQLiteException)
            {
                return lstDetails;
            }
        }

        /// <summary>
        /// Product groups of one business unit. Their DIQ_PG_CD_EBS becomes the PGValue that later
        /// queries use.
        /// </summary>
        private List<cdProdGroup> fetchProdGroup(string strBU)
        {
            List<cdProdGroup> lstPGDetails = new List<cdProdGroup>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetches = "SELECT * FROM cdProdGroup where DVSN_CD=?";
                string[] strReturn = { strBU };

                var queryResults = db.Query<cdProdGroup>(strFetches, strReturn);

                lstPGDetails = queryResults.ToList();

                return lstPGDetails;

            }
            catch (SQLite.SQLiteException)
            {
                return lstPGDetails;
            }
        }

        /// <summary>
        /// Serves two levels of the spinner chain. With "PT" it returns distinct SEGMENT4 and TYPE
        /// pairs for the group, minus the excluded types. Otherwise it returns the FG items
        /// (itm_cd, itm_nm) for the type and group. Only the selected columns are filled in the
        /// returned objects.
        /// </summary>
        private List<csPT_Model> fetchProdType_Model(string strBU, string strPG, string strPT, string type)
        {
            List<csPT_Model> lstPTDetails = new List<csPT_Model>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetchesNew;
                // The subquery returns the BU's division code only when a cdProdGroup row links
                // that BU to the group. Without such a row the outer comparison finds nothing and
                // the list is empty.
                if (type == "PT")
                {
                    strFetchesNew = "SELECT DISTINCT SEGMENT4,TYPE FROM csPT_Model where dvsn_cd= (SELECT  dvsn_cd FROM cdProdGroup WHERE DVSN_CD=? and diq_pg_cd_ebs=?) AND DIQ_PG_CD=? and UPPER(type) NOT IN('SPARES','GIFT','ACCESSORIES','NO TYPE','INCOMPLETE PRODUCT')";
                    string[] strReturn = { strBU, strPG, strPG };
                    var queryResults = db.Query<csPT_Model>(strFetchesNew, strReturn);
                    lstPTDetails = queryResults.ToList();
                }
                else
                {
                    // The model query ignores strBU and filters by product type and group only.
                    strFetchesNew = "SELECT itm_cd, itm_nm FROM csPT_Model WHERE SEGMENT4=?  AND DIQ_PG_CD=? and itm_type = 'FG'";
                    string[] strReturn = { strPT, strPG };
                    var queryResults = db.Query<csPT_Model>(strFetchesNew, strReturn);
                    lstPTDetails = queryResults.ToList();
                }

                return lstPTDetails;

            }
            catch (SQLite.SQLiteException)
            {
                return lstPTDetails;
            }
        }

        /// <summary>
        /// All item-master rows for one item code. The QR scanner and the item-code search both
        /// rely on an empty result to reject unknown codes.
        /// </summary>
        private List<csPT_Model> fetchDetailsOnModelNo(string itmcd)
        {
            List<csPT_Model> lstPTDetails = new List<csPT_Model>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetches = "SELECT * FROM csPT_Model where ITM_CD=?";
                string[] strReturn = { itmcd };

                var queryResults = db.Query<csPT_Model>(strFetches, strReturn);

                lstPTDetails = queryResults.ToList();

                return lstPTDetails;

            }
            catch (SQLite.SQLiteException)
            {
                return lstPTDetails;
            }
        }

        /// <summary>
        /// Vendor codes allowed for a model. spinnerModel_ItemSelected lists them after the fixed
        /// "X999" entry.
        /// </summary>
        private List<clsVendorNo> fetchVendorNo(string strModel)
        {
            List<clsVendorNo> lstVendorDetails = new List<clsVendorNo>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetches = "SELECT VENDOR_SITE_CODE_ALT FROM clsVendorNo WHERE ITM_CD=?";
                string[] strReturn = { strModel };

                var queryResults = db.Query<clsVendorNo>(strFetches, strReturn);

                lstVendorDetails = queryResults.ToList();

                return lstVendorDetails;

            }
            catch (SQLite.SQLiteException)
            {
                return lstVendorDetails;
            }
        }

        /// <summary>
        /// Tertiary defects linked to a secondary defect. It returns the rows for the given group
        /// together with the rows whose trimmed PG_CD is '9999'; both link columns are trimmed
        /// before comparing.
        /// </summary>
        private List<TERTIARY_DEFECT_MASTER> fetchTertiaryDefect(string strSecondaryDefect, string strPGCD)
        {
            List<TERTIARY_DEFECT_MASTER> lstDetails = new List<TERTIARY_DEFECT_MASTER>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetches = "SELECT MAST.* FROM TERTIARY_DEFECT_MASTER MAST, TERT_SEC_DEFECT_LINK DEFECT " +
                    " WHERE DEFECT.TERTIARY_DEFECT_ID = MAST.TERTIARY_DEFECT_ID AND TRIM(DEFECT.SECONDARY_DEFECT_ID) = ? AND TRIM(DEFECT.PG_CD) = ? " +
                    "UNION " +
                    "SELECT MAST.* FROM TERTIARY_DEFECT_MASTER MAST, TERT_SEC_DEFECT_LINK DEFECT " +
                    " WHERE DEFECT.TERTIARY_DEFECT_ID = MAST.TERTIARY_DEFECT_ID AND TRIM(DEFECT.SECONDARY_DEFECT_ID) = ? AND TRIM(DEFECT.PG_CD) = '9999'";

                string[] strReturn = { strSecondaryDefect, strPGCD, strSecondaryDefect };

                var queryResults = db.Query<TERTIARY_DEFECT_MASTER>(strFetches, strReturn);

                lstDetails = queryResults.ToList();

                return lstDetails;
            }
            catch (SQLite.SQLiteException)
            {
                return lstDetails;
            }
        }

        /// <summary>
        /// Returns every local complaint with FLAG '1'. LoadSaveComplaintDetails sets that flag on
        /// save, so the result holds all calls saved here and not yet synced, not just the current
        /// one.
        /// </summary>
        private List<clsOfflineComplaintList> fetchResolvedComplaint(string strComplaintNo)
        {
            List<clsOfflineComplaintList> lstDetails = new List<clsOfflineComplaintList>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetchesCom = "SELECT * FROM clsOfflineComplaintList where FLAG = '1'";
                string[] strReturn = { strComplaintNo };

                var queryResults = db.Query<clsOfflineComplaintList>(strFetchesCom, strReturn);

                lstDetails = queryResults.ToList();

                return lstDetails;
            }
            catch (Exception)
            {
                return lstDetails;
            }
        }

        /// <summary>
        /// Technician, device and location rows recorded for a call. The sync uploads them when the
        /// server has none for that call.
        /// </summary>
        private List<clsTechDetails> fetchTechCompDetails(string strComplaintNo)
        {
            List<clsTechDetails> lstDetails = new List<clsTechDetails>();
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strFetchesCom = "SELECT * FROM clsTechDetails where COMPLAINTCODE = ?";
                string[] strReturn = { strComplaintNo };

                var queryResults = db.Query<clsTechDetails>(strFetchesCom, strReturn);

                lstDetails = queryResults.ToList();

                return lstDetails;
            }
            catch (Exception)
            {
                return lstDetails;
            }
        }

        /// <summary>
        /// Reads issue_id for a secondary and tertiary defect pair. Any exception gives 0. The
        /// tertiary handler shows the failure-reason panel only when the result is 1.
        /// </summary>
        private int GetProdFailureStatus(string strSecDefect, string strTertDefect)
        {
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strProdFailureStatus = "SELECT issue_id FROM TERT_SEC_DEFECT_LINK where SECONDARY_DEFECT_ID = ? and TERTIARY_DEFECT_ID = ?";
                string[] strReturn = { strSecDefect, strTertDefect };

                return db.ExecuteScalar<int>(strProdFailureStatus, strReturn);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Maps a vendor site ID from a QR code to its alternate vendor code. The scanner treats a
        /// null result as no match. An exception returns "0", which the update check later rejects
        /// as an incorrect serial.
        /// </summary>
        private string GetVendorDetails(string strVendorSiteID)
        {
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strVendorNo = "select vendor_site_code_alt  from ap_supplier_sites_all where vendor_site_id = ?";
                string[] strReturn = { strVendorSiteID };

                return db.ExecuteScalar<string>(strVendorNo, strReturn);
            }
            catch (Exception)
            {
                return "0";
            }
        }

        /// <summary>
        /// Returns the model's WARRANTY value as text, or "0" on an exception. WarrantyStatus
        /// converts it to months.
        /// </summary>
        private string GetWarrantyDetails(string strItmCode)
        {
            try
            {
                using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                string strWarrantyMonth = "select WARRANTY from cspt_model where itm_cd = ?";
                string[] strReturn = { strItmCode };

                return db.ExecuteScalar<string>(strWarrantyMonth, strReturn);
            }
            catch (Exception)
            {
                return "0";
            }
        }
        /// <summary>
        /// The chosen BU drives the product-group list. Picking the placeholder sets BU to "0",
        /// which empties the lower levels once their handlers run.
        /// </summary>
        private void spinnerBU_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            BU = lstBU.ElementAt(e.Position).ID;
            PopulateProdGroup();
        }

        /// <summary>
        /// Rebuilding the product types also rebuilds the primary defects, since both depend on
        /// PGValue.
        /// </summary>
        private void spinnerProdGroup_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            PGValue = lstSpinnerProdGroup.ElementAt(e.Position).ID;
            PopulateProdType();
        }

        private void spinnerProdType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            PTValue = lstSpinnerProdType.ElementAt(e.Position).ID;
            PopulateModel();
        }

        /// <summary>
        /// Rebuilds the vendor list and reloads the warranty months for a real model. The
        /// placeholder leaves both unchanged.
        /// </summary>
        private void spinnerModel_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            ModelID = lstSpinnerModel.ElementAt(e.Position).ID;

            if (ModelID != "0")
            {
                List<clsVendorNo> lstVNo = fetchVendorNo(ModelID);

                lstVendorNo.Clear();
                // "X999" always comes first, so the vendor spinner starts on it and VendorNumber
                // becomes "X999" unless another vendor is picked.
                lstVendorNo.Add(new CItem { ID = "X999", Values = "X999" });


                foreach (clsVendorNo val in lstVNo)
                {
                    lstVendorNo.Add(new CItem { ID = val.VENDOR_SITE_CODE_ALT, Values = val.VENDOR_SITE_CODE_ALT });
                }

                ArrayAdapter spinnerArrayAdapterVendorNo = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstVendorNo);
                spinnerArrayAdapterVendorNo.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                spinnerVendor.Adapter = spinnerArrayAdapterVendorNo;

                // Changing the model changes the warranty period, but the warranty label is
                // recomputed only on the next bill-date, month or year change.
                WarrantyMonths = GetWarrantyDetails(ModelID);
            }
        }

        /// <summary>
        /// Rebuilds the secondary defects for the chosen primary defect and product group, then
        /// preselects the stored secondary ID when it appears in the new list. Selecting the
        /// placeholder leaves the old secondary list in place.
        /// </summary>
        private void spinnerPrimaryDefect_Itemselected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            PrimaryDefect = lstPrimarySpinnerDefect.ElementAt(e.Position).ID;
            try
            {
                if (PrimaryDefect != "0" && PrimaryDefect != null)
                {
                    List<SECONDARY_DEFECT_MASTER> lst = fetchSecondaryDefect(PrimaryDefect, PGValue);

                    lstSecSpinnerDefect.Clear();
                    lstSecSpinnerDefect.Add(new CItem { ID = "0", Values = "Select Secondary Defect" });

                    foreach (SECONDARY_DEFECT_MASTER val in lst)
                    {
                        lstSecSpinnerDefect.Add(new CItem { ID = val.SECONDARY_DEFECT_ID, Values = val.SECONDARY_DEFECT_NAME });
                    }

                    ArrayAdapter spinnerArrayAdapter = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstSecSpinnerDefect);
                    spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    spinnerSecondaryDefect.Adapter = spinnerArrayAdapter;

                    // Once selected, the stored ID raises the secondary handler, which in turn
                    // rebuilds and preselects the tertiary level.
                    if (strSecondaryDefect != "")
                    {

                        for (int i = 0; i < spinnerArrayAdapter.Count; i++)
                        {
                            CItem pair = lstSecSpinnerDefect[i];
                            if (strSecondaryDefect == pair.ID)
                            {
                                spinnerSecondaryDefect.SetSelection(i);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                Toast.MakeText(this, "Something went wrong! Please try after sometime.", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Same pattern one level down: tertiary defects for the secondary defect and PGValue, with
        /// the stored tertiary ID preselected when present.
        /// </summary>
        private void spinnerSecondaryDefect_Itemselected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            SecondaryDefect = lstSecSpinnerDefect.ElementAt(e.Position).ID;

            try
            {
                if (SecondaryDefect != "0")
                {
                    List<TERTIARY_DEFECT_MASTER> lstTD = fetchTertiaryDefect(SecondaryDefect, PGValue);

                    lstTertiarySpinnerDefect.Clear();
                    lstTertiarySpinnerDefect.Add(new CItem { ID = "0", Values = "Select Tertiary Defect" });

                    foreach (TERTIARY_DEFECT_MASTER val in lstTD)
                    {
                        lstTertiarySpinnerDefect.Add(new CItem { ID = val.TERTIARY_DEFECT_ID, Values = val.TERTIARY_DEFECT_NAME });
                    }

                    ArrayAdapter spinnerArrayAdapter = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstTertiarySpinnerDefect);
                    spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    spinnerTeriaryDefect.Adapter = spinnerArrayAdapter;

                    if (strTertiaryDefect != "")
                    {
                        for (int i = 0; i < spinnerArrayAdapter.Count; i++)
                        {
                            CItem pair = lstTertiarySpinnerDefect[i];
                            if (strTertiaryDefect == pair.ID)
                            {
                                spinnerTeriaryDefect.SetSelection(i);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                Toast.MakeText(this, "Something has gone wrong! Please try after sometime.", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Only a complete pair is looked up. The failure-reason panel shows when the pair's status
        /// is 1 and hides otherwise.
        /// </summary>
        private void spinnerTertiaryDefect_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            TertiaryDefect = lstTertiarySpinnerDefect.ElementAt(e.Position).ID;
            try
            {
                if (SecondaryDefect != "0" && TertiaryDefect != "0")
                {
                    FailureStatus = GetProdFailureStatus(SecondaryDefect, TertiaryDefect);

                    // FailureStatus keeps the last looked-up value even if a level is later set
                    // back to its placeholder.
                    if (FailureStatus == 1)
                    {
                        linearLayoutFailureReason.Visibility = ViewStates.Visible;
                    }
                    else
                    {

                        linearLayoutFailureReason.Visibility = ViewStates.Gone;
                    }
                }

            }
            catch (Exception)
            {
                Toast.MakeText(this, "Something has gone wrong! Please try after sometime.", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// The spinner only shows codes for the current model plus "X999", so VendorNumber always
        /// matches one of those codes.
        /// </summary>
        private void spinnerVendor_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            VendorNumber = lstVendorNo.ElementAt(e.Position).ID;
        }
        /// <summary>
        /// Stores the chosen month and, once the year is also set, validates the serial date and
        /// refreshes the warranty label. spinnerYear_ItemSelected mirrors this with the roles of
        /// month and year swapped.
        /// </summary>
        private void spinnerMonth_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spinner = (Spinner)sender;

                MnthID = spinner.GetItemAtPosition(e.Position).ToString();

                if (MnthID != "00" && YearID != "00")
                {
                    // The date is built as "MM-01-20YY" and parsed with the invariant culture,
                    // which reads it month first. "03" with "14" gives 1 March 2014, which must
                    // not be later than clsCommon.currDate.
                    if (Convert.ToDateTime(MnthID + "-01-20" + YearID, CultureInfo.InvariantCulture) > Convert.ToDateTime(clsCommon.currDate, CultureInfo.InvariantCulture))
                    {
                        Toast.MakeText(this, "Please select valid Sr. No", ToastLength.Long).Show();
                        // Resetting to position 0 raises this handler again with "00", so the date
                        // check is skipped and the previous warranty label stays.
                        spinner.SetSelection(0);
                    }
                    else
                    {
                        string strStatus = WarrantyStatus();
                        if (strStatus == "YES")
                        {
                            txtProdUnderWarranty.SetTextColor(Android.Graphics.Color.ForestGreen);
                        }
                        else if (strStatus == "NO")
                        {
                            txtProdUnderWarranty.SetTextColor(Android.Graphics.Color.IndianRed);
                        }
                        else
                        {
                            txtProdUnderWarranty.SetTextColor(Android.Graphics.Color.Black);
                        }

                        txtProdUnderWarranty.Text = strStatus;
                    }
                }
            }
            catch (Exception Ex)
            {
                Toast.MakeText(this, Ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Stores the chosen year and runs the same date check and warranty refresh as the month
        /// handler.
        /// </summary>
        private void spinnerYear_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                Spinner spinner = (Spinner)sender;
                YearID = spinner.GetItemAtPosition(e.Position).ToString();

                if (MnthID != "00" && YearID != "00")
                {
                    if (Convert.ToDateTime(MnthID + "-01-20" + YearID, CultureInfo.InvariantCulture) > Convert.ToDateTime(clsCommon.currDate, CultureInfo.InvariantCulture))
                    {
                        Toast.MakeText(this, "Please select valid Sr. No", ToastLength.Long).Show();
                        spinner.SetSelection(0);
                    }
                    else
                    {
                        string strStatus = WarrantyStatus();
                        if (strStatus == "YES")
                        {
                            txtProdUnderWarranty.SetTextColor(Android.Graphics.Color.ForestGreen);
                        }
                        else if (strStatus == "NO")
                        {
                            txtProdUnderWarranty.SetTextColor(Android.Graphics.Color.IndianRed);
                        }
                        else
                        {
                            txtProdUnderWarranty.SetTextColor(Android.Graphics.Color.Black);
                        }

                        txtProdUnderWarranty.Text = strStatus;
                    }
                }
            }
            catch (Exception Ex)
            {
                Toast.MakeText(this, Ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Stored as the text ID ("1.1", "1.2" or "1.3") and saved only when the failure status is
        /// 1.
        /// </summary>
        private void SpinnerFailureReason_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            FailureReasonID = lstFailureReason.ElementAt(e.Position).ID;
        }
        /// <summary>
        /// Choosing any image type starts the camera straight away. ImgID stays set so
        /// OnActivityResult knows which column the photo belongs in.
        /// </summary>
        private void spinnerImgUpload_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            ImgID = lstUploadImg.ElementAt(e.Position).ID;

            if (ImgID == "0")
            {
                return;
            }

            TakeAPicture(sender, e);

        }

        /// <summary>
        /// Handles only successful camera results and does not check requestCode. ImgID chooses the
        /// image view, the blob column and the flag to set. Any exception is rethrown.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {


            if (resultCode == Android.App.Result.Ok)
            {
                try
                {
                    base.OnActivityResult(requestCode, resultCode, data);

                    // Make the captured picture known to the media scanner
                    Intent mediaScanIntent = new Intent(Android.Content.Intent.ActionMediaScannerScanFile);
                    // The camera app wrote the photo to clsCommon._file, the path that
                    // TakeAPicture passed in ExtraOutput.
                    var contentUri = Android.Net.Uri.FromFile(clsCommon._file);

                    mediaScanIntent.SetData(contentUri);
                    this.SendBroadcast(mediaScanIntent);

                    // Get device dimensions
                    int height = Resources.DisplayMetrics.HeightPixels;
                    int width = Resources.DisplayMetrics.WidthPixels;

                    // Load the bitmap
                    clsCommon.bitmap = BitmapHelpers.LoadAndResizeBitmap(clsCommon._file.Path, width, height);

                    using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);

                    // Each branch scales the photo to 500×700, shows it, compresses it to JPEG at
                    // quality 30, and writes the bytes into one column of the complaint row. The
                    // bytes are bound to @P1 and the call code to @P2.
                    if (ImgID == "1")
                    {
                        ImageView imageView = FindViewById<ImageView>(Resource.Id.imageViewProdPhoto);

                        // The fixed 500×700 size ignores the photo's aspect ratio, so every stored
                        // image has the same dimensions.
                        Bitmap resizedbitmapsno = Bitmap.CreateScaledBitmap(clsCommon.bitmap, 500, 700, true);
                        imageView.SetImageBitmap(resizedbitmapsno);


                        using (MemoryStream stream = new MemoryStream())
                        {
                            // Quality 30 keeps the blob small, since the same bytes are later sent
                            // in one service call per image.
                            resizedbitmapsno.Compress(Bitmap.CompressFormat.Jpeg, 30, stream);
                            byte[] yourbytes = stream.ToArray();
                            try
                            {
                                SQLite.SQLiteCommand updateCommand = db.CreateCommand("UPDATE clsOfflineComplaintList Set ProdImg = @P1 WHERE COMPLAINTCODE = @P2", ComplaintID);

                                updateCommand.Bind("@P1", yourbytes);
                                updateCommand.Bind("@P2", ComplaintID);

                                updateCommand.ExecuteNonQuery();
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                    else if (ImgID == "2")
                    {
                        // Setting the flag here satisfies the serial-photo check in the update
                        // button.
                        clsCommon.strimgSrNoFlag = "1";
                        ImageView imageView = FindViewById<ImageView>(Resource.Id.imageViewProdSrPhoto);

                        Bitmap resizedbitmapsno = Bitmap.CreateScaledBitmap(clsCommon.bitmap, 500, 700, true);
                        imageView.SetImageBitmap(resizedbitmapsno);
                        using (MemoryStream stream = new MemoryStream())
                        {
                            resizedbitmapsno.Compress(Bitmap.CompressFormat.Jpeg, 30, stream);
                            byte[] yourbytes = stream.ToArray();
                            try
                            {

                                SQLite.SQLiteCommand updateCommand = db.CreateCommand("UPDATE clsOfflineComplaintList Set SRNoImg = @P1 WHERE COMPLAINTCODE = @P2", ComplaintID);

                                updateCommand.Bind("@P1", yourbytes);
                                updateCommand.Bind("@P2", ComplaintID);

                                updateCommand.ExecuteNonQuery();
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                    else if (ImgID == "3")
                    {
                        // Setting the flag here satisfies the second photo check in the update
                        // button, the same one a warranty-card photo satisfies.
                        clsCommon.strimgWarrantyCardFlag = "1";
                        ImageView imageView = FindViewById<ImageView>(Resource.Id.imageViewProdBill);

                        Bitmap resizedbitmapsno = Bitmap.CreateScaledBitmap(clsCommon.bitmap, 500, 700, true);
                        imageView.SetImageBitmap(resizedbitmapsno);
                        using (MemoryStream stream = new MemoryStream())
                        {
                            resizedbitmapsno.Compress(Bitmap.CompressFormat.Jpeg, 30, stream);
                            byte[] yourbytes = stream.ToArray();
                            try
                            {

                                SQLite.SQLiteCommand updateCommand = db.CreateCommand("UPDATE clsOfflineComplaintList Set BillImg = @P1 WHERE COMPLAINTCODE = @P2", ComplaintID);

                                updateCommand.Bind("@P1", yourbytes);
                                updateCommand.Bind("@P2", ComplaintID);

                                updateCommand.ExecuteNonQuery();
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                    else if (ImgID == "4")
                    {
                        ImageView imageView = FindViewById<ImageView>(Resource.Id.imageViewCallSlip);

                        Bitmap resizedbitmapsno = Bitmap.CreateScaledBitmap(clsCommon.bitmap, 500, 700, true);
                        imageView.SetImageBitmap(resizedbitmapsno);
                        using (MemoryStream stream = new MemoryStream())
                        {
                            resizedbitmapsno.Compress(Bitmap.CompressFormat.Jpeg, 30, stream);
                            byte[] yourbytes = stream.ToArray();
                            try
                            {

                                SQLite.SQLiteCommand updateCommand = db.CreateCommand("UPDATE clsOfflineComplaintList Set CallSlipImg = @P1 WHERE COMPLAINTCODE = @P2", ComplaintID);

                                updateCommand.Bind("@P1", yourbytes);

                                updateCommand.Bind("@P2", ComplaintID);

                                updateCommand.ExecuteNonQuery();
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                    else if (ImgID == "5")
                    {
                        // A warranty-card photo sets the same flag as a bill photo.
                        clsCommon.strimgWarrantyCardFlag = "1";
                        ImageView imageView = FindViewById<ImageView>(Resource.Id.imageViewWarrantyPhoto);

                        Bitmap resizedbitmapsno = Bitmap.CreateScaledBitmap(clsCommon.bitmap, 500, 700, true);
                        imageView.SetImageBitmap(resizedbitmapsno);
                        using (MemoryStream stream = new MemoryStream())
                        {
                            resizedbitmapsno.Compress(Bitmap.CompressFormat.Jpeg, 30, stream);
                            byte[] yourbytes = stream.ToArray();
                            try
                            {

                                SQLite.SQLiteCommand updateCommand = db.CreateCommand("UPDATE clsOfflineComplaintList Set WarrantyImg = @P1 WHERE COMPLAINTCODE = @P2", ComplaintID);

                                updateCommand.Bind("@P1", yourbytes);
                                updateCommand.Bind("@P2", ComplaintID);

                                updateCommand.ExecuteNonQuery();
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                    // Asks the runtime to collect the large bitmaps made above before the next
                    // capture.
                    GC.Collect();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates the "CallImages" folder under the public Pictures directory if it is missing and
        /// keeps it in clsCommon._dir for TakeAPicture.
        /// </summary>
        private void CreateDirectoryForPictures()
        {
            clsCommon._dir = new Java.IO.File(
                Android.OS.Environment.GetExternalStoragePublicDirectory(
                    Android.OS.Environment.DirectoryPictures), "CallImages");
            if (!clsCommon._dir.Exists())
            {
                clsCommon._dir.Mkdirs();
            }
        }

        /// <summary>
        /// True when at least one activity handles the image-capture intent. Only then is the
        /// picture directory prepared.
        /// </summary>
        private bool IsThereAnAppToTakePictures()
        {
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            IList<Android.Content.PM.ResolveInfo> availableActivities =
                this.PackageManager.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);
            return availableActivities != null && availableActivities.Count > 0;
        }

        /// <summary>
        /// Starts the camera app to write a photo to a known file. It also reveals the thumbnail
        /// row for the chosen type: types 1–3 use the first row and types 4–5 the second.
        /// </summary>
        private void TakeAPicture(object sender, EventArgs eventArgs)
        {
            try
            {
                Intent intent = new Intent(MediaStore.ActionImageCapture);

                // Names the file after the image type and call, so a second capture of the same
                // type for the same call, for example "2_<call>", targets the same path.
                string FileNo = ImgID + "_" + ComplaintID;

                LinearLayout linearLayoutPictureFirstRow = FindViewById<LinearLayout>(Resource.Id.linearLayoutPictureFirstRow);
                LinearLayout linearLayoutPictureSecondRow = FindViewById<LinearLayout>(Resource.Id.linearLayoutPictureSecondRow);


                if (ImgID == "1" || ImgID == "2" || ImgID == "3")
                {
                    linearLayoutPictureFirstRow.Visibility = ViewStates.Visible;
                }
                else if (ImgID == "4" || ImgID == "5")
                {
                    linearLayoutPictureSecondRow.Visibility = ViewStates.Visible;
                }


                // clsCommon._file is static, and OnActivityResult reads the same path back after
                // the camera returns.
                clsCommon._file = new Java.IO.File(clsCommon._dir, string.Format(FileNo + ".jpeg", Guid.NewGuid()));

                intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(clsCommon._file));

                // Request code 1. The result arrives in OnActivityResult.
                StartActivityForResult(intent, 1);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Moves the database and network work off the UI thread. The update button awaits the
        /// result code.
        /// </summary>
        private async Task<int> UpdateComplaintDetails()
        {
            return await Task.Run(() => LoadSaveComplaintDetails());
        }

        /// <summary>
        /// Doubles single quotes for the quoted literals in the server queries below: "AB'1"
        /// becomes "AB''1". Null stays null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Validates the secret code, saves the complaint locally and records technician data. When
        /// online it then syncs every resolved call. Returns 3 when the code does not match, 2 when
        /// the local save throws, and 1 otherwise. A sync failure only shows a toast and keeps the
        /// result at 1.
        /// </summary>
        private int LoadSaveComplaintDetails()
        {
            int intResult = 0;
            try
            {
                ////////////// Update complaint details in local database ///////////////////////////////////
                if (txtSecretCode.Text.Trim() == "")
                {
                    // An empty code still saves, with closure status "0".
                    ClosureStatus = "0";
                    intResult = 0;
                }
                else
                {
                    // The comparison is exact and case-sensitive against ClosureID, which the
                    // Generate button may have replaced.
                    if (txtSecretCode.Text == ClosureID)
                    {
                        ClosureStatus = "1";
                        intResult = 0;
                    }
                    else
                    {
                        // Code 3 skips every write below, so a wrong code leaves the stored row
                        // untouched.
                        intResult = 3;
                    }
                }
                if (intResult == 0)
                {
                    using SQLite.SQLiteConnection db = new SQLite.SQLiteConnection(clsCommon.dbpath);
                    // The timestamp is local time, plus one hour while daylight saving time is in
                    // effect.
                    DateTime date = DateTime.Now;
                    DateTime newTime = date.ToLocalTime();
                    if (DateTime.Now.IsDaylightSavingTime())
                    {
                        newTime = newTime.AddHours(1);
                    }
                    // 12-hour format with an AM/PM marker, for example "05-Mar-2014 02:30:00 PM".
                    // It is stored both in SOFTCLOSUREDATE and in the technician record.
                    string dateStr = newTime.ToString("dd-MMM-yyyy hh:mm:ss tt");

                    // A failure reason chosen by the user is kept only when the status is 1. For
                    // any other status the status number itself, such as "0", is saved.
                    if (FailureStatus != 1)
                    {
                        FailureReasonID = FailureStatus.ToString();
                    }

                    // Flag "1" marks the row as resolved locally, which is what
                    // fetchResolvedComplaint selects for syncing. The values below fill the
                    // placeholders in order, ending with the call code in the WHERE clause.
                    string strSQLCode = "UPDATE clsOfflineComplaintList Set Flag = ?, BUSINESSUNITID = ?, PG_CD = ?,PRODUCTTYPEID = ?, ITM_CD= ?, PRODUCTSRNO = ?, WarrantyNo= ?, BillNo= ?," +
                        "BillDate = ?, TechRemark= ?, Amount= ?, CLOSUREIDSTATUS = ?, SOFTCLOSUREDATE = ?, FAILURE_REASON = ?,PD_ID = ?, SD_ID = ?, TD_ID = ?, QRCODE_FLAG = ? WHERE COMPLAINTCODE = ?";
                    string[] insertCode = { "1", BU, PGValue, PTValue, ModelID, ProdSrNo, txtWarrantyNo.Text, txtBillNo.Text,
                                            txtBillDate.Text, txtTechRemark.Text, txtServiceCharge.Text, ClosureStatus,dateStr , FailureReasonID, PrimaryDefect, SecondaryDefect, TertiaryDefect, QRCODEFLAG , ComplaintID};
                    SQLite.SQLiteCommand insertOfflineCodeCommand = db.CreateCommand(strSQLCode, insertCode);
                    insertOfflineCodeCommand.ExecuteNonQuery();

                    // Missing device or location values are saved as "NA" instead of null.
                    if (string.IsNullOrEmpty(IMEI))
                    {
                        IMEI = "NA";
                    }
                    if (string.IsNullOrEmpty(TechPhoneNo))
                    {
                        TechPhoneNo = "NA";
                    }
                    if (string.IsNullOrEmpty(LATITUDE))
                    {
                        LATITUDE = "NA";
                    }
                    if (string.IsNullOrEmpty(LONGITUDE))
                    {
                        LONGITUDE = "NA";
                    }
                    // A new technician row is inserted on every successful save, so saving the
                    // same call twice locally leaves two rows for it.
                    string strInsertCompTechDetails = "INSERT INTO clsTechDetails(COMPLAINTCODE,TECHNICIANID,IMEI,PHONENO,LATITUDE,LONGITUDE,UPDATEDATE) VALUES (?,?,?,?,?,?,?)";
                    string[] insertCompTech = { ComplaintID, clsCommon.TechID, IMEI, TechPhoneNo, LATITUDE, LONGITUDE, dateStr };
                    SQLite.SQLiteCommand insertCompTechCommand = db.CreateCommand(strInsertCompTechDetails, insertCompTech);
                    insertCompTechCommand.ExecuteNonQuery();

                    // From here on the call counts as saved, whatever happens during the sync.
                    intResult = 1;

                    //////////////////// Update complaints to Server if Online //////////////////////
                    if (Online)
                    {

                        try
                        {
                            // Syncs every locally resolved call, including any saved earlier while
                            // offline, not just the one on screen.
                            List<clsOfflineComplaintList> lstResolvedComp = fetchResolvedComplaint("");

                            if (lstResolvedComp.Count > 0)
                            {
                                foreach (clsOfflineComplaintList val in lstResolvedComp)
                                {
                                    // Each call's images are sent under this code.
                                    string SyncedCompCode = val.COMPLAINTCODE;

                                    PELROTRA.UpdateOfflineComplaint(val.COMPLAINTCODE, val.BUSINESSUNITID, val.PG_CD, val.PRODUCTTYPEID, val.ITM_CD, val.PD_ID, val.SD_ID, val.TD_ID, val.WarrantyNo, val.BillNo, val.BillDate, val.TechRemark, val.Amount, val.CLOSUREIDSTATUS, val.SOFTCLOSUREDATE, val.PRODUCTSRNO, val.FAILURE_REASON, val.QRCODE_FLAG);

                                    // Technician details are sent only when the server has no row
                                    // for the call yet. All local rows for the call are sent in
                                    // that case.
                                    DataSet dsCompTechDetails = PELROTRA.CustomFetchQuery("SELECT * FROM pelrotra_complainttech_details WHERE COMPLAINTCODE = '" + SqlEscape(val.COMPLAINTCODE) + "'");

                                    // An empty table means no technician details exist on the
                                    // server, so the local ones are inserted.
                                    if (dsCompTechDetails.Tables.Count > 0 && dsCompTechDetails.Tables[0].Rows.Count <= 0)
                                    {
                                        // Insert Technician IMEI Nos , Phone , latitude & longitude    
                                        List<clsTechDetails> lstConfirmCompDetails = fetchTechCompDetails(val.COMPLAINTCODE);
                                        if (lstConfirmCompDetails.Count > 0)
                                        {
                                            foreach (clsTechDetails valConfirm in lstConfirmCompDetails)
                                            {
                                                PELROTRA.InsertTechCallDetails(valConfirm.COMPLAINTCODE, valConfirm.TECHNICIANID, valConfirm.IMEI, valConfirm.PHONENO, valConfirm.LATITUDE, valConfirm.LONGITUDE);
                                            }
                                        }
                                    }

                                    if (val.ProdImg != null && val.ProdImg.Length > 0)
                                    {
                                        // For each image type present, the image row for the call
                                        // is updated if it exists and inserted if not. A row
                                        // inserted by one image type is updated by the later ones.
                                        DataSet dsImage = PELROTRA.CustomFetchQuery("SELECT * FROM PELROTRA_PRODUCTIMAGES WHERE COMPLAINTID = '" + SqlEscape(val.COMPLAINTCODE) + "'");

                                        if (dsImage.Tables.Count > 0)
                                        {
                                            if (dsImage.Tables[0].Rows.Count > 0)
                                            {
                                                // The service binds the call code and the blob to
                                                // the named parameters.
                                                PELROTRA.UploadImages("UPDATE PELROTRA_PRODUCTIMAGES SET PRODUCTIMAGES=:ProdImage WHERE COMPLAINTID = :ComplaintID", SyncedCompCode, val.ProdImg);
                                            }
                                            else
                                            {
                                                PELROTRA.UploadImages("INSERT INTO PELROTRA_PRODUCTIMAGES(COMPLAINTID,PRODUCTIMAGES) VALUES (:ComplaintID,:ProdImage)", SyncedCompCode, val.ProdImg);
                                            }
                                        }
                                    }

                                    if (val.SRNoImg != null && val.SRNoImg.Length > 0)
                                    {
                                        DataSet dsImage = PELROTRA.CustomFetchQuery("SELECT * FROM PELROTRA_PRODUCTIMAGES WHERE COMPLAINTID = '" + SqlEscape(val.COMPLAINTCODE) + "'");

                                        if (dsImage.Tables.Count > 0)
                                        {
                                            if (dsImage.Tables[0].Rows.Count > 0)
                                            {
                                                PELROTRA.UploadImages("UPDATE PELROTRA_PRODUCTIMAGES SET SERIALNOIMAGE=:ProdImage WHERE COMPLAINTID = :ComplaintID", SyncedCompCode, val.SRNoImg);
                                            }
                                            else
                                            {
                                                PELROTRA.UploadImages("INSERT INTO PELROTRA_PRODUCTIMAGES(COMPLAINTID,SERIALNOIMAGE) VALUES (:ComplaintID,:ProdImage)", SyncedCompCode, val.SRNoImg);
                                            }
                                        }
                                    }

                                    if (val.BillImg != null && val.BillImg.Length > 0)
                                    {
                                        DataSet dsImage = PELROTRA.CustomFetchQuery("SELECT * FROM PELROTRA_PRODUCTIMAGES WHERE COMPLAINTID = '" + SqlEscape(val.COMPLAINTCODE) + "'");

                                        if (dsImage.Tables.Count > 0)
                                        {
                                            if (dsImage.Tables[0].Rows.Count > 0)
                                            {
                                                PELROTRA.UploadImages("UPDATE PELROTRA_PRODUCTIMAGES SET BILLCOPYIMAGE=:ProdImage WHERE COMPLAINTID = :ComplaintID", SyncedCompCode, val.BillImg);
                                            }
                                            else
                                            {
                                                PELROTRA.UploadImages("INSERT INTO PELROTRA_PRODUCTIMAGES(COMPLAINTID,BILLCOPYIMAGE) VALUES (:ComplaintID,:ProdImage)", SyncedCompCode, val.BillImg);
                                            }
                                        }
                                    }

                                    if (val.CallSlipImg != null && val.CallSlipImg.Length > 0)
                                    {
                                        DataSet dsImage = PELROTRA.CustomFetchQuery("SELECT * FROM PELROTRA_PRODUCTIMAGES WHERE COMPLAINTID = '" + SqlEscape(val.COMPLAINTCODE) + "'");

                                        if (dsImage.Tables.Count > 0)
                                        {
                                            if (dsImage.Tables[0].Rows.Count > 0)
                                            {
                                                PELROTRA.UploadImages("UPDATE PELROTRA_PRODUCTIMAGES SET CALLSLIPIMAGE=:ProdImage WHERE COMPLAINTID = :ComplaintID", SyncedCompCode, val.CallSlipImg);
                                            }
                                            else
                                            {
                                                PELROTRA.UploadImages("INSERT INTO PELROTRA_PRODUCTIMAGES(COMPLAINTID,CALLSLIPIMAGE) VALUES (:ComplaintID,:ProdImage)", SyncedCompCode, val.CallSlipImg);
                                            }
                                        }
                                    }

                                    if (val.WarrantyImg != null && val.WarrantyImg.Length > 0)
                                    {
                                        DataSet dsImage = PELROTRA.CustomFetchQuery("SELECT * FROM PELROTRA_PRODUCTIMAGES WHERE COMPLAINTID = '" + SqlEscape(val.COMPLAINTCODE) + "'");

                                        if (dsImage.Tables.Count > 0)
                                        {
                                            if (dsImage.Tables[0].Rows.Count > 0)
                                            {
                                                PELROTRA.UploadImages("UPDATE PELROTRA_PRODUCTIMAGES SET WARRANTYIMAGE=:ProdImage WHERE COMPLAINTID = :ComplaintID", SyncedCompCode, val.WarrantyImg);
                                            }
                                            else
                                            {
                                                PELROTRA.UploadImages("INSERT INTO PELROTRA_PRODUCTIMAGES(COMPLAINTID,WARRANTYIMAGE) VALUES (:ComplaintID,:ProdImage)", SyncedCompCode, val.WarrantyImg);
                                            }
                                        }
                                    }

                                    // The local row and its technician rows are deleted only after
                                    // this call's uploads finish. An exception stops the loop,
                                    // leaving that call and the later ones flagged for the next
                                    // save.
                                    string strSQLDel = "DELETE from clsOfflineComplaintList WHERE COMPLAINTCODE = ?";
                                    string[] DelSQLCode = { val.COMPLAINTCODE };
                                    SQLite.SQLiteCommand DelOfflineCompCommand = db.CreateCommand(strSQLDel, DelSQLCode);
                                    DelOfflineCompCommand.ExecuteNonQuery();

                                    string strSQLDelTechDetails = "DELETE from clsTechDetails WHERE COMPLAINTCODE = ?";
                                    string[] DelSQLCodeDelTechDetails = { val.COMPLAINTCODE };
                                    SQLite.SQLiteCommand DelOfflineCompDelTechDetailsCommand = db.CreateCommand(strSQLDelTechDetails, DelSQLCodeDelTechDetails);
                                    DelOfflineCompDelTechDetailsCommand.ExecuteNonQuery();
                                }
                            }

                        }
                        catch (Exception Ex)
                        {
                            // This runs on a pool thread, so the toast is posted to the UI thread.
                            RunOnUiThread(() => Toast.MakeText(this, Ex.Message, ToastLength.Long).Show());
                        }
                    }

                }
            }
            catch (Exception)
            {
                // Any exception in the local save, including one after the update but before the
                // technician insert, reports code 2.
                intResult = 2;
            }
            return intResult;
        }

        /// <summary>
        /// Returns "YES", "NO" or "NA". The basis is the bill date plus the model's warranty
        /// months, or the serial month plus a longer span. It can also show a toast when the bill
        /// date falls before the serial date. It reads MnthID, YearID, WarrantyMonths and the
        /// bill-date text.
        /// </summary>
        private string WarrantyStatus()
        {
            int intWarrantyFlag = 0;
            string strWarrantyStatus = "NA";

            try
            {
                // "01-01-1990" reads the same whether month or day comes first. It is the baseline
                // that a missing date keeps, and any real date compares as later.
                DateTime dtPMDate = Convert.ToDateTime("01-01-1990");
                DateTime dtBillDate = Convert.ToDateTime("01-01-1990");

                // Reads the same bill-date view again into the field before its text is parsed.
                txtBillDate = FindViewById<EditText>(Resource.Id.txtBillDate);

                if (MnthID != "00" && YearID != "00")
                {

                    // Serial date from the month and year spinners: "03" with "14" gives 1 March
                    // 2014.
                    dtPMDate = Convert.ToDateTime(MnthID + "-01-20" + YearID, CultureInfo.InvariantCulture);
                    intWarrantyFlag = 1;
                }

                if (txtBillDate.Text != "")
                {
                    string strDay;
                    string strMonth;
                    string strYear;
                    // Relies on the "dd-MM-yyyy" layout: "15-06-2014" gives day "15", month "06"
                    // and year "2014". Shorter text throws, and the catch returns "NA".
                    strDay = txtBillDate.Text.Substring(0, 2);
                    strMonth = txtBillDate.Text.Substring(3, 2);
                    strYear = txtBillDate.Text.Substring(6, 4);

                    // Reordered to month first for the invariant culture, so "06-15-2014" becomes
                    // 15 June 2014.
                    dtBillDate = Convert.ToDateTime(strMonth + "-" + strDay + "-" + strYear, CultureInfo.InvariantCulture);

                    intWarrantyFlag = 2;
                }

                // With both dates present the later one decides the basis. With only one present
                // it beats the 1990 baseline. Equal dates keep the bill-date basis. With neither
                // present the flag stays 0 and the result is "NA".
                if (dtPMDate > dtBillDate)
                {
                    intWarrantyFlag = 1;
                }

                if (dtPMDate < dtBillDate)
                {
                    intWarrantyFlag = 2;
                }

                //Warranty from Bill Date
                if (intWarrantyFlag == 2)
                {
                    // A bill date of 15-06-2014 with WarrantyMonths "12" becomes 15-06-2015. The
                    // product is in warranty if that date is on or after clsCommon.currDate.
                    dtBillDate = dtBillDate.AddMonths(Convert.ToInt16(WarrantyMonths));

                    if (dtBillDate >= Convert.ToDateTime(clsCommon.currDate, CultureInfo.InvariantCulture))
                    {
                        strWarrantyStatus = "YES";
                    }
                    else
                    {
                        strWarrantyStatus = "NO";
                    }
                }

                //Warranty from Sr No
                if (intWarrantyFlag == 1)
                {
                    // The serial month gets 30, 18 or 9 months for warranties of 24, 12 or 6
                    // months. Other values add nothing, so the serial month itself is compared
                    // with the current date.
                    if (WarrantyMonths == "24")
                    {
                        dtPMDate = dtPMDate.AddMonths(30);
                    }
                    else if (WarrantyMonths == "12")
                    {
                        dtPMDate = dtPMDate.AddMonths(18);
                    }
                    else if (WarrantyMonths == "6")
                    {
                        dtPMDate = dtPMDate.AddMonths(9);
                    }

                    if (dtPMDate >= Convert.ToDateTime(clsCommon.currDate, CultureInfo.InvariantCulture))
                    {
                        strWarrantyStatus = "YES";
                    }
                    else
                    {
                        strWarrantyStatus = "NO";
                    }
                }


                // Runs after the status is set, so a bill date before the serial date always
                // overrides the result with "NA" and a toast.
                if (MnthID != "00" && YearID != "00")
                {
                    dtPMDate = Convert.ToDateTime(MnthID + "-01-20" + YearID, CultureInfo.InvariantCulture);

                    if (txtBillDate.Text != "")
                    {
                        if (dtPMDate > dtBillDate)
                        {
                            Toast.MakeText(this, "Bill date should be greater than product sr. no date", ToastLength.Long).Show();
                            strWarrantyStatus = "NA";
                        }

                    }
                }
                return strWarrantyStatus;
            }
            catch (Exception)
            {
                return strWarrantyStatus;
            }
        }
        /// <summary>
        /// Rebuilds the product-group spinner for the current BU and reselects PGValue when it is
        /// in the new list. With BU "0" only the placeholder appears.
        /// </summary>
        private void PopulateProdGroup()
        {
            try
            {
                lstSpinnerProdGroup.Clear();
                lstSpinnerProdGroup.Add(new CItem { ID = "0", Values = "Select Product Group" });

                List<cdProdGroup> lstPGDetails = new List<cdProdGroup>();
                // The placeholder BU skips the query.
                if (BU != "0")
                {
                    lstPGDetails = fetchProdGroup(BU);

                    foreach (cdProdGroup val in lstPGDetails)
                    {
                        lstSpinnerProdGroup.Add(new CItem { ID = val.DIQ_PG_CD_EBS, Values = val.DIQ_PG_DESC });
                    }
                }

                ArrayAdapter spinnerArrayAdapterProdGrp = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstSpinnerProdGroup);
                spinnerArrayAdapterProdGrp.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                spinnerProdGroup.Adapter = spinnerArrayAdapterProdGrp;

                // If PGValue is not in the list, the spinner stays on position 0, and its handler
                // then sets PGValue to "0", which clears the lower levels.
                for (int i = 0; i < spinnerArrayAdapterProdGrp.Count; i++)
                {
                    CItem pair = lstSpinnerProdGroup[i];

                    if (PGValue == pair.ID)
                    {
                        spinnerProdGroup.SetSelection(i);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// Rebuilds the product-type spinner for the current BU and group and reselects PTValue. It
        /// then rebuilds the primary defects, which depend on the same group.
        /// </summary>
        private void PopulateProdType()
        {
            try
            {
                List<csPT_Model> lstPTDetails = new List<csPT_Model>();

                lstSpinnerProdType.Clear();
                lstSpinnerProdType.Add(new CItem { ID = "0", Values = "Select Product Type" });
                if (PGValue != "0")
                {
                    lstPTDetails = fetchProdType_Model(BU, PGValue, PTValue, "PT");

                    foreach (csPT_Model val in lstPTDetails)
                    {
                        lstSpinnerProdType.Add(new CItem { ID = val.SEGMENT4, Values = val.TYPE });
                    }
                }

                ArrayAdapter spinnerArrayAdapterProdType = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstSpinnerProdType);
                spinnerArrayAdapterProdType.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                spinnerProdType.Adapter = spinnerArrayAdapterProdType;

                for (int i = 0; i < spinnerArrayAdapterProdType.Count; i++)
                {
                    CItem pair = lstSpinnerProdType[i];
                    if (PTValue == pair.ID)
                    {
                        spinnerProdType.SetSelection(i);
                    }
                }

                // The primary defects are rebuilt whenever the product types are, so a new group
                // always gets its own defect list.
                PopulatePrimaryDefect();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// Rebuilds the model spinner for the current product type and group and reselects ModelID.
        /// The model handler then loads the vendor list and the warranty months.
        /// </summary>
        private void PopulateModel()
        {
            try
            {

                lstSpinnerModel.Clear();
                lstSpinnerModel.Add(new CItem { ID = "0", Values = "Select Model" });
                List<csPT_Model> lstModelDetails = new List<csPT_Model>();
                // With the placeholder type only "Select Model" appears, and its selection leaves
                // the vendor list unchanged.
                if (PTValue != "0")
                {
                    lstModelDetails = fetchProdType_Model(BU, PGValue, PTValue, "MODEL");

                    foreach (csPT_Model val in lstModelDetails)
                    {
                        lstSpinnerModel.Add(new CItem { ID = val.ITM_CD, Values = val.ITM_NM });
                    }
                }

                ArrayAdapter spinnerArrayAdapterModel = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstSpinnerModel);
                spinnerArrayAdapterModel.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                spinnerModel.Adapter = spinnerArrayAdapterModel;

                for (int i = 0; i < spinnerArrayAdapterModel.Count; i++)
                {
                    CItem pair = lstSpinnerModel[i];
                    if (ModelID == pair.ID)
                    {
                        spinnerModel.SetSelection(i);
                        break;

                    }
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Rebuilds the primary-defect spinner for PGValue and preselects the stored primary defect
        /// when it is present. The selection raises spinnerPrimaryDefect_Itemselected, which
        /// cascades down the defect levels.
        /// </summary>
        private void PopulatePrimaryDefect()
        {
            //Primary Defect spinner
            try
            {

                if (PGValue != "0" || PGValue != null)
                {
                    // With PGValue "0" the query returns only rows whose PG_CD is '9999'.
                    List<PRIMARY_DEFECT_MASTER> lstPrimary = fetchPrimaryDefect(PGValue);

                    lstPrimarySpinnerDefect.Clear();
                    lstPrimarySpinnerDefect.Add(new CItem { ID = "0", Values = "Select Primary Defect" });

                    foreach (PRIMARY_DEFECT_MASTER p in lstPrimary)
                    {
                        lstPrimarySpinnerDefect.Add(new CItem { ID = p.PRIMARY_DEFECT_ID, Values = p.DEFECT_NAME });
                    }

                    ArrayAdapter spinnerArrayAdapter = new ArrayAdapter(this, Resource.Layout.spinner_dropdown_item, lstPrimarySpinnerDefect);
                    spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    spinnerPrimaryDefect.Adapter = spinnerArrayAdapter;

                    // The stored ID selects its entry only if the current group's list contains
                    // it. Otherwise the spinner stays on its placeholder.
                    if (strPrimaryDefect != "")
                    {
                        for (int i = 0; i < spinnerArrayAdapter.Count; i++)
                        {
                            CItem pair = lstPrimarySpinnerDefect[i];

                            if (strPrimaryDefect == pair.ID)
                            {
                                spinnerPrimaryDefect.SetSelection(i);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                Toast.MakeText(this, "Something has gone wrong! Please try after sometime.", ToastLength.Long).Show();
            }
        }
    }
}
