// Stand-in for the handheld's Pocket Outlook object model (its contact store): only the members
// the program calls. The contacts are read from the text file named by the JALVENIX_CONTACTS
// environment variable, one contact a line: name;e-mail 1;e-mail 2;e-mail 3.
using System;
using System.Collections.Generic;
using System.IO;

namespace PocketOutlook
{
    public class Contact
    {
        public string FileAs = "";
        public string Email1Address = "";
        public string Email2Address = "";
        public string Email3Address = "";
    }

    /// <summary>
    /// The items of a folder; Item is 1-based, as in Pocket Outlook, and reaches the store only
    /// while the session that read the folder is logged on.
    /// </summary>
    public class ItemCollection
    {
        readonly List<object> items = new List<object>();
        readonly Application session;

        internal ItemCollection(Application session) { this.session = session; }

        internal void Add(object item) { items.Add(item); }

        public int Count
        {
            get { return items.Count; }
        }

        public object Item(int index)
        {
            if (!session.LoggedOn)
                throw new InvalidOperationException("The session has logged off.");
            return items[index - 1];
        }
    }

    public class Folder
    {
        public readonly ItemCollection Items;

        internal Folder(Application session) { Items = new ItemCollection(session); }
    }

    public class Application
    {
        const int olFolderContacts = 10;
        bool loggedOn;

        public void Logon() { loggedOn = true; }

        public void Logoff() { loggedOn = false; }

        internal bool LoggedOn { get { return loggedOn; } }

        public Folder GetDefaultFolder(int folder)
        {
            if (!loggedOn)
                throw new InvalidOperationException("Logon first.");
            Folder result = new Folder(this);
            string file = Environment.GetEnvironmentVariable("JALVENIX_CONTACTS");
            if (folder != olFolderContacts || string.IsNullOrEmpty(file) || !File.Exists(file))
                return result;
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length == 0)
                    continue;
                string[] fields = (line + ";;;").Split(';');
                Contact contact = new Contact();
                contact.FileAs = fields[0].Trim();
                contact.Email1Address = fields[1].Trim();
                contact.Email2Address = fields[2].Trim();
                contact.Email3Address = fields[3].Trim();
                result.Items.Add(contact);
            }
            return result;
        }
    }
}
