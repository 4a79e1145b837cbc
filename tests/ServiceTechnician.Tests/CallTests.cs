/*
 * Call-screen tests: each one signs in as the default technician and opens call C1001 from the
 * seeded data before any test runs. They check the preset values and the cascading product and
 * defect pickers. They also check the warranty status computed from the serial and bill dates, and
 * the photo and QR handling. All input goes through Device as a user would give it.
 */
using System;
using System.Globalization;
using System.Linq;
using Android;
using Android.Graphics;
using Android.Widget;
using Xunit;

namespace ServiceTechnician.Tests
{
    // The call screen: the call, its product, defects, warranty, photos and QR code.
    public class CallTests : AppTest
    {
        public CallTests()
        {
            SignIn();
            OpenCall("C1001");
        }

        [Fact]
        public void Tapping_a_row_opens_the_call_with_its_pickers_preset()
        {
            Assert.IsType<clsComplaintDetails>(Device.Top);
            // The contact field joins the mobile number and the home phone with a comma.
            Assert.Equal(new[] { "C1001", "01-12-2026", "02-12-2026", "Anil Sharma", "12 Paud Road, Kothrud, Pune", "9800000001,02024400001", "Mixer not starting" },
                new[] { "txtCompId", "txtActiveDate", "txtAssignedDate", "txtCustName", "txtAddress", "txtContactDetails", "txtProblem" }.Select(Text));
            Assert.Equal(new[] { "UW", "Home Appliances", "Mixer Grinder", "Mixer 500W", "Mixer 500W Blue" },
                new[] { "spinnerCallType", "spinnerBU", "spinnerPGName", "spinnerPTName", "spinnerModelName" }.Select(Selected));
        }

        [Fact]
        public void Product_pickers_cascade_down_to_the_vendors()
        {
            // The first entry of every picker is its placeholder.
            Assert.Equal(new[] { "Select Product Type", "Mixer 500W", "Mixer 750W" }, Items("spinnerPTName"));
            Assert.Equal(new[] { "Select Model", "Mixer 500W Blue", "Mixer 500W Red" }, Items("spinnerModelName"));
            Pick("spinnerModelName", "Mixer 500W Red");
            // For the Red model the list is X999 followed by that model's vendor. The Lighting
            // case below has the same shape with V301.
            Assert.Equal(new[] { "X999", "V103" }, Items("spinnerVendorNo"));
            // Changing the business unit clears the pickers below it: Product Type falls back to
            // only its placeholder until a group is picked again.
            Pick("spinnerBU", "Lighting");
            Assert.Equal(new[] { "Select Product Group", "LED Lamp", "Luminaire" }, Items("spinnerPGName"));
            Assert.Equal(new[] { "Select Product Type" }, Items("spinnerPTName"));
            Pick("spinnerPGName", "Luminaire");
            Pick("spinnerPTName", "Batten");
            Pick("spinnerModelName", "LED Batten 20W");
            Assert.Equal(new[] { "X999", "V301" }, Items("spinnerVendorNo"));
        }

        [Fact]
        public void Item_code_search_moves_the_pickers_to_the_item()
        {
            // On this screen the search runs when linearLayoutTechLogout is tapped, after the code
            // is typed.
            void Search(string code) { Device.Type("txtItemCode", code); Device.Tap("linearLayoutTechLogout"); }
            // The checks go from an empty code to an unknown code to a known one. The known code
            // moves all four pickers, from business unit to model.
            Search("");
            Assert.Equal("Please enter Item Code", Toast);
            Search("ZZZ");
            Assert.Equal("No product found!", Toast);
            Search("LB9W");
            Assert.Equal(new[] { "Lighting", "LED Lamp", "LED Bulb", "LED Bulb 9W" }, new[] { "spinnerBU", "spinnerPGName", "spinnerPTName", "spinnerModelName" }.Select(Selected));
        }

