/*
 * Closure tests: each test signs in and opens a call itself, because some start offline. They
 * cover regenerating the secret code through the server and the SMS outbox, and the order of the
 * checks on Update. They also cover an offline close, kept only on the phone, and an online close
 * that uploads every locally closed call. After an upload the test checks the stub's tables and
 * then that the phone's rows are gone.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using Xunit;

namespace ServiceTechnician.Tests
{
    // Closing a call: the secret code, the update checks, and sending closed calls to the server.
    public class CloseTests : AppTest
    {
        // Fills in everything a closure needs on the open call, then taps Update.
        static void Close(string secretCode)
        {
            // Index 1 skips the fixed X999 entry. For C1001's model this is V101, so the serial
            // stored later is V101-05-16-123456.
            Device.Pick("spinnerVendorNo", 1);
            Pick("spinnerMonth", "05");
            Pick("spinnerYear", "16");
            Device.Type("txtPSrNo", "123456");
            Device.Pick("spinnerPrimaryDefect", 1);
            Device.Pick("spinnerSecondaryDefect", 1);
            Device.Pick("spinnerTeriaryDefect", 1);
            // Failure reason is picked at index 1, which the offline test reads back as
            // FAILURE_REASON "1.1".
            Device.Pick("spinnerFailureReason", 1);
            Device.Camera = Photo();
            // The same camera file is used for both the serial image and the bill image. The
            // online test expects exactly these two images on the server.
            Pick("spinnerUploadImg", "Product Sr No. Image");
            Pick("spinnerUploadImg", "Bill Image");
            Device.Type("txtBillNo", "B-55");
            Device.Type("txtWarrantyNo", "W-77");
            Device.Tap("txtBillDate");
            // The date is stored on the phone as "01-11-2026", day first.
            Device.PickDate(new DateTime(2026, 11, 1));
            Device.Type("txtTechRemarks", "Replaced motor");
            Device.Type("txtServiceCharge", "450");
            // An empty code still closes the call but with CLOSUREIDSTATUS "0"; "4321" gives "1".
            Device.Type("txtSecretCode", secretCode);
            Device.Tap("btnUpdateCompDetails");
        }

        [Fact]
        public void Secret_code_is_regenerated_and_sent_to_the_customer()
        {
            SignIn();
            OpenCall("C1001");
            Device.Tap("btnGenerateCode");
            Device.Press("Cancel");
            // Cancel leaves the seeded code 4321 unchanged on both the server and the phone.
            Assert.Equal(("4321", "4321"), (Server("SELECT CLOSUREID FROM pelrotra_complaints WHERE COMPLAINTCODE = 'C1001'"), Local("C1001").CLOSUREID));
            Device.Tap("btnGenerateCode");
            // The stub picks a new four-digit code. The SMS text sent to the customer's mobile is
            // read from outbox.txt in Data, and the phone's copy must match the server's.
            Device.Press("Generate");
            Assert.Equal("Secret Code generated successfully", Toast);
            var code = Server("SELECT CLOSUREID FROM pelrotra_complaints WHERE COMPLAINTCODE = 'C1001'");
            Assert.Contains("to 9800000001 from SVCTEC: Dear Customer, Regenerated secret code for Call No C1001 is " + code + ".", File.ReadAllText(Path.Combine(Data, "outbox.txt")));
            Assert.Equal(code, Local("C1001").CLOSUREID);
            // With the server down, Generate leaves the phone's code unchanged.
            StopServer();
            Device.Tap("btnGenerateCode");
            Device.Press("Generate");
            Assert.Equal(code, Local("C1001").CLOSUREID);
            Device.Back();
            Device.Online = false;
            // Offline, the call screen hides the Generate button altogether.
            Device.Item("listView1", 0);
            Assert.False(Shown("btnGenerateCode"));
        }

        [Fact]
        public void Update_checks_stop_an_incomplete_closure()
        {
            SignIn();
            OpenCall("C1001");
            // Each Expect taps Update once. Fixing one field reveals the next message, so this
            // sequence follows the order of the checks.
            void Expect(string toast) { Device.Tap("btnUpdateCompDetails"); Assert.Equal(toast, Toast); }
            Pick("spinnerBU", "Select BU");
            Expect("Please select Business Unit");
            Pick("spinnerBU", "Home Appliances");
            Expect("Please select Product Group");
            Pick("spinnerPGName", "Mixer Grinder");
            Expect("Please select Product Type");
            Pick("spinnerPTName", "Mixer 500W");
            Expect("Please select Model");
            Pick("spinnerModelName", "Mixer 500W Blue");
            // A five-digit serial is rejected and six digits are accepted.
            Device.Type("txtPSrNo", "12345");
            Expect("Please enter correct Product Sr. No");
            Device.Type("txtPSrNo", "123456");
            Expect("Please select Primary Defect");
            Device.Pick("spinnerPrimaryDefect", 1);
            Expect("Please select Secondary Defect");
            Device.Pick("spinnerSecondaryDefect", 1);
            Expect("Please select Tertiary Defect");
            Device.Pick("spinnerTeriaryDefect", 1);
            Expect("Please upload product serial No. image");
            Device.Camera = Photo();
            Pick("spinnerUploadImg", "Product Sr No. Image");
            Expect("Please upload Invoice copy/warranty card copy image");
            Pick("spinnerUploadImg", "Warranty Card Image");
            // "0000" does not match the stored code 4321. The call stays unflagged, with Flag "0".
            Device.Type("txtSecretCode", "0000");
            Expect("Wrong secret code!");
            Assert.Equal("0", Local("C1001").Flag);
        }

        [Fact]
        public void Update_offline_closes_the_call_on_the_phone()
        {
            SignIn();
            Device.Online = false;
            OpenCall("C1001");
            // This location is what the phone's tech-details row is expected to hold after the
            // close.
            Device.Gps(18.5204, 73.8567);
            Close("4321");
            Assert.Equal("Complaint Updated Successfully!", Toast);
            Assert.IsType<clsPendingComplaintList>(Device.Top);
            // The closed call drops out of the pending list and the screen returns to it. No
            // Device listeners remain afterwards.
            Assert.Equal(new[] { "C1002", "C1003" }, Rows());
            Assert.Empty(Device.Listeners);
            var call = Local("C1001");
            Assert.Equal(("1", "10", "101", "MG1", "MX500A", "V101-05-16-123456", "P1", "S1", "T1", "1.1"),
                (call.Flag, call.BUSINESSUNITID, call.PG_CD, call.PRODUCTTYPEID, call.ITM_CD, call.PRODUCTSRNO, call.PD_ID, call.SD_ID, call.TD_ID, call.FAILURE_REASON));
            Assert.Equal(("B-55", "W-77", "01-11-2026", "Replaced motor", "450", "1"), (call.BillNo, call.WarrantyNo, call.BillDate, call.TechRemark, call.Amount, call.CLOSUREIDSTATUS));
            var tech = LocalTech("C1001");
            Assert.Equal(("T100", Device.Imei, Device.LineNumber, "18.5204", "73.8567"), (tech.TECHNICIANID, tech.IMEI, tech.PHONENO, tech.LATITUDE, tech.LONGITUDE));
            // With C1001 gone, row 1 is now C1003.
            Device.Item("listView1", 1);
            Close("");
            Assert.Equal("0", Local("C1003").CLOSUREIDSTATUS);
        }

        [Fact]
        public void Update_online_sends_every_closed_call_to_the_server()
        {
            SignIn();
            Device.Online = false;
            // C1002 is closed while offline, so it stays on the phone until the online close of
            // C1001 sends both.
            OpenCall("C1002");
            Close("");
            Device.Online = true;
            // The row is looked up by code because the offline close changed the list.
            Device.Item("listView1", Rows().IndexOf("C1001"));
            Close("4321");
            Assert.Equal("Complaint Updated Successfully!", Toast);
            Assert.Equal(("1", "V101-05-16-123456", "1"), (Server("SELECT CLOSED FROM pelrotra_complaints WHERE COMPLAINTCODE = 'C1001'"),
                Server("SELECT PRODUCTSRNO FROM pelrotra_complaints WHERE COMPLAINTCODE = 'C1001'"), Server("SELECT CLOSUREIDSTATUS FROM pelrotra_complaints WHERE COMPLAINTCODE = 'C1001'")));
            foreach (var code in new[] { "C1001", "C1002" })
            {
                Assert.Equal("1", Server("SELECT CLOSED FROM pelrotra_complaints WHERE COMPLAINTCODE = ?", code));
                Assert.Equal("T100", Server("SELECT TECHNICIANID FROM pelrotra_complainttech_details WHERE COMPLAINTCODE = ?", code));
                // Both the serial image and the bill image reached the server, so the sum is 2.
                Assert.Equal("2", Server("SELECT (SERIALNOIMAGE IS NOT NULL) + (BILLCOPYIMAGE IS NOT NULL) FROM PELROTRA_PRODUCTIMAGES WHERE COMPLAINTID = ?", code));
                // Once uploaded, the phone's complaint and tech-details rows are removed.
                Assert.Null(Local(code));
                Assert.Null(LocalTech(code));
            }
        }
    }
}
