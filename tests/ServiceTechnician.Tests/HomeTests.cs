/*
 * Exercises the home screen and its call lists through the AppTest device harness: each test signs
 * in, drives views by id through Device, and checks shown text, dialogs and recorded intents.
 * PendingCalls reads the app's local SQLite file directly, so tests check what sign-in stored and
 * not only what the screen shows. The download test opens its own connection to the same file to
 * hold a lock while the screen acts.
 */
using System.Linq;
using Android;
using Android.App;
using SQLite;
using Xunit;

namespace ServiceTechnician.Tests
{
    // The home screen, the download of calls, the pending list and the download screen.
    public class HomeTests : AppTest
    {
        /// <summary>
        /// Returns the codes of rows with Flag '0' in the order SQLite yields them; the array
        /// equality asserts depend on that order.
        /// </summary>
        static string[] PendingCalls()
        {
            using (var db = new SQLiteConnection(System.IO.Path.Combine(Home, "db_adonet.db")))
                return db.QueryScalars<string>("SELECT COMPLAINTCODE FROM clsOfflineComplaintList WHERE Flag = '0'").ToArray();
        }

        [Fact]
        public void Home_shows_the_name_and_stores_the_open_calls_once()
        {
            SignIn();
            Assert.Equal("Ravi Kumar", Text("txtTechName"));
            Assert.Equal(new[] { "C1001", "C1002", "C1003" }, PendingCalls());
            // A restart with the stored identity must not insert the calls again, so the list is
            // compared with the same three codes to catch duplicates.
            Start();
            Assert.IsType<clsHomeScreen>(Device.Top);
            Assert.Equal(new[] { "C1001", "C1002", "C1003" }, PendingCalls());
        }

        [Fact]
        public void Pending_list_groups_a_customers_calls()
        {
            SignIn();
            Device.Tap("btnPendingCalls");
            Assert.Equal(new[] { "C1001", "C1002", "C1003" }, Rows());
            // An id of the form "view@listView1:n" addresses a view inside row n; serial gives the
            // row's position among all pending calls.
            Assert.Equal(("ANIL SHARMA", "+919800000001", "1/3"), (Text("textName@listView1:0"), Text("textmobno@listView1:0"), Text("serial@listView1:0")));
            // The second call has the same customer as the first, so its customer header is hidden
            // and its name and mobile are blank.
            Assert.False(Shown("linearLayout1@listView1:1"));
            Assert.Equal(("", "", "2/3"), (Text("textName@listView1:1"), Text("textmobno@listView1:1"), Text("serial@listView1:1")));
            Assert.Equal(("BEENA DAS", "3/3"), (Text("textName@listView1:2"), Text("serial@listView1:2")));
        }

        [Fact]
        public void Pending_list_of_a_technician_without_calls_is_empty()
        {
            SignIn("T200", "pass200");
            Device.Tap("btnPendingCalls");
            // A technician with no calls gets the empty-state layout instead of the list.
            Assert.True(Shown("linearLayoutEmpty"));
            Assert.False(Shown("linearLayout1"));
        }

        [Fact]
        public void Phone_icon_of_a_row_calls_the_customer()
        {
            SignIn();
            Device.Tap("btnPendingCalls");
            Device.Tap("phone@listView1:2");
            // The confirmation shows the tapped row's mobile number, and Call must raise exactly
            // one CALL intent with it as a tel URI.
            Assert.Equal("Call +919800000002 ?", ((AlertDialog)Device.Dialog).Message);
            Device.Press("Call");
            Assert.Equal("android.intent.action.CALL tel:+919800000002", Device.Intents.Single());
        }

        [Fact]
        public void Download_master_counts_the_pending_calls()
        {
            SignIn();
            Device.Tap("btnDownloadMaster");
            Device.Tap("btnDownload");
            Assert.Equal("Download Complete, Records found : 3", Text("lblInfo"));
            Assert.Equal("Download", Text("btnDownload"));
            // Download, then Cancel before the count comes back: the database is held, so the count waits.
            var button = Device.View<Android.Widget.Button>("btnDownload");
            using (var hold = new SQLiteConnection(System.IO.Path.Combine(Home, "db_adonet.db")))
            {
                // The exclusive transaction on this second connection blocks the app's count query
                // until the using block disposes the connection, so both clicks land first and the
                // second acts as Cancel.
                hold.Execute("BEGIN EXCLUSIVE");
                Device.Run(() => { button.PerformClick(); button.PerformClick(); });
            }
            // After the cancel, the label returns to its prompt and the button to Download.
            Assert.Equal(("Click Dowload button to download the image", "Download"), (Text("lblInfo"), Text("btnDownload")));
        }
    }
}
