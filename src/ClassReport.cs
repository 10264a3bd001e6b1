using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace JalveNix
{
    /// <summary>
    /// E-mails batches as a report: each batch goes as its text export, attached to one message.
    /// </summary>
    public class ClassReport
    {
        public const string Subject = "Batch report";

        /// <summary>
        /// Writes each batch file's text export into the temporary folder and sends them all to
        /// the To and Cc addresses. Returns false, after telling the user, when the mail is not
        /// sent.
        /// </summary>
        public static bool EmailReport(ArrayList fileNames, ArrayList toAddresses, ArrayList ccAddresses)
        {
            ArrayList attachments = new ArrayList();
            string body = "";
            foreach (string fileName in fileNames)
            {
                ClassBatch batch = new ClassBatch();
                batch.LoadFromFile(fileName);
                string textFileName = Path.Combine(Path.GetTempPath(), batch.BatchID + ".txt");
                batch.ExportToText(textFileName);
                attachments.Add(textFileName);
                body += batch.BatchID + "\r\n";
            }
            bool sent = ClassSendEmail.Send(toAddresses, ccAddresses, Subject, body, attachments);
            if (!sent)
                MessageBox.Show("The report could not be sent.", Subject);
            return sent;
        }
    }
}
