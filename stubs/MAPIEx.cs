// Stand-in for MAPIEx (the handheld's MAPI mail wrapper): only the members the program calls.
// The message stores are the comma-separated names in JALVENIX_MAIL_STORES (default
// "ActiveSync"); a sent message is written as a folder (message.txt with its recipients, subject
// and body, plus copies of the attachments) into the folder named by JALVENIX_OUTBOX (default
// ~/JalveNixOutbox), where a person can read it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MAPIEx
{
    public class NetMAPI
    {
        static bool initialised;
        bool loggedIn;
        string store;
        bool draftsOpen;

        public static bool Init()
        {
            initialised = true;
            return true;
        }

        public static void Term()
        {
            initialised = false;
        }

        static string[] Stores
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("JALVENIX_MAIL_STORES");
                if (setting == null)
                    setting = "ActiveSync";
                return setting.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public bool Login()
        {
            loggedIn = initialised;
            return loggedIn;
        }

        public void Logout()
        {
            loggedIn = false;
            store = null;
            draftsOpen = false;
        }

        public int GetMessageStoreCount()
        {
            return loggedIn ? Stores.Length : 0;
        }

        public string GetMessageStoreName(int index)
        {
            return Stores[index].Trim();
        }

        public bool OpenMessageStore(string name)
        {
            store = null;
            if (!loggedIn)
                return false;
            foreach (string s in Stores)
                if (s.Trim() == name)
                    store = name;
            return store != null;
        }

        public bool OpenDrafts()
        {
            draftsOpen = store != null;
            return draftsOpen;
        }

        internal string Store
        {
            get { return draftsOpen ? store : null; }
        }
    }

    public class MAPIMessage
    {
        public enum Priority { IMPORTANCE_LOW = 0, IMPORTANCE_NORMAL = 1, IMPORTANCE_HIGH = 2 }

        public enum RecipientType { TO = 1, CC = 2, BCC = 3 }

        string store;
        Priority priority;
        string subject = "";
        string body = "";
        readonly List<string> recipients = new List<string>();
        readonly List<string> attachments = new List<string>();

        public bool Create(NetMAPI mapi, Priority priority)
        {
            store = mapi.Store;
            this.priority = priority;
            return store != null;
        }

        /// <summary>addresses is ';'-separated; types holds one type for each address.</summary>
        public bool AddRecipient(string addresses, RecipientType[] types)
        {
            string[] list = addresses.Split(';');
            if (list.Length != types.Length)
                return false;
            for (int i = 0; i < list.Length; i++)
                recipients.Add(types[i] + ": " + list[i].Trim());
            return true;
        }

        public void SetSubject(string subject)
        {
            this.subject = subject;
        }

        public void SetBody(string body)
        {
            this.body = body;
        }

        public bool AddAttachment(string file)
        {
            if (!File.Exists(file))
                return false;
            attachments.Add(file);
            return true;
        }

        public bool Send()
        {
            string outbox = Environment.GetEnvironmentVariable("JALVENIX_OUTBOX");
            if (string.IsNullOrEmpty(outbox))
                outbox = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "JalveNixOutbox");
            string folder = Path.Combine(outbox, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));
            Directory.CreateDirectory(folder);
            StringBuilder text = new StringBuilder();
            text.AppendLine("Store: " + store);
            text.AppendLine("Priority: " + priority);
            foreach (string r in recipients)
                text.AppendLine(r);
            text.AppendLine("Subject: " + subject);
            foreach (string a in attachments)
            {
                text.AppendLine("Attachment: " + Path.GetFileName(a));
                File.Copy(a, Path.Combine(folder, Path.GetFileName(a)), true);
            }
            text.AppendLine("Body:");
            text.Append(body);
            File.WriteAllText(Path.Combine(folder, "message.txt"), text.ToString());
            return true;
        }
    }
}
