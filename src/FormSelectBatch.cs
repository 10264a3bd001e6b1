/*
 * Lists the batch files in the storage folder and serves as the main form: it opens, creates,
 * renames, deletes and e-mails batches, and connects to or disconnects from the gauge chosen by
 * name. On load it registers itself with the analysis and connection singletons, loads the gauges,
 * fills the list from each file's header, and may open a connection. The chosen gauge's name is
 * kept in Settings.GaugeName: the combo box writes it, and most methods look it up with
 * IndexOfGauge, where -1 means no usable gauge. Status events, a one-shot 250 ms timer and a
 * repeating 250 ms timer all lead to UpdateGaugeConnectionSelection. That method swaps the gauge
 * combo box and connect button for a read-only name box and a disconnect button while a gauge
 * thread is connected or running.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using JalveNix.BlueTooth;

namespace JalveNix
{
    /// <summary>
    /// Main form. When it closes, the framework raises Closing, which closes the connection, and
    /// then Closed, which shuts down the Bluetooth selection singleton.
    /// </summary>
    public class FormSelectBatch : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenuBatches;
        private System.Windows.Forms.ListView listViewBatches;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ImageList imageListBatches;
        private System.Windows.Forms.MenuItem menuItemNewBatch;
        private System.Windows.Forms.MenuItem menuItemMenu;
        private System.Windows.Forms.Label labelGaugeStatus;
        /// <summary>
        /// One-shot timer with a 1 ms interval. Resize events only enable it, so the column width
        /// is set on the next tick, and repeated resizes before it fires just re-enable the same
        /// timer.
        /// </summary>
        private System.Windows.Forms.Timer timerScaleColumn;

        // Required designer variable.
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuItem menuItemManageGauges;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemRename;
        private System.Windows.Forms.MenuItem menuItemDelete;

        private System.Windows.Forms.ContextMenu contextMenuBatches;
        private System.Windows.Forms.MenuItem menuItemContextRename;
        private System.Windows.Forms.MenuItem menuItemContextDelete;
        private System.Windows.Forms.MenuItem menuItemConnect;
        private System.Windows.Forms.MenuItem menuItemSettings;
        private System.Windows.Forms.MenuItem menuItemEmail;
        private System.Windows.Forms.MenuItem menuItemContextEmail;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem2;
        /// <summary>
        /// Sits at the same location as imageButtonDisconnect and shares its Click handler.
        /// UpdateGaugeConnectionSelection keeps only one of the two visible.
        /// </summary>
        private ImageButton imageButtonConnect;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItemBatchDownload;
        /// <summary>
        /// Read-only box at the same location as comboBoxGauges. It is shown in the combo box's
        /// place while a gauge thread is connected or running.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxGauge;
        private ImageButton imageButtonDisconnect;
        /// <summary>
        /// One-shot 250 ms timer restarted by every status message. When it fires, it rebuilds the
        /// gauge combo box.
        /// </summary>
        private System.Windows.Forms.Timer timerUpdateGaugeSelect;
        private ComboBox comboBoxGauges;
        /// <summary>
        /// Repeating 250 ms poll, started at the end of Load. It keeps the gauge controls in step
        /// with the connection thread's state.
        /// </summary>
        private Timer timerUpdateConnection;

        /// <summary>
        /// Win32 list-view message numbers. LVM_SETEXTENDEDLISTVIEWSTYLE works out to 0x1000 + 54 =
        /// 0x1036.
        /// </summary>
        private enum LVM
        {
            LVM_FIRST = 0x1000,
            LVM_SETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 54)
        }

        /// <summary>
        /// coredll is the Windows CE system library. SendMessage sets an extended list-view style
        /// that the managed ListView does not expose here.
        /// </summary>
        [DllImport("coredll")]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        /// <summary>
        /// Returns the window that holds mouse capture. Load uses it to obtain the list view's
        /// native handle.
        /// </summary>
        [DllImport("coredll")]
        private static extern IntPtr GetCapture();

        private const int LVS_EX_GRADIENT = 0x20000000;
        /// <summary>
        /// Native window handle of listViewBatches, set once in Load and used only for the style
        /// message.
        /// </summary>
        private IntPtr hWndList;

        /// <summary>
        /// InitializeComponent adds two design-time list items. They disappear when Load calls
        /// UpdateBatches, which clears the list first.
        /// </summary>
        public FormSelectBatch()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the Closing handler has already closed the gauge connection.
        /// </summary>
        private void FormSelectBatch_Closed(object sender, System.EventArgs e)
        {
            ClassBlueToothSelect.Instance.Shutdown();
        }

        /// <summary>
        /// Opens a connection to the gauge named in Settings.GaugeName, using its address string
        /// converted to bytes, its PIN code and its type. It throws when the name is not in the
        /// gauge list. Load checks the index before calling, and the connect controls are enabled
        /// only when the index is not -1.
        /// </summary>
        private void SetupGaugeComms()
        {
            byte[] address;
            int gaugeIndex = Gauges.Instance.IndexOfGauge(Settings.GaugeName);

            if (gaugeIndex == -1)
            {
                throw new Exception("Gauge Not Found");
            }

            address = ClassBlueToothBase.StringBTtoByteBT(Gauges.Instance[gaugeIndex].Address);

            ClassConnection.Instance.OpenConnection(address, Gauges.Instance[gaugeIndex].PinCode, Gauges.Instance[gaugeIndex].Type);
            // Sends the message through OnConnectionStatus so the label, button state and delayed
            // gauge-list rebuild update just as they do for any status event.
            OnConnectionStatus("Please Wait...");

            SetupAvailableGauges();
        }

        /// <summary>
        /// Rebuilds the combo box in gauge-list order, so combo index t matches Gauges.Instance[t]
        /// and the gauge index can be used as SelectedIndex. For example, gauges A, B and C with a
        /// saved name of B give index 1, and B is selected.
        /// </summary>
        private void SetupAvailableGauges()
        {
            int gaugeIndex = Gauges.Instance.IndexOfGauge(Settings.GaugeName);

            comboBoxGauges.Items.Clear();
            for (int t = 0; t < Gauges.Instance.Count; t++)
            {
                comboBoxGauges.Items.Add(Gauges.Instance[t].Name);
            }
            if (gaugeIndex != -1)
            {
                comboBoxGauges.SelectedIndex = gaugeIndex;
            }
            else if (comboBoxGauges.Items.Count > 0)
            {
                // The saved name is unknown, so the first gauge is chosen. This raises
                // SelectedIndexChanged, whose handler overwrites and saves Settings.GaugeName with
                // that gauge's name. With no gauges, nothing is selected.
                comboBoxGauges.SelectedIndex = 0;
            }

            UpdateGaugeConnectionSelection();
        }

        private void FormSelectBatch_Load(object sender, System.EventArgs e)
        {
            // Tell the static classes about this form.
            ClassAnalysis.Instance.SetMainForm(this); // Tell the ClassAnalysis this is the main form.
            // These registrations come first, so any later connection or analysis call already has
            // the form.
            ClassConnection.Instance.SetMainForm(this); // Tell the ClassConnectoin this is the main form.

            // Receive status updates from ClassConnection.
            ClassConnection.Instance.ConnectionStatus += new ClassConnection.ConnectionStatusEventHandler(OnConnectionStatus);

            // Load gauges.
            Gauges.Instance.LoadGauges();

            // Setup some UI stuff.
            listViewBatches.Capture = true;
            // Giving the list view mouse capture makes its native window the capture window, so
            // GetCapture returns its handle. Capture is released straight after.
            hWndList = GetCapture();
            listViewBatches.Capture = false;

            // Setup gradient highlighting on the list items.
            SendMessage(hWndList, (int)LVM.LVM_SETEXTENDEDLISTVIEWSTYLE, LVS_EX_GRADIENT, LVS_EX_GRADIENT);
            // SendMessage's wParam is the mask of styles to change and lParam their new values, so
            // passing LVS_EX_GRADIENT in both turns on only that style. The refresh repaints with
            // it.
            listViewBatches.Refresh();

            // Check to see if the storage area exists and create it if it doesn't.
            if (!Directory.Exists(Settings.StoragePath))
            {
                // UpdateBatches lists this folder, and Directory.GetFiles throws if it does not
                // exist, so the folder is created first.
                Directory.CreateDirectory(Settings.StoragePath);
            }

            // Populate the batch list.
            UpdateBatches();
            // Gauges must already be loaded at this point, or SetupGaugeComms cannot find the
            // saved gauge. With no such gauge the program starts disconnected.
            if (Settings.ConnectOnStartup && Gauges.Instance.IndexOfGauge(Settings.GaugeName) != -1)
            {
                // SetupGaugeComms also rebuilds the gauge combo box, and the call after this
                // branch rebuilds it again either way.
                SetupGaugeComms();
            }
            else
            {
                OnConnectionStatus("Disconnected.");
            }

            // Setup the available gauges for selection.
            SetupAvailableGauges();
            // Polling starts only after the controls have been filled.
            timerUpdateConnection.Enabled = true;
        }

        /// <summary>
        /// Handles ClassConnection.ConnectionStatus and is also called directly with local
        /// messages. It updates the buttons now and restarts the one-shot timer that rebuilds the
        /// gauge list 250 ms later.
        /// </summary>
        private void OnConnectionStatus(string status)
        {
            labelGaugeStatus.Text = status;
            UpdateGaugeConnectionSelection();
            timerUpdateGaugeSelect.Enabled = true;
        }

        /// <summary>
        /// Decides which gauge controls are shown. A thread that is Running but not yet Connected
        /// still shows the name box and disconnect button, so a connection attempt can be closed
        /// from that button. With no thread, or one that is neither connected nor running, the
        /// combo box and connect button are shown.
        /// </summary>
        private void UpdateGaugeConnectionSelection()
        {
            int index = Gauges.Instance.IndexOfGauge(Settings.GaugeName);

            // Enabled state depends only on whether the saved gauge name is found. Visibility is
            // decided separately below.
            imageButtonConnect.Enabled = (index != -1);
            menuItemNewBatch.Enabled = (index != -1);

            // Check to see if we are connected.
            if (ClassConnection.Instance.GaugeThread != null)
            {
                if (ClassConnection.Instance.GaugeThread.Connected ||
                    ClassConnection.Instance.GaugeThread.Running)
                {
                    comboBoxGauges.Visible = false;
                    // Shows the saved name rather than the combo text, because the combo box is
                    // hidden while connected.
                    textBoxGauge.Text = Settings.GaugeName;
                    textBoxGauge.Visible = true;
                    imageButtonDisconnect.Visible = true;
                    imageButtonConnect.Visible = false;
                }
                else
                {
                    comboBoxGauges.Visible = true;
                    textBoxGauge.Visible = false;
                    imageButtonDisconnect.Visible = false;
                    imageButtonConnect.Visible = true;
                }
            }
            else
            {
                comboBoxGauges.Visible = true;
                textBoxGauge.Visible = false;
                imageButtonDisconnect.Visible = false;
                imageButtonConnect.Visible = true;
            }
        }

        /// <summary>
        /// The list uses one-click activation, so a single tap opens the batch. The item text is
        /// mapped to its file, loaded into the shared active batch, and the analysis view is
        /// opened.
        /// </summary>
        private void listViewBatches_ItemActivate(object sender, System.EventArgs e)
        {
            // Load the selected batch file from storage and display it.
            if (listViewBatches.SelectedIndices.Count == 1)
            {
                string selectedFile = Settings.BatchToFileName(listViewBatches.Items[listViewBatches.SelectedIndices[0]].Text);
                // The current view is captured before loading. The view is kept except that
                // Logging becomes Measurements for any batch whose type is not Climate; a Climate
                // batch stays in Logging.
                ClassAnalysis.AnalysisType newAnalysisType = ClassAnalysis.Instance.ActiveAnalysis;
                ClassBatch.ActiveBatch.LoadFromFile(selectedFile);
                ClassBatch.ActiveColumn = 0;
                // Column and reading count start from zero for the newly loaded batch.
                ClassConnection.Instance.ReceivedReadingCount = 0; // Clear!
                if ((ClassBatch.ActiveBatch.BatchType != ClassBatch.BatchTypes.Climate) && (newAnalysisType == ClassAnalysis.AnalysisType.Logging))
                {
                    // Make it measurements view if it is not a climate batch or we were not already in logging view.
                    newAnalysisType = ClassAnalysis.AnalysisType.Measurements;
                }
                // Warnings are cleared after LoadFromFile, so none carried over from earlier show
                // in the opened view.
                ClassBatch.ActiveBatch.ClearWarnings();
                ClassAnalysis.Instance.OpenAnalysis(newAnalysisType);
            }
        }

        /// <summary>
        /// Refreshes and selects the row for a batch file given by full name. Matching is exact
        /// string equality against Settings.BatchToFileName of each row's text, so callers must
        /// pass the same form. If no row matches and the file exists, the whole list is reloaded
        /// and searched again. Otherwise nothing is selected.
        /// </summary>
        public void UpdateBatchItem(string fileName)
        {
            // Find the item in the list
            string itemFileName;
            foreach (ListViewItem item in listViewBatches.Items)
            {
                itemFileName = Settings.BatchToFileName(item.Text);
                if (itemFileName == fileName)
                {
                    // We found it, update it.
                    item.SubItems.Clear();
                    // The row is rebuilt from the file itself: its name without extension and the
                    // reading count from its header. Its icon is left as it was.
                    item.Text = System.IO.Path.GetFileNameWithoutExtension(itemFileName);
                    ClassBatch.BatchHeaderStruct batchHeader;
                    batchHeader = ClassBatch.GetBatchHeader(itemFileName);
                    item.SubItems.Add(batchHeader.ReadingCount.ToString());
                    item.Selected = true;
                    // Scrolls the refreshed row into view so the user sees the updated count.
                    listViewBatches.EnsureVisible(item.Index);
                    // All done here.
                    return;
                }
            }

            // Check if we even have this file
            if (File.Exists(fileName))
            {
                // Update batches, we didn't find any reference to added file.
                UpdateBatches();
            }

            // Now find the item again.
            string newItemFileName;
            // Second pass after the possible reload. A file that does not exist, or whose name
            // still matches no row, leaves the selection unchanged.
            foreach (ListViewItem item in listViewBatches.Items)
            {
                newItemFileName = Settings.BatchToFileName(item.Text);
                if (newItemFileName == fileName)
                {
                    item.Selected = true;
                    listViewBatches.EnsureVisible(item.Index);
                    // All done here.
                    return;
                }
            }
        }

        /// <summary>
        /// Raised before Closed, so the connection is closed before the Bluetooth selection shuts
        /// down.
        /// </summary>
        private void FormSelectBatch_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ClassConnection.Instance.CloseConnection();
        }

        /// <summary>
        /// Hooked to both the form's and the list view's Resize. It only starts the one-shot timer,
        /// which sets the width afterwards.
        /// </summary>
        private void FormSelectBatch_Resize(object sender, System.EventArgs e)
        {
            timerScaleColumn.Enabled = true;
        }

        /// <summary>
        /// Rebuilds the list from every file in the storage folder with the batch extension. Each
        /// row gets the file name without extension, the reading count and an icon from its header.
        /// After the update, the first column takes the client width not used by Readings.
        /// </summary>
        private void UpdateBatches()
        {
            // Get and populate batches in the fileing system.
            listViewBatches.BeginUpdate();
            // The try/finally resumes redrawing even if reading a header throws. The exception
            // still reaches the caller.
            try
            {
                // Clear the list.
                listViewBatches.Items.Clear();

                // Get file list from the storage location.
                string[] files = System.IO.Directory.GetFiles(Settings.StoragePath, "*" + ClassBatch.Extension);
                // All paths share the same folder, so the sort order is decided by the file names.
                ArrayList fileList = new ArrayList(files);

                // Sort the list.
                fileList.Sort(StringLogicalComparer.Default);

                // Fill the list with new items.
                ListViewItem item;
                ClassBatch.BatchHeaderStruct batchHeader;
                foreach (string fileName in fileList)
                {
                    item = new ListViewItem(System.IO.Path.GetFileNameWithoutExtension(fileName));
                    batchHeader = ClassBatch.GetBatchHeader(fileName);
                    item.SubItems.Add(batchHeader.ReadingCount.ToString());
                    // The batch type's numeric value picks one of the three images added to
                    // imageListBatches.
                    item.ImageIndex = (int)batchHeader.BatchType;
                    listViewBatches.Items.Add(item);
                }
            }
            finally
            {
                listViewBatches.EndUpdate();
            }
            // Size the columns properly.
            listViewBatches.Columns[0].Width = listViewBatches.ClientRectangle.Width - listViewBatches.Columns[1].Width;
        }

        /// <summary>
        /// Starts a new, unsaved-named batch for the selected gauge and opens the analysis view on
        /// it. It throws if the saved gauge is missing, but the New item is enabled only when
        /// IndexOfGauge finds it.
        /// </summary>
        private void menuItemNewBatch_Click(object sender, System.EventArgs e)
        {
            // Create a unique new batch name.
            string fileName = Settings.StoragePath + "\\";
            int count;
            int index;

            // Get the index of the gauge we should be using.
            index = Gauges.Instance.IndexOfGauge(Settings.GaugeName);

            if (index == -1)
            {
                throw new Exception("Gauge Not Found");
            }

            // A little batch naming logic below here to ensure we don't use the same name twice.
            ClassAnalysis.AnalysisType newAnalysisType = ClassAnalysis.Instance.ActiveAnalysis;
            // Finds the first free "Batch N" name. For example, with "Batch 1" and "Batch 2" on
            // disk, count stops at 3. Only files on disk are checked.
            for (count = 1; File.Exists(fileName + (string.Format("Batch {0}" + ClassBatch.Extension, count))); count++)
            {
                ;
            }
            fileName += (string.Format("Batch {0}" + ClassBatch.Extension, count));

            // Clear the active batch and set a new file name for it.
            ClassBatch.ActiveBatch.Clear();
            ClassBatch.ActiveBatch.FileName = fileName;
            // The batch type comes from the gauge and decides below whether a Logging view is
            // kept.
            ClassBatch.ActiveBatch.BatchType = Gauges.Instance[index].BatchType;
            ClassBatch.ActiveColumn = 0;
            // Same view rule as when opening a batch: Logging is kept only for Climate batches.
            if ((ClassBatch.ActiveBatch.BatchType != ClassBatch.BatchTypes.Climate) && (newAnalysisType == ClassAnalysis.AnalysisType.Logging))
            {
                // Make it measurements view if it is not a climate batch or we were not already in logging view.
                newAnalysisType = ClassAnalysis.AnalysisType.Measurements;
            }

            // Open measurements view with this new batch file.
            ClassAnalysis.Instance.OpenAnalysis(newAnalysisType);
        }

        private void timerScaleColumn_Tick(object sender, System.EventArgs e)
        {
            // Disabling first makes the timer one-shot. The first column then gets the client
            // width minus the Readings column, for example 240 - 60 = 180 pixels.
            timerScaleColumn.Enabled = false;

            // Size the columns properly.
            listViewBatches.Columns[0].Width = listViewBatches.ClientRectangle.Width - listViewBatches.Columns[1].Width;
        }

        private void menuItemExit_Click(object sender, System.EventArgs e)
        {
            // Close raises Closing and Closed, which close the connection and shut down Bluetooth.
            Close();
        }

        /// <summary>
        /// Renames the single selected batch. The dialog is filled in with the row's text, and both
        /// the batch file and its optional image are moved to the paths derived from the new name.
        /// </summary>
        private void menuItemRename_Click(object sender, System.EventArgs e)
        {
            // Check to see if one item is selected...
            if (listViewBatches.SelectedIndices.Count == 1)
            {
                // Get the text value of the item.
                FormRename rename = new FormRename();
                string oldFileName = Settings.BatchToFileName(listViewBatches.Items[listViewBatches.SelectedIndices[0]].Text);
                string oldImageFileName = Settings.BatchToImageFileName(listViewBatches.Items[listViewBatches.SelectedIndices[0]].Text);
                rename.FileName = listViewBatches.Items[listViewBatches.SelectedIndices[0]].Text;
                if (rename.ShowDialog() == DialogResult.OK)
                {
                    string newFileName = Settings.BatchToFileName(rename.FileName);
                    string newImageFileName = Settings.BatchToImageFileName(rename.FileName);

                    // Try to move the batch file and change the name of the list item.
                    try
                    {
                        // If the move fails, for example because the name is taken, the error is
                        // shown and the list is read again. The image is only moved after the batch
                        // file has been moved.
                        File.Move(oldFileName, newFileName);

                        // Move the image too.
                        if (File.Exists(oldImageFileName))
                        {
                            File.Move(oldImageFileName, newImageFileName);
                        }

                        // Only the row text changes. The list is not re-sorted, so the row keeps
                        // its position until the next UpdateBatches.
                        listViewBatches.Items[listViewBatches.SelectedIndices[0]].Text = rename.FileName;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        // Reloading from disk makes the list match whatever was actually moved.
                        // For example, if the batch moved but its image did not, the row shows the
                        // new name.
                        UpdateBatches();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the single selected batch and its image after confirmation. The dialog is
        /// FormMessage when PlatformDetector.IsWM5() is true, and otherwise a message box whose
        /// default button is No.
        /// </summary>
        private void menuItemDelete_Click(object sender, System.EventArgs e)
        {
            if (listViewBatches.SelectedIndices.Count == 1)
            {
                string fileToDelete = Settings.BatchToFileName(listViewBatches.Items[listViewBatches.SelectedIndices[0]].Text);
                string imageFileToDelete = Settings.BatchToImageFileName(listViewBatches.Items[listViewBatches.SelectedIndices[0]].Text);

                // Confirm user wants to delete the item.
                DialogResult dialogResult;
                
                if (PlatformDetector.IsWM5())
                {
                    FormMessage formMessage = new FormMessage();

                    dialogResult = formMessage.ShowDialog("Selected item(s) will\nbe permanently deleted.\n\nContinue?");
                }
                else
                {
                    dialogResult = MessageBox.Show("Selected item(s) will\nbe permanently deleted.\nContinue?",
                                                    "VelvoroMaster Mobile", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                }

                if (dialogResult == DialogResult.Yes)
                {
                    // Delete the file...
                    File.Delete(fileToDelete);

                    // Remove the item from the list.
                    int index = listViewBatches.SelectedIndices[0];

                    // Remove the image of it too.
                    if (File.Exists(imageFileToDelete))
                    {
                        File.Delete(imageFileToDelete);
                    }
                    listViewBatches.BeginUpdate();
                    try
                    {
                        // The index is saved first because the item's selection is lost on
                        // removal.
                        listViewBatches.Items.Remove(listViewBatches.Items[index]);
                    }
                    finally
                    {
                        listViewBatches.EndUpdate();
                    }

                    // Selects the row that now occupies the same index. For example, deleting
                    // index 2 of 5 leaves 4 rows and selects the new index 2; deleting index 4 of
                    // 5 selects index 3; deleting the only row selects nothing.
                    if (index < listViewBatches.Items.Count)
                    {
                        // Select the next item in the list.
                        listViewBatches.Items[index].Selected = true;
                    }
                    else
                    {
                        if (listViewBatches.Items.Count > 0)
                        {
                            // Select the item at the end of the list.  The index of the item has changed.
                            listViewBatches.Items[listViewBatches.Items.Count - 1].Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the main Menu item and the list's context menu. It sets every item's state
        /// just before it shows.
        /// </summary>
        private void menuItemMenu_Popup(object sender, System.EventArgs e)
        {
            // Possibly change enabled states based on selected items...
            menuItemRename.Enabled = (listViewBatches.SelectedIndices.Count == 1);
            // Rename and Delete need exactly one selected row, the same test their handlers use.
            menuItemContextRename.Enabled = (listViewBatches.SelectedIndices.Count == 1);

            menuItemDelete.Enabled = (listViewBatches.SelectedIndices.Count == 1);
            menuItemContextDelete.Enabled = (listViewBatches.SelectedIndices.Count == 1);

            int index = Gauges.Instance.IndexOfGauge(Settings.GaugeName);

            // While connected, Download is enabled only once the thread reports Connected, and the
            // item reads "Disconnect". Otherwise Connect is enabled only when the saved gauge is
            // found.
            if (ClassConnection.Instance.IsConnected)
            {
                menuItemBatchDownload.Enabled = ClassConnection.Instance.GaugeThread.Connected;
                menuItemConnect.Enabled = true;
                menuItemConnect.Text = "Disconnect";
            }
            else
            {
                menuItemBatchDownload.Enabled = false;
                menuItemConnect.Enabled = (index != -1);
                menuItemConnect.Text = "Connect";
            }
        }

        /// <summary>
        /// Shared by the Connect menu item and both image buttons. A running thread is closed; in
        /// every other case, including a thread that exists but is not running, a new connection is
        /// opened.
        /// </summary>
        private void menuItemConnect_Click(object sender, System.EventArgs e)
        {
            if (ClassConnection.Instance.GaugeThread != null)
            {
                if (ClassConnection.Instance.GaugeThread.Running)
                {
                    ClassConnection.Instance.CloseConnection();
                    return;
                }
            }

            SetupGaugeComms();
        }

        /// <summary>
        /// Copies four settings into the dialog. They are written back and persisted with
        /// Settings.Update only on OK, and ConnectOnStartup is read in Load.
        /// </summary>
        private void menuItemSettings_Click(object sender, System.EventArgs e)
        {
            FormSettings formSettings = new FormSettings();
            formSettings.ConnectOnStart = Settings.ConnectOnStartup;
            formSettings.ThicknessUnits = Settings.CurrentThicknessUnits;
            formSettings.TemperatureUnits = Settings.CurrentTemperatureUnits;
            formSettings.EmailClientTypeName = Settings.EmailClientTypeName;

            if (formSettings.ShowDialog() == DialogResult.OK)
            {
                Settings.ConnectOnStartup = formSettings.ConnectOnStart;
                Settings.CurrentThicknessUnits = formSettings.ThicknessUnits;
                Settings.CurrentTemperatureUnits = formSettings.TemperatureUnits;
                Settings.EmailClientTypeName = formSettings.EmailClientTypeName;
                Settings.Update();
            }
        }

        private void menuItemEmail_Click(object sender, System.EventArgs e)
        {
            FormReport formReport = new FormReport();
            // FileNames starts empty. With exactly one row selected, that batch is added;
            // otherwise the dialog opens with no files.
            formReport.FileNames.Clear();
            if (listViewBatches.SelectedIndices.Count == 1)
            {
                string fileName = Settings.BatchToFileName(listViewBatches.Items[listViewBatches.SelectedIndices[0]].Text);
                formReport.FileNames.Add(fileName);
            }

            if ( formReport.ShowDialog() == DialogResult.OK)
            {
                // Send the email.
                ClassReport.EmailReport(formReport.FileNames, formReport.ToAddresses, formReport.CcAddresses);
            }
        }

        private void menuItemBatchDownload_Click(object sender, System.EventArgs e)
        {
            // Show the batch download form and refresh the list when it succeeds.
            FormBatchDownload formBatchDownload = new FormBatchDownload();
            if (formBatchDownload.ShowDialog() == DialogResult.OK)
            {
                // Downloaded batches are new files, so the list is reloaded only when the dialog
                // returns OK.
                UpdateBatches();
            }
        }

        private void menuItemManageGauges_Click(object sender, System.EventArgs e)
        {
            // Show the form to edit or add a new gauge for connection list.
            FormManageGauges formManageGauges = new FormManageGauges();
            if (formManageGauges.ShowDialog() == DialogResult.OK)
            {
                // On OK, the gauge list is saved and the combo box rebuilt. The rebuild can change
                // and save Settings.GaugeName if the saved gauge was removed.
                Gauges.Instance.SaveGauges();
                SetupAvailableGauges();
            }
        }

        private void timerUpdateGaugeSelect_Tick(object sender, System.EventArgs e)
        {
            // Disabling first makes this one rebuild per status burst.
            timerUpdateGaugeSelect.Enabled = false;
            SetupAvailableGauges();
        }

        private void comboBoxGauges_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Also fires when SetupAvailableGauges sets SelectedIndex, so each rebuild writes and
            // saves the name again.
            Settings.GaugeName = comboBoxGauges.Text;
            Settings.Update();
            UpdateGaugeConnectionSelection();
        }

        private void timerUpdateConnection_Tick(object sender, System.EventArgs e)
        {
            // Repeats every 250 ms for the life of the form.
            UpdateGaugeConnectionSelection();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The connection is closed earlier, in
            // the Closing handler.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectBatch));
            this.mainMenuBatches = new System.Windows.Forms.MainMenu();
            this.menuItemNewBatch = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemConnect = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemBatchDownload = new System.Windows.Forms.MenuItem();
            this.menuItemManageGauges = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.menuItemRename = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemEmail = new System.Windows.Forms.MenuItem();
            this.menuItemSettings = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.listViewBatches = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuBatches = new System.Windows.Forms.ContextMenu();
            this.menuItemContextDelete = new System.Windows.Forms.MenuItem();
            this.menuItemContextRename = new System.Windows.Forms.MenuItem();
            this.menuItemContextEmail = new System.Windows.Forms.MenuItem();
            this.imageListBatches = new System.Windows.Forms.ImageList();
            this.labelGaugeStatus = new System.Windows.Forms.Label();
            this.timerScaleColumn = new System.Windows.Forms.Timer();
            this.textBoxGauge = new System.Windows.Forms.TextBox();
            this.timerUpdateGaugeSelect = new System.Windows.Forms.Timer();
            this.imageButtonConnect = new ImageButton();
            this.imageButtonDisconnect = new ImageButton();
            this.comboBoxGauges = new System.Windows.Forms.ComboBox();
            this.timerUpdateConnection = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // mainMenuBatches
            // 
            this.mainMenuBatches.MenuItems.Add(this.menuItemNewBatch);
            this.mainMenuBatches.MenuItems.Add(this.menuItemMenu);
            // 
            // menuItemNewBatch
            // 
            this.menuItemNewBatch.Text = "New";
            this.menuItemNewBatch.Click += new System.EventHandler(this.menuItemNewBatch_Click);
            // 
            // menuItemMenu
            // 
            this.menuItemMenu.MenuItems.Add(this.menuItemConnect);
            this.menuItemMenu.MenuItems.Add(this.menuItem3);
            this.menuItemMenu.MenuItems.Add(this.menuItemBatchDownload);
            this.menuItemMenu.MenuItems.Add(this.menuItemManageGauges);
            this.menuItemMenu.MenuItems.Add(this.menuItem2);
            this.menuItemMenu.MenuItems.Add(this.menuItemDelete);
            this.menuItemMenu.MenuItems.Add(this.menuItemRename);
            this.menuItemMenu.MenuItems.Add(this.menuItem1);
            this.menuItemMenu.MenuItems.Add(this.menuItemEmail);
            this.menuItemMenu.MenuItems.Add(this.menuItemSettings);
            this.menuItemMenu.MenuItems.Add(this.menuItem5);
            this.menuItemMenu.MenuItems.Add(this.menuItemExit);
            this.menuItemMenu.Text = "Menu";
            this.menuItemMenu.Popup += new System.EventHandler(this.menuItemMenu_Popup);
            // 
            // menuItemConnect
            // 
            this.menuItemConnect.Text = "Connect";
            this.menuItemConnect.Click += new System.EventHandler(this.menuItemConnect_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "-";
            // 
            // menuItemBatchDownload
            // 
            this.menuItemBatchDownload.Text = "Download Batches...";
            this.menuItemBatchDownload.Click += new System.EventHandler(this.menuItemBatchDownload_Click);
            // 
            // menuItemManageGauges
            // 
            this.menuItemManageGauges.Text = "Manage Gauges...";
            this.menuItemManageGauges.Click += new System.EventHandler(this.menuItemManageGauges_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "-";
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Text = "Delete";
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItemRename
            // 
            this.menuItemRename.Text = "Rename...";
            this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // menuItemEmail
            // 
            this.menuItemEmail.Text = "Send via E-mail...";
            this.menuItemEmail.Click += new System.EventHandler(this.menuItemEmail_Click);
            // 
            // menuItemSettings
            // 
            this.menuItemSettings.Text = "Settings";
            this.menuItemSettings.Click += new System.EventHandler(this.menuItemSettings_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Text = "Exit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // listViewBatches
            // 
            this.listViewBatches.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listViewBatches.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewBatches.Columns.Add(this.columnHeader1);
            this.listViewBatches.Columns.Add(this.columnHeader2);
            this.listViewBatches.ContextMenu = this.contextMenuBatches;
            this.listViewBatches.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.listViewBatches.FullRowSelect = true;
            this.listViewBatches.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            listViewItem1.ImageIndex = 0;
            listViewItem1.Text = "Test";
            listViewItem1.SubItems.Add("45");
            listViewItem2.ImageIndex = 0;
            listViewItem2.Text = "Test 2";
            listViewItem2.SubItems.Add("4");
            this.listViewBatches.Items.Add(listViewItem1);
            this.listViewBatches.Items.Add(listViewItem2);
            this.listViewBatches.Location = new System.Drawing.Point(-1, 49);
            this.listViewBatches.Name = "listViewBatches";
            this.listViewBatches.Size = new System.Drawing.Size(242, 220);
            this.listViewBatches.SmallImageList = this.imageListBatches;
            this.listViewBatches.TabIndex = 0;
            this.listViewBatches.View = System.Windows.Forms.View.Details;
            this.listViewBatches.ItemActivate += new System.EventHandler(this.listViewBatches_ItemActivate);
            // The list can change size without the form, as when the form's scroll bar appears.
            this.listViewBatches.Resize += new System.EventHandler(this.FormSelectBatch_Resize);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Batch ID";
            this.columnHeader1.Width = 170;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Readings";
            this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader2.Width = 60;
            // 
            // contextMenuBatches
            // 
            this.contextMenuBatches.MenuItems.Add(this.menuItemContextDelete);
            this.contextMenuBatches.MenuItems.Add(this.menuItemContextRename);
            this.contextMenuBatches.MenuItems.Add(this.menuItemContextEmail);
            this.contextMenuBatches.Popup += new System.EventHandler(this.menuItemMenu_Popup);
            // 
            // menuItemContextDelete
            // 
            this.menuItemContextDelete.Text = "Delete";
            this.menuItemContextDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItemContextRename
            // 
            this.menuItemContextRename.Text = "Rename...";
            this.menuItemContextRename.Click += new System.EventHandler(this.menuItemRename_Click);
            // 
            // menuItemContextEmail
            // 
            this.menuItemContextEmail.Text = "Send via Email...";
            this.menuItemContextEmail.Click += new System.EventHandler(this.menuItemEmail_Click);
            // 
            // imageListBatches
            // 
            this.imageListBatches.Images.Clear();
            this.imageListBatches.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageListBatches.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageListBatches.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            // 
            // labelGaugeStatus
            // 
            this.labelGaugeStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelGaugeStatus.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelGaugeStatus.Location = new System.Drawing.Point(3, 30);
            this.labelGaugeStatus.Name = "labelGaugeStatus";
            this.labelGaugeStatus.Size = new System.Drawing.Size(234, 17);
            this.labelGaugeStatus.Text = "Please wait...";
            // 
            // timerScaleColumn
            // 
            this.timerScaleColumn.Interval = 1;
            this.timerScaleColumn.Tick += new System.EventHandler(this.timerScaleColumn_Tick);
            // 
            // textBoxGauge
            // 
            this.textBoxGauge.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxGauge.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.textBoxGauge.Location = new System.Drawing.Point(3, 6);
            this.textBoxGauge.Name = "textBoxGauge";
            this.textBoxGauge.ReadOnly = true;
            this.textBoxGauge.Size = new System.Drawing.Size(209, 19);
            this.textBoxGauge.TabIndex = 17;
            this.textBoxGauge.Visible = false;
            // 
            // timerUpdateGaugeSelect
            // 
            this.timerUpdateGaugeSelect.Interval = 250;
            this.timerUpdateGaugeSelect.Tick += new System.EventHandler(this.timerUpdateGaugeSelect_Tick);
            // 
            // imageButtonConnect
            // 
            this.imageButtonConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButtonConnect.BackColor = System.Drawing.SystemColors.Control;
            this.imageButtonConnect.DisabledImage = ((System.Drawing.Image)(resources.GetObject("imageButtonConnect.DisabledImage")));
            this.imageButtonConnect.Down = false;
            this.imageButtonConnect.Image = ((System.Drawing.Image)(resources.GetObject("imageButtonConnect.Image")));
            this.imageButtonConnect.Location = new System.Drawing.Point(215, 6);
            this.imageButtonConnect.Name = "imageButtonConnect";
            this.imageButtonConnect.Size = new System.Drawing.Size(22, 21);
            this.imageButtonConnect.TabIndex = 16;
            this.imageButtonConnect.Click += new System.EventHandler(this.menuItemConnect_Click);
            // 
            // imageButtonDisconnect
            // 
            this.imageButtonDisconnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imageButtonDisconnect.BackColor = System.Drawing.SystemColors.Control;
            this.imageButtonDisconnect.Down = false;
            this.imageButtonDisconnect.Image = ((System.Drawing.Image)(resources.GetObject("imageButtonDisconnect.Image")));
            this.imageButtonDisconnect.Location = new System.Drawing.Point(215, 6);
            this.imageButtonDisconnect.Name = "imageButtonDisconnect";
            this.imageButtonDisconnect.Size = new System.Drawing.Size(22, 21);
            this.imageButtonDisconnect.TabIndex = 18;
            this.imageButtonDisconnect.Visible = false;
            this.imageButtonDisconnect.Click += new System.EventHandler(this.menuItemConnect_Click);
            // 
            // comboBoxGauges
            // 
            this.comboBoxGauges.Location = new System.Drawing.Point(3, 6);
            this.comboBoxGauges.Name = "comboBoxGauges";
            this.comboBoxGauges.Size = new System.Drawing.Size(209, 22);
            this.comboBoxGauges.TabIndex = 19;
            this.comboBoxGauges.SelectedIndexChanged += new System.EventHandler(this.comboBoxGauges_SelectedIndexChanged);
            // 
            // timerUpdateConnection
            // 
            this.timerUpdateConnection.Interval = 250;
            this.timerUpdateConnection.Tick += new System.EventHandler(this.timerUpdateConnection_Tick);
            // 
            // FormSelectBatch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.comboBoxGauges);
            this.Controls.Add(this.imageButtonConnect);
            this.Controls.Add(this.labelGaugeStatus);
            this.Controls.Add(this.listViewBatches);
            this.Controls.Add(this.textBoxGauge);
            this.Controls.Add(this.imageButtonDisconnect);
            this.Menu = this.mainMenuBatches;
            this.MinimizeBox = false;
            this.Name = "FormSelectBatch";
            this.Text = "VelvoroMaster Mobile";
            this.Load += new System.EventHandler(this.FormSelectBatch_Load);
            this.Closed += new System.EventHandler(this.FormSelectBatch_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormSelectBatch_Closing);
            this.Resize += new System.EventHandler(this.FormSelectBatch_Resize);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
