/*
 * Tests e-mailing batch exports. The report dialog picks batches plus To and Cc addresses from a
 * contact list, and each sent message lands as a folder in the outbox. The constructor sets
 * environment variables that point the program at a contact file, an outbox folder and a list of
 * message stores, and it picks ActiveSync, so every test sees the same contacts and two stores.
 * PickContact queues a handler for the contact dialog, which must happen before the menu call that
 * opens it; the handler records the rows and checks one name.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace JalveNix.Tests
{
    public class EmailTests : ProgramTest
    {
        /// <summary>
        /// The outbox is only a path here; the second test relies on a send being what creates it.
        /// </summary>
        readonly string outbox = Path.Combine(Ui.NewFolder(), "outbox");

        public EmailTests()
        {
            string contacts = Path.Combine(Ui.NewFolder(), "contacts.txt");
            // Each line holds a name and up to three addresses separated by ";". Bob's first
            // address is empty, and "No Mail" has none.
            File.WriteAllLines(contacts, new[] { "Ann Smith;ann@example.com", "Bob Jones;;bob@example.com;bob2@example.com", "No Mail" });
            Environment.SetEnvironmentVariable("JALVENIX_CONTACTS", contacts);
            Environment.SetEnvironmentVariable("JALVENIX_OUTBOX", outbox);
            Environment.SetEnvironmentVariable("JALVENIX_MAIL_STORES", "ActiveSync,BlackBerry");
            Settings.EmailClientTypeName = "ActiveSync";
        }

        static bool ContactsListed(Form f)
        {
            return Ui.Get<ListView>(f, "listViewContacts").Items.Count > 0;
        }

        /// <summary>Picks the contact named name in the next contact list, and shows what it listed.</summary>
        static void PickContact(string name, string[] shown)
        {
            Ui.OnNextDialog("FormSelectContact", ContactsListed, delegate(Form select)
            {
                ListView contacts = Ui.Get<ListView>(select, "listViewContacts");
                // The loop stops at shown.Length, so an empty array records nothing. Each recorded
                // row reads "name|address|checked".
                for (int i = 0; i < contacts.Items.Count && i < shown.Length; i++)
                    shown[i] = contacts.Items[i].Text + "|" + contacts.Items[i].SubItems[1].Text + "|" + contacts.Items[i].Checked;
                foreach (ListViewItem item in contacts.Items)
                    if (item.Text == name)
                        item.Checked = true;
                // Done hands the checked contacts back to the report dialog.
                Ui.Call(select, "menuItemDone_Click");
            });
        }

        [Fact]
        public void SendMailsEachChosenBatchAsTextToTheToAndCcAddresses()
        {
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.05, -0.06);
            WriteBatch("Batch 2", ClassBatch.BatchTypes.Thickness, 0.07);
            StartProgram();
            // Batch 1 is selected first, so the report opens with that file alone.
            Select("Batch 1");
            string[] shown = new string[3];
            Ui.OnNextDialog("FormReport", delegate(Form f)
            {
                FormReport report = (FormReport)f;
                Assert.Equal(new object[] { Settings.BatchToFileName("Batch 1") }, report.FileNames.ToArray());
                Ui.OnNextDialog("FormReportBatches", delegate(Form batches)
                {
                    ListView rows = Ui.Get<ListView>(batches, "listViewBatches");
                    Assert.True(rows.Items[0].Checked);
                    // Activating row 1 checks Batch 2, so the report then holds two files.
                    rows.Items[1].Selected = true;
                    Ui.Call(batches, "listViewBatches_ItemActivate", null, EventArgs.Empty);
                    Ui.Call(batches, "menuItemDone_Click");
                });
                Ui.Call(report, "menuItemSelectBatches_Click");
                Assert.Equal(2, report.FileNames.Count);

                // The typed address and Ann both go to To, and Bob goes to Cc.
                Ui.Get<TextBox>(report, "textBoxEmailTo").Text = "typed@example.com";
                PickContact("Ann Smith", shown);
                Ui.Call(report, "menuItemSelectToContact_Click");
                PickContact("Bob Jones", new string[0]);
                Ui.Call(report, "menuItemSelectCcContacts_Click");
                Ui.Call(report, "menuItemDone_Click");
            });
            Ui.Call(Main, "menuItemEmail_Click");

            // The typed address leads the list as a checked row with no name. Bob's row shows his
            // first non-empty address, and only that address reaches CC.
            Assert.Equal(new[] { "|typed@example.com|True", "Ann Smith|ann@example.com|False", "Bob Jones|bob@example.com|False" }, shown);
            // There is one folder per message, holding message.txt and one export per attachment
            // named after its batch.
            string[] messages = Directory.GetDirectories(outbox);
            Assert.Single(messages);
            string message = File.ReadAllText(Path.Combine(messages[0], "message.txt"));
            Assert.Contains("Store: ActiveSync", message);
            Assert.Contains("TO: typed@example.com", message);
            Assert.Contains("TO: ann@example.com", message);
            Assert.Contains("CC: bob@example.com", message);
            Assert.Contains("Subject: " + ClassReport.Subject, message);
            Assert.Contains("Attachment: Batch 1.txt", message);
            Assert.Contains("Attachment: Batch 2.txt", message);
            // The body lists the batch names, each followed by CRLF.
            Assert.EndsWith("Body:" + Environment.NewLine + "Batch 1\r\nBatch 2\r\n", message);
            string export = File.ReadAllText(Path.Combine(messages[0], "Batch 1.txt"));
            // Batch 1 was written with 0.05 and −0.06. The export counts one reading with a mean
            // of 50.0 microns and carries a "*", so the second value went in as cancelled.
            Assert.Contains("Readings #: 1", export);
            Assert.Contains("Mean: 50.0", export);
            Assert.Contains("*", export);
        }

        [Fact]
        public void WithNoBatchSendStaysDisabledAndABlackBerryStoreDisablesTheContacts()
        {
            StartProgram();
            Ui.OnNextDialog("FormReport", delegate(Form report)
            {
                // With no batch file chosen, Done stays disabled.
                Assert.False(Ui.Get<MenuItem>(report, "menuItemDone").Enabled);
                Settings.EmailClientTypeName = "BlackBerry";
                // The contact items are enabled or disabled when the menu pops up, so Popup is
                // called again after each change of store.
                Ui.Call(report, "menuItemMenu_Popup", null, EventArgs.Empty);
                Assert.False(Ui.Get<MenuItem>(report, "menuItemSelectToContacts").Enabled);
                Assert.False(Ui.Get<MenuItem>(report, "menuItemSelectCcContacts").Enabled);
                Settings.EmailClientTypeName = "ActiveSync";
                Ui.Call(report, "menuItemMenu_Popup", null, EventArgs.Empty);
                Assert.True(Ui.Get<MenuItem>(report, "menuItemSelectToContacts").Enabled);
                Ui.Call(report, "menuItemCancel_Click");
            });
            Ui.Call(Main, "menuItemEmail_Click");
            // Cancel sends nothing, so the outbox folder is never created.
            Assert.False(Directory.Exists(outbox));
        }

        [Fact]
        public void SettingsListTheMessageStoresAndTheChosenOneCarriesTheMail()
        {
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.05);
            StartProgram();
            Ui.OnNextDialog("FormSettings", delegate(Form f)
            {
                ComboBox stores = Ui.Get<ComboBox>(f, "comboBoxEmail");
                // The combo lists the stores from JALVENIX_MAIL_STORES in their order and shows
                // the saved store.
                Assert.Equal(new object[] { "ActiveSync", "BlackBerry" }, new System.Collections.ArrayList(stores.Items).ToArray());
                Assert.Equal("ActiveSync", stores.Text);
                ((FormSettings)f).EmailClientTypeName = "BlackBerry";
                Ui.Call(f, "menuItemDone_Click");
            });
            Ui.Call(Main, "menuItemSettings_Click");
            Assert.Equal("BlackBerry", Settings.EmailClientTypeName);

            // EmailReport takes file names plus To and Cc lists, and returns true once the message
            // is in the outbox.
            Assert.True(ClassReport.EmailReport(new System.Collections.ArrayList { Settings.BatchToFileName("Batch 1") },
                new System.Collections.ArrayList { "ann@example.com" }, new System.Collections.ArrayList()));
            Assert.Contains("Store: BlackBerry", File.ReadAllText(Path.Combine(Directory.GetDirectories(outbox)[0], "message.txt")));

            // A store the mail system does not have sends nothing.
            Settings.EmailClientTypeName = "Exchange";
            // The answer is queued before the call, so the message box raised for an unknown store
            // closes with OK.
            Ui.AnswerMessageBox("OK");
            Assert.False(ClassReport.EmailReport(new System.Collections.ArrayList { Settings.BatchToFileName("Batch 1") },
                new System.Collections.ArrayList { "ann@example.com" }, new System.Collections.ArrayList()));
            // Only the one folder from the earlier send is there.
            Assert.Single(Directory.GetDirectories(outbox));
        }

        [Fact]
        public void ViewDetailsShowsTheContactsNameAndAddresses()
        {
            // The contact list is opened directly, without the report dialog.
            FormSelectContact select = new FormSelectContact();
            select.Show();
            Ui.Pump();
            ListView contacts = Ui.Get<ListView>(select, "listViewContacts");
            // View details acts on the focused row, which is Bob's.
            contacts.Items[1].Focused = true;
            string[] details = null;
            Ui.OnNextDialog("FormViewContact", delegate(Form view)
            {
                ListView rows = (ListView)view.Controls[0];
                details = new string[rows.Items.Count];
                for (int i = 0; i < details.Length; i++)
                    details[i] = rows.Items[i].Text + "=" + rows.Items[i].SubItems[1].Text;
                Ui.Call(view, "menuItemOK_Click");
            });
            Ui.Call(select, "menuItemViewContact_Click");
            select.Close();
            // The details list every address slot, including an empty one.
            Assert.Equal(new[] { "Name=Bob Jones", "E-mail=", "E-mail 2=bob@example.com", "E-mail 3=bob2@example.com" }, details);
        }
    }
}