        [Fact]
        public void Defects_cascade_and_a_failure_tertiary_asks_for_the_reason()
        {
            Assert.Equal(new[] { "Select Primary Defect", "Not Working", "Noise", "Physical Damage" }, Items("spinnerPrimaryDefect"));
            Pick("spinnerPrimaryDefect", "Not Working");
            Assert.Equal(new[] { "Select Secondary Defect", "Motor", "Switch" }, Items("spinnerSecondaryDefect"));
            Pick("spinnerSecondaryDefect", "Motor");
            Assert.Equal(new[] { "Select Tertiary Defect", "Winding Burnt", "Bearing Worn" }, Items("spinnerTeriaryDefect"));
            Pick("spinnerTeriaryDefect", "Winding Burnt");
            // Only "Winding Burnt" shows the failure-reason row; switching to "Bearing Worn" hides
            // it again.
            Assert.True(Shown("linearLayoutFailureReason"));
            Pick("spinnerTeriaryDefect", "Bearing Worn");
            Assert.False(Shown("linearLayoutFailureReason"));
        }

        [Fact]
        public void Warranty_follows_the_serial_and_bill_dates()
        {
            void Expect(string status, Color color) { Assert.Equal(status, Text("txtProdUnderWarranty")); Assert.Equal(color, Device.View<TextView>("txtProdUnderWarranty").TextColor); }
            void BillDate(DateTime date) { Device.Tap("txtBillDate"); Device.PickDate(date); }
            // The serial date is 05/16. With no bill date the status is NO in IndianRed. A bill
            // date three months ago gives YES in green. A bill date in 2015, before the serial
            // date, gives NA in black and a warning toast.
            Pick("spinnerMonth", "05");
            Pick("spinnerYear", "16");
            Expect("NO", Color.IndianRed);
            BillDate(DateTime.Today.AddMonths(-3));
            Expect("YES", Color.ForestGreen);
            BillDate(new DateTime(2015, 1, 10));
            Expect("NA", Color.Black);
            Assert.Equal("Bill date should be greater than product sr. no date", Toast);
            // A phone set to day-month dates reads them the same.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-GB");
            var past = DateTime.Today.AddMonths(-3);
            BillDate(new DateTime(past.Year, past.Month, 25));
            Expect("YES", Color.ForestGreen);
        }

        [Fact]
        public void Photo_is_shown_and_stored_with_the_call()
        {
            Pick("spinnerUploadImg", "Product Image");
            // ProdImg stays null after "Product Image" is picked here, before this test sets
            // Device.Camera.
            Assert.Null(Local("C1001").ProdImg);
            Device.Camera = Photo();
            Pick("spinnerUploadImg", "Product Sr No. Image");
            var image = Device.View<ImageView>("imageViewProdSrPhoto");
            Assert.True(Shown("imageViewProdSrPhoto"));
            // The 1600x1200 photo is shown as a 500x700 bitmap. The stored bytes begin with the
            // JPEG start-of-image marker.
            Assert.Equal((500, 700), (image.Bitmap.Width, image.Bitmap.Height));
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, Local("C1001").SRNoImg.Take(2));
        }

        [Fact]
        public void QR_code_fills_the_product_and_its_serial()
        {
            Device.Tap("togglebtnQRCode");
            // The QR toggle swaps the manual product section (linearLayout1) for the QR section.
            Assert.True(Shown("linearLayoutQRCode"));
            Assert.False(Shown("linearLayout1"));
            // This text differs from the valid scan below only in its last number, which gives the
            // master-carton toast. The next scan differs only in its item code, which is rejected
            // as invalid.
            Scan("P/MX500A/5001/SN160512 A 160599");
            Assert.Equal("Invalid QR Code, This might be the Master Carton QR Code, Please ensure Product QR Code!", Toast);
            Scan("P/ZZ999/5001/SN160512 A 160512");
            Assert.Equal("Invalid QR Code, Ensure Valid QR Code!", Toast);
            Scan("P/MX750A/5002/SN160512 A 160512");
            // The serial is built as vendor-month-year-number: V102, 05, 16, 160512.
            Assert.Equal(new[] { "Home Appliances", "Mixer Grinder", "Mixer 750W", "Mixer 750W Steel", "V102-05-16-160512" },
                new[] { "txtBU", "txtPG", "txtPT", "txtModel", "txtProdSrNo" }.Select(Text));
        }
    }
}
