/*
 * Covers the launch and sign-in paths of MainActivity: online and offline start, field checks,
 * successful and failed login, and a restart with a stored identity. Sign-in writes Identity.txt
 * as JSON and creates db_adonet.db under Home; a later Start reads that file to skip the login, or
 * shows an update dialog when its version differs from the server's version table. Server changes
 * the server's data and StopServer makes it unreachable.
 */
using System.IO;
using System.Linq;
using Android;
using Android.App;
using Android.Graphics;
using Android.Widget;
using Newtonsoft.Json;
using Xunit;

namespace ServiceTechnician.Tests
{
    // Start-up and sign-in.
    public class StartTests : AppTest
    {
        [Fact]
        public void Start_online_without_identity_shows_the_login_area()
        {
            Start();
            Assert.True(Shown("txtUserName") && Shown("txtPassword") && Shown("btnLogin"));
            Assert.False(Shown("progress") || Shown("txtLoaderText"));
        }

        [Fact]
        public void Start_offline_asks_for_a_data_connection()
        {
            // Set before Start so the connection check at launch already sees no network.
            Device.Online = false;
            Start();
            Assert.Equal("You are offline, Please turn on data connection!", Text("txtLoaderText"));
            Assert.Equal(Color.Red, Device.View<TextView>("txtLoaderText").TextColor);
            Assert.Equal("You are offline, Please turn on data connection!", Toast);
            Assert.False(Shown("layoutLogin"));
        }

        [Fact]
        public void Login_needs_a_user_name_and_a_password()
        {
            Start();
            // An empty user name is rejected first; with a name but no password the second message
            // follows, and the activity stays on top throughout.
            Device.Tap("btnLogin");
            Assert.Equal("Please enter UserName!", Device.Toasts.First());
            Device.Type("txtUserName", "T100");
            Device.Tap("btnLogin");
            Assert.Contains("Please enter Password!", Device.Toasts);
            Assert.IsType<MainActivity>(Device.Top);
        }

        [Fact]
        public void Sign_in_opens_home_and_stores_the_technician()
        {
            SignIn();
            Assert.IsType<clsHomeScreen>(Device.Top);
            var identity = JsonConvert.DeserializeObject<clsUserDetails>(File.ReadAllText(Path.Combine(Home, "Identity.txt")));
            // strFuture1 holds the app version string that the next Start compares with the
            // server.
            Assert.Equal(("T100", "Ravi Kumar", "PELROTRA Service Centre Pune", "V 1.8"), (identity.strTechID, identity.strTechName, identity.strPELROTRAName, identity.strFuture1));
            Assert.True(File.Exists(Path.Combine(Home, "db_adonet.db")));
        }

        [Fact]
        public void Sign_in_fails_on_a_wrong_password_and_without_the_server()
        {
            SignIn(password: "wrong");
            Assert.Equal("Username Password doesn't match!", Toast);
            Assert.IsType<MainActivity>(Device.Top);
            // With the server gone, correct credentials give the connection error instead of the
            // mismatch message.
            StopServer();
            SignIn();
            Assert.Contains("Error occured while connecting to server, Please try after sometime!", Device.Toasts);
            Assert.IsType<MainActivity>(Device.Top);
        }

        [Fact]
        public void Start_again_with_the_stored_identity_goes_home()
        {
            SignIn();
            Start();
            Assert.IsType<clsHomeScreen>(Device.Top);
            Assert.Equal("Ravi Kumar", Text("txtTechName"));
        }

        [Fact]
        public void Stored_identity_of_another_version_asks_for_the_update()
        {
            SignIn();
            // Raising the server's version makes the stored version no longer match.
            Server("UPDATE pelrotra_version SET VERSION = 'V 1.9'");
            Start();
            Assert.IsType<MainActivity>(Device.Top);
            Assert.Equal("Version Update", ((AlertDialog)Device.Dialog).Title);
            // Writing an older version shows that any mismatch, not only a newer server version,
            // brings up the dialog.
            File.WriteAllText(Path.Combine(Home, "Identity.txt"), JsonConvert.SerializeObject(new clsUserDetails { strTechID = "T100", strFuture1 = "V 1.7" }));
            Start();
            Assert.Equal("Version Update", ((AlertDialog)Device.Dialog).Title);
            // Yes opens the update link through one VIEW intent; No on the next start ends the
            // app.
            Device.Press("Yes");
            Assert.Equal("android.intent.action.VIEW https://goo.gl/v05OyY", Device.Intents.Single());
            Start();
            Device.Press("No");
            Assert.True(Device.Ended);
        }
    }
}
