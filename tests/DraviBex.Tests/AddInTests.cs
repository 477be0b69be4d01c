using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using DraviBex.Common;
using DraviBex.GoogleSignIn;
using DraviBex.Stubs;
using DraviBexHost;
using DraviBexOutlook2013.Properties;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DraviBex.Tests
{
    [Collection("DraviBex folder")]
    public class AddInTests
    {
        private const string Account = "anna@example.org";

        private static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 600 && !done(); i++) Thread.Sleep(100);
            return done();
        }

        [Fact]
        public void AddInStartsAsFreeVersionAndSynchronizeRunsBothSyncs()
        {
            string folder = TestFolder.New();
            string googleFolder = Path.Combine(folder, "google");
            SignIn.Store(Account);
            int port = LicenseTests.FreePort();
            Settings settings = new Settings();
            settings.Read();
            settings.Data.GoogleAccount = Account;
            settings.Set(Key.LicenseServerUrl, "http://127.0.0.1:" + port + "/check");
            settings.Set(Key.SynchronizeCalEnable, "True");
            settings.Set(Key.SynchronizeConEnable, "True");
            settings.Set(Key.GoogleCalendarFromOutlook, Account);
            settings.Set(Key.GoogleContactLabelFromOutlook, "No Label");
            settings.Write();

            string dataFile = Path.Combine(folder, "outlook.json");
            Outlook.Application outlook = new Outlook.Application(dataFile);
            Outlook.AppointmentItem appointment = (Outlook.AppointmentItem)outlook.CreateItem(Outlook.OlItemType.olAppointmentItem);
            appointment.Subject = "Dentist";
            appointment.Start = DateTime.Today.AddDays(2).AddHours(9);
            appointment.End = appointment.Start.AddHours(1);
            appointment.Save();
            Outlook.ContactItem contact = (Outlook.ContactItem)outlook.CreateItem(Outlook.OlItemType.olContactItem);
            contact.FirstName = "Bert";
            contact.LastName = "Muster";
            contact.Save();

            HttpListener licenseServer = LicenseServer.Start(port);
            CultureInfo culture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                AddInHost host = new AddInHost(dataFile);
                Assert.True(Wait(() => { settings.Read(); return settings.GetString(Key.Feature16, "") == "False"; }), "no license check");
                Assert.Equal("250", settings.GetString(Key.SynchronizeCalNumber, ""));
                Assert.Equal("-30", settings.GetString(Key.SynchronizeCalStartDays, ""));
                Assert.Equal("180", settings.GetString(Key.SynchronizeCalEndDays, ""));
                Assert.Equal("250", settings.GetString(Key.SynchronizeConNumber, ""));

                RibbonButton[] buttons = host.Tabs.SelectMany(tab => tab.Groups).SelectMany(group => group.Items).OfType<RibbonButton>().ToArray();
                RibbonButton state = buttons.Single(button => button.Name == "btnState");
                buttons.Single(button => button.Name == "btnSync").PerformClick();
                Assert.True(Wait(() => state.Image == Resources.ok), "no OK image: " + state.Label);
                Assert.Equal("State", state.Label);
                string google = File.ReadAllText(Path.Combine(googleFolder, Account + ".json"));
                Assert.Contains("Dentist", google);
                Assert.Contains("Muster", google);
                host.Shutdown();
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
                licenseServer.Stop();
            }
        }
    }
}
