/*
 * Shows the active batch on one screen: the readings in a list, the latest non-cancelled reading
 * in large text, and statistics for the active column. When the form is activated, or resized
 * while it is the active analysis, the labels are reset to dashes and a one-shot timer starts. The
 * timer's tick sizes the list and calls BatchUpdate. BatchUpdate rebuilds the cached last-reading
 * strings and fills the statistic labels. A context menu on the list cancels or uncancels the
 * selected reading and recomputes the labels, and the menu items pass view changes and completion
 * to ClassAnalysis.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace JalveNix
{
	public class FormMeasurements : Form
	{
		private System.ComponentModel.IContainer components;

		private MainMenu mainMenuMeasurements;
		private MenuItem menuItemDone;
		private Panel panelStats;
		private Label label1;
		private Label labelMeanValue;
		private Label labelRangeValue;
		private Label label14;
		private Label labelMinValue;
		private Label label11;
		private Label labelMaxValue;
		private Label label9;
		private Label labelCoefValue;
		private Label label6;
		private Label labelSdevValue;
		private Label label4;
		private ToolBar toolBar2;
		private ImageList imageListToolBar;
		private Label labelCountValue;
		private Label label3;
		private UserControlI8Frame userControlReading;
		private CustomListBox customListBoxReadings;
		private Label labelUnits;
		private Timer timerUpdateBatch;
		private MenuItem menuItemMenu;
		private MenuItem menuItemOpenMeasurements;
		private MenuItem menuItemOpenIndividuals;
		private MenuItem menuItemOpenHistogram;
		private MenuItem menuItemOpenPicture;
		private UserControlViewSelect userControlViewSelectMeasurements;
		private ContextMenu contextMenuCancelled;
		private MenuItem menuItemCancel;
		private MenuItem menuItemUncancel;
		private MenuItem menuItemOpenDetails;
		private Label labelBelowLimitValue;
		private Label label5;
		private Label labelAboveLimitValue;
		private Label label8;
		private Label labelBatchName;
		private Label label7;
		private UserControlColumnSelect userControlColumnSelectMeasurements;
		private MenuItem menuItemClearWarnings;
		private MenuItem menuItem2;

		/// <summary>
		/// The active batch's LastModified value as of the last refresh; when the batch's value
		/// differs, the cached reading strings are cleared.
		/// </summary>
		private int lastBatchUpdated;
		/// <summary>
		/// One formatted string per column for the latest non-cancelled reading, indexed by column
		/// and drawn by userControlReading_Paint.
		/// </summary>
		private String[] lastMeasurement;

		public FormMeasurements()
		{
			// Sized to MaxColumns so that any column index the batch uses has a slot.
			lastMeasurement = new String[ClassReading.MaxColumns];
			InitializeComponent();
		}

		/// <summary>
		/// The cache is refreshed first, so the repaint it requests shows the new reading before
		/// the list and labels are updated.
		/// </summary>
		public void BatchUpdate(bool fullUpdate)
		{
			GetLastMeasuredReading();
			UpdateControlsWithBatch();
		}

		private void GetLastMeasuredReading()
		{
			// A changed batch blanks the strings for its ColumnCount columns, so a value from the
			// previous batch is not drawn.
			if (lastBatchUpdated != ClassBatch.ActiveBatch.LastModified)
			{
				lastBatchUpdated = ClassBatch.ActiveBatch.LastModified;
				for (int i = 0; i < ClassBatch.ActiveBatch.ColumnCount; i++)
				{
					lastMeasurement[i] = "";
				}
			}
			// The cache is rebuilt only when the connection reports received readings, and the
			// counter is reset to 0 so the next call does not rebuild it again.
			if (ClassConnection.Instance.ReceivedReadingCount > 0)
			{
				ClassConnection.Instance.ReceivedReadingCount = 0;

				lastBatchUpdated = ClassBatch.ActiveBatch.LastModified;
				int i = -1;
				// Scans backwards for the newest reading that is not cancelled. For example, with
				// Count 5 and readings 4 and 3 cancelled, i becomes 2. If the batch is empty or
				// every reading is cancelled, i stays -1 and every column is blanked.
				for(int j = ClassBatch.ActiveBatch.Count - 1; j >= 0; j--)
				{
					if (!ClassBatch.ActiveBatch.Readings[j].Cancelled)
					{
						i = j;
						break;
					}
				}
				for (int j = 0; j < ClassBatch.ActiveBatch.ColumnCount; j++)
				{
					if (i == -1)
					{
						lastMeasurement[j] = "";
					}
					else
					{
						lastMeasurement[j] = ClassBatch.ActiveBatch.FromBatchStr(j, ClassBatch.ActiveBatch.Readings[i].Value[j]);
					}
				}
			}
			// Runs on every call, so the frame repaints even when nothing was rebuilt.
			userControlReading.Invalidate();
		}

		private void UpdateControlsWithBatch()
		{
			labelUnits.Text = ClassBatch.GetBatchUnitsName(ClassBatch.ActiveColumnUnits);

			// The list is hidden while its scroll bar and selection change, and the finally block
			// shows it again even if one of these calls throws.
			customListBoxReadings.Visible = false;
			try
			{
				customListBoxReadings.UpdateScrollBarVisiblity();
				// Selects and scrolls to the newest reading; on an empty batch both calls receive
				// -1.
				customListBoxReadings.SelectedIndex = ClassBatch.ActiveBatch.Count - 1;
				customListBoxReadings.EnsureVisible(ClassBatch.ActiveBatch.Count - 1);
			}
			finally
			{
				customListBoxReadings.Visible = true;
			}
			UpdateStatLabels();
		}
		private void UpdateStatLabels()
		{
			ClassReadingColumn activeColumn = ClassBatch.ActiveBatch.GetReadingColumn(ClassBatch.ActiveColumn);

			labelBatchName.Text = ClassBatch.ActiveBatch.BatchID;
			labelCountValue.Text = ClassBatch.ActiveBatch.ValidReadingCount.ToString();
			// The statistics are filled only when at least one valid reading exists; otherwise
			// each shows a dash, while the count label still shows the number.
			if (ClassBatch.ActiveBatch.ValidReadingCount > 0)
			{
				labelMeanValue.Text = ClassBatch.ActiveBatch.FromBatchStr(ClassBatch.ActiveColumn, activeColumn.StatMean);
				labelMaxValue.Text = ClassBatch.ActiveBatch.FromBatchStr(ClassBatch.ActiveColumn, activeColumn.StatMax);
				labelMinValue.Text = ClassBatch.ActiveBatch.FromBatchStr(ClassBatch.ActiveColumn, activeColumn.StatMin);
				// Max and min are each converted without offset and rounded to the batch
				// resolution before subtracting, so the range is the difference of the rounded
				// values, formatted with the column's format.
				labelRangeValue.Text = (ClassBatch.ActiveBatch.ToBatchResolution(ClassBatch.ActiveColumn,
					ClassBatch.ActiveBatch.FromBatchValNoOffset(ClassBatch.ActiveColumn, activeColumn.StatMax)) -
					ClassBatch.ActiveBatch.ToBatchResolution(ClassBatch.ActiveColumn,ClassBatch.ActiveBatch.FromBatchValNoOffset(ClassBatch.ActiveColumn, activeColumn.StatMin))).
					ToString(ClassBatch.ActiveBatch.GetColumnReadingFormat(ClassBatch.ActiveColumn));
				// Uses the no-offset formatter, unlike mean, max and min.
				labelSdevValue.Text = ClassBatch.ActiveBatch.FromBatchStrNoOffset(ClassBatch.ActiveColumn, activeColumn.StatSdev);
				// The coefficient gets a fixed one-decimal format rather than the column's format.
				labelCoefValue.Text = activeColumn.StatCoef.ToString("0.0");
			}
			else
			{
				labelMeanValue.Text = "-";
				labelMaxValue.Text = "-";
				labelMinValue.Text = "-";
				labelRangeValue.Text = "-";
				labelSdevValue.Text = "-";
				labelCoefValue.Text = "-";
			}

			// The limit counts depend only on whether each limit is applied, not on the valid
			// reading count.
			if (activeColumn.HighLimitApplied)
			{
				labelAboveLimitValue.Text = activeColumn.ReadingsAboveLimit.ToString();
			}
			else
			{
				labelAboveLimitValue.Text = "-";
			}
			if (activeColumn.LowLimitApplied)
			{
				labelBelowLimitValue.Text = activeColumn.ReadingsBelowLimit.ToString();
			}
			else
			{
				labelBelowLimitValue.Text = "-";
			}
		}

		private void FormMeasurements_Load(object sender, EventArgs e)
		{
			userControlViewSelectMeasurements.SelectedButton = ClassAnalysis.AnalysisType.Measurements;
		}

		/// <summary>
		/// Does the same list handling as UpdateControlsWithBatch, but puts a dash in every
		/// statistic; the real values arrive when the timer tick runs BatchUpdate.
		/// </summary>
		private void InitStatLabels()
		{
			labelUnits.Text = ClassBatch.GetBatchUnitsName(ClassBatch.ActiveColumnUnits);

			customListBoxReadings.Visible = false;
			try
			{
				customListBoxReadings.UpdateScrollBarVisiblity();
				customListBoxReadings.SelectedIndex = ClassBatch.ActiveBatch.Count - 1;
				customListBoxReadings.EnsureVisible(ClassBatch.ActiveBatch.Count - 1);
			}
			finally
			{
				customListBoxReadings.Visible = true;
			}

			labelBatchName.Text = ClassBatch.ActiveBatch.BatchID;
			labelCountValue.Text = "-";
			labelMeanValue.Text = "-";
			labelSdevValue.Text = "-";
			labelCoefValue.Text = "-";
			labelMaxValue.Text = "-";
			labelMinValue.Text = "-";
			labelRangeValue.Text = "-";
			labelAboveLimitValue.Text = "-";
			labelBelowLimitValue.Text = "-";
		}

		private void FormMeasurements_Resize(object sender, EventArgs e)
		{
			// Work is done only when this form's analysis is the active one.
			if (ClassAnalysis.Instance.ActiveAnalysis == ClassAnalysis.AnalysisType.Measurements)
			{
				GetLastMeasuredReading();
				InitStatLabels();
				// The timer has an interval of 1 and disables itself on its first tick, so it acts
				// as a single deferred update after this handler returns.
				timerUpdateBatch.Enabled = true;
			}
		}

		private void FormMeasurements_Activated(object sender, EventArgs e)
		{
			// The selectors are rebuilt and the current column selected before the reading cache
			// and labels are refreshed.
			userControlViewSelectMeasurements.SetupButtons();
			userControlColumnSelectMeasurements.SetupButtons();
			userControlColumnSelectMeasurements.SelectedButton = ClassBatch.ActiveColumn;
			GetLastMeasuredReading();
			InitStatLabels();
			timerUpdateBatch.Enabled = true;
		}

		private void menuItemDone_Click(object sender, EventArgs e)
		{
			ClassAnalysis.Instance.CompleteAnalysis();
		}

		private void menuItemOpenIndividuals_Click(object sender, EventArgs e)
		{
			ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Individuals);
		}

		private void menuItemOpenHistogram_Click(object sender, EventArgs e)
		{
			ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Histogram);
		}

		private void menuItemOpenPicture_Click(object sender, EventArgs e)
		{
			ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Picture);
		}

		private void menuItemOpenDetails_Click(object sender, EventArgs e)
		{
			ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Details);
		}

		private void timerUpdateBatch_Tick(object sender, EventArgs e)
		{
			// Disabled first so the tick runs once per enable.
			timerUpdateBatch.Enabled = false;
			// The list and panelStats start at the same height on the form, so matching the
			// heights lines up their bottoms.
			customListBoxReadings.Height = panelStats.Height;
			BatchUpdate(true);
			// Focus lets Enter reach customListBoxReadings_KeyPress, which opens the context menu.
			customListBoxReadings.Focus();
		}

		private void contextMenuCancelled_Popup(object sender, EventArgs e)
		{
			// An out-of-range selection disables both items; otherwise only Value-type readings
			// can be cancelled or uncancelled, depending on their current state.
			if (customListBoxReadings.SelectedIndex >= 0 && customListBoxReadings.SelectedIndex < ClassBatch.ActiveBatch.Count)
			{
				ClassReading activeReading = ClassBatch.ActiveBatch.Readings[customListBoxReadings.SelectedIndex];
				menuItemCancel.Enabled = !activeReading.Cancelled && activeReading.ReadingType == ClassReading.ReadingTypes.Value;
				menuItemUncancel.Enabled = activeReading.Cancelled && activeReading.ReadingType == ClassReading.ReadingTypes.Value;
			}
			else
			{
				menuItemUncancel.Enabled = false;
				menuItemCancel.Enabled = false;
			}
		}

		private void menuItemCancel_Click(object sender, EventArgs e)
		{
			ClassBatch.ActiveBatch.SetReadingStatus(customListBoxReadings.SelectedIndex, true);
			customListBoxReadings.Invalidate();
			UpdateStatLabels();
		}

		private void menuItemUncancel_Click(object sender, EventArgs e)
		{
			ClassBatch.ActiveBatch.SetReadingStatus(customListBoxReadings.SelectedIndex, false);
			customListBoxReadings.Invalidate();
			UpdateStatLabels();
		}

		private void customListBoxReadings_MouseDown(object sender, MouseEventArgs e)
		{
			// Any mouse press opens the menu at the pointer, converted to list coordinates.
			contextMenuCancelled.Show(customListBoxReadings, customListBoxReadings.PointToClient(Form.MousePosition));
		}

		private void customListBoxReadings_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				// Opens the menu at the list's right edge, at the top of the selected row. For
				// example, with SelectedIndex 7, TopIndex 4 and ItemHeight 13, y is 39.
				contextMenuCancelled.Show(customListBoxReadings, new Point(customListBoxReadings.Width, (customListBoxReadings.SelectedIndex - customListBoxReadings.TopIndex) * customListBoxReadings.ItemHeight));
			}
		}

		private void userControlReading_Paint(object sender, PaintEventArgs e)
		{
			// The font is sized against this sample, the column's formatting of 1.0 with a leading
			// " -", not against the value actually drawn.
			String strLastMeasurement = " -" + ClassBatch.ActiveBatch.FromBatchStr(ClassBatch.ActiveColumn, 1.0);
			Rectangle clientRect = userControlReading.ClientRectangle;
			float sizeLastMeasurement = 36;
			Font i8Font = null;
			// The width of "WWWWW" at 9pt bold is kept clear at the right of the frame; the
			// value's right edge stops there.
			float i8FrameMinimumWidth;
			using (Font minimumWidthFont = new Font("Tahoma", 9, FontStyle.Bold))
				i8FrameMinimumWidth = e.Graphics.MeasureString("WWWWW", minimumWidthFont).Width;
			// Starts at 36 points and shrinks by 0.1 until the sample fits within the client width
			// minus 55 pixels; each step measures a new font.
			while (sizeLastMeasurement > 0)
			{
				// Each size tried is a new font; the one before it is no longer needed.
				if (i8Font != null)
					i8Font.Dispose();
				if (e.Graphics.MeasureString(strLastMeasurement, i8Font = new Font("Tahoma", sizeLastMeasurement, FontStyle.Bold)).Width > clientRect.Width - (55))
				{
					sizeLastMeasurement -= 0.1f;
				}
				else
				{
					break;
				}
			}
			// Text is drawn only if a positive size was reached.
			if (sizeLastMeasurement > 0)
			{
				// The value is right-aligned against the reserved margin, and it is centred
				// vertically using the sample's height, so its position does not move with the
				// value.
				using (SolidBrush blackBrush = new SolidBrush(Color.Black))
					e.Graphics.DrawString(lastMeasurement[ClassBatch.ActiveColumn],
					i8Font, blackBrush,
					clientRect.Right - i8FrameMinimumWidth - e.Graphics.MeasureString(lastMeasurement[ClassBatch.ActiveColumn], i8Font).Width,
					clientRect.Height / 2 - e.Graphics.MeasureString(strLastMeasurement, i8Font).Height / 2);
			}
			// Releases the last font tried, which is the one used for drawing.
			i8Font.Dispose();
		}

		private void menuItemClearWarnings_Click(object sender, EventArgs e)
		{
			ClassBatch.ActiveBatch.ClearWarnings();
		}

		private void menuItemMenu_Popup(object sender, EventArgs e)
		{
			// Checked each time the menu opens, so Clear Warnings is enabled only while the batch
			// reports warnings.
			menuItemClearWarnings.Enabled = ClassBatch.ActiveBatch.AnyWarnings;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMeasurements));
			this.mainMenuMeasurements = new System.Windows.Forms.MainMenu();
			this.menuItemDone = new System.Windows.Forms.MenuItem();
			this.menuItemMenu = new System.Windows.Forms.MenuItem();
			this.menuItemClearWarnings = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemOpenMeasurements = new System.Windows.Forms.MenuItem();
			this.menuItemOpenDetails = new System.Windows.Forms.MenuItem();
			this.menuItemOpenIndividuals = new System.Windows.Forms.MenuItem();
			this.menuItemOpenHistogram = new System.Windows.Forms.MenuItem();
			this.menuItemOpenPicture = new System.Windows.Forms.MenuItem();
			this.panelStats = new System.Windows.Forms.Panel();
			this.labelBatchName = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.labelBelowLimitValue = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.labelAboveLimitValue = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.labelCountValue = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.labelRangeValue = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.labelMinValue = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.labelMaxValue = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.labelCoefValue = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.labelSdevValue = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.labelMeanValue = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.imageListToolBar = new System.Windows.Forms.ImageList();
			this.toolBar2 = new System.Windows.Forms.ToolBar();
			this.timerUpdateBatch = new System.Windows.Forms.Timer();
			this.contextMenuCancelled = new System.Windows.Forms.ContextMenu();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.menuItemUncancel = new System.Windows.Forms.MenuItem();
			this.userControlColumnSelectMeasurements = new JalveNix.UserControlColumnSelect();
			this.userControlViewSelectMeasurements = new JalveNix.UserControlViewSelect();
			this.userControlReading = new JalveNix.UserControlI8Frame();
			this.labelUnits = new System.Windows.Forms.Label();
			this.customListBoxReadings = new JalveNix.CustomListBox();
			this.panelStats.SuspendLayout();
			this.userControlReading.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenuMeasurements
			// 
			this.mainMenuMeasurements.MenuItems.Add(this.menuItemDone);
			this.mainMenuMeasurements.MenuItems.Add(this.menuItemMenu);
			// 
			// menuItemDone
			// 
			this.menuItemDone.Text = "Done";
			this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
			// 
			// menuItemMenu
			// 
			this.menuItemMenu.MenuItems.Add(this.menuItemClearWarnings);
			this.menuItemMenu.MenuItems.Add(this.menuItem2);
			this.menuItemMenu.MenuItems.Add(this.menuItemOpenMeasurements);
			this.menuItemMenu.MenuItems.Add(this.menuItemOpenDetails);
			this.menuItemMenu.MenuItems.Add(this.menuItemOpenIndividuals);
			this.menuItemMenu.MenuItems.Add(this.menuItemOpenHistogram);
			this.menuItemMenu.MenuItems.Add(this.menuItemOpenPicture);
			this.menuItemMenu.Text = "Menu";
			this.menuItemMenu.Popup += new System.EventHandler(this.menuItemMenu_Popup);
			// 
			// menuItemClearWarnings
			// 
			this.menuItemClearWarnings.Text = "Clear Warnings";
			this.menuItemClearWarnings.Click += new System.EventHandler(this.menuItemClearWarnings_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "-";
			// 
			// menuItemOpenMeasurements
			// 
			this.menuItemOpenMeasurements.Checked = true;
			this.menuItemOpenMeasurements.Text = "Measurements";
			// 
			// menuItemOpenDetails
			// 
			this.menuItemOpenDetails.Text = "Details";
			this.menuItemOpenDetails.Click += new System.EventHandler(this.menuItemOpenDetails_Click);
			// 
			// menuItemOpenIndividuals
			// 
			this.menuItemOpenIndividuals.Text = "Individuals";
			this.menuItemOpenIndividuals.Click += new System.EventHandler(this.menuItemOpenIndividuals_Click);
			// 
			// menuItemOpenHistogram
			// 
			this.menuItemOpenHistogram.Text = "Histogram";
			this.menuItemOpenHistogram.Click += new System.EventHandler(this.menuItemOpenHistogram_Click);
			// 
			// menuItemOpenPicture
			// 
			this.menuItemOpenPicture.Text = "Picture";
			this.menuItemOpenPicture.Click += new System.EventHandler(this.menuItemOpenPicture_Click);
			// 
			// panelStats
			// 
			this.panelStats.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panelStats.AutoScroll = true;
			this.panelStats.BackColor = System.Drawing.SystemColors.Control;
			this.panelStats.Controls.Add(this.labelBatchName);
			this.panelStats.Controls.Add(this.label7);
			this.panelStats.Controls.Add(this.labelBelowLimitValue);
			this.panelStats.Controls.Add(this.label5);
			this.panelStats.Controls.Add(this.labelAboveLimitValue);
			this.panelStats.Controls.Add(this.label8);
			this.panelStats.Controls.Add(this.labelCountValue);
			this.panelStats.Controls.Add(this.label3);
			this.panelStats.Controls.Add(this.labelRangeValue);
			this.panelStats.Controls.Add(this.label14);
			this.panelStats.Controls.Add(this.labelMinValue);
			this.panelStats.Controls.Add(this.label11);
			this.panelStats.Controls.Add(this.labelMaxValue);
			this.panelStats.Controls.Add(this.label9);
			this.panelStats.Controls.Add(this.labelCoefValue);
			this.panelStats.Controls.Add(this.label6);
			this.panelStats.Controls.Add(this.labelSdevValue);
			this.panelStats.Controls.Add(this.label4);
			this.panelStats.Controls.Add(this.labelMeanValue);
			this.panelStats.Controls.Add(this.label1);

			this.panelStats.Location = new System.Drawing.Point(100, 115);
			this.panelStats.Name = "panelStats";
			this.panelStats.Size = new System.Drawing.Size(137, 150);
			// 
			// labelBatchName
			// 
			this.labelBatchName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelBatchName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelBatchName.Location = new System.Drawing.Point(44, 3);
			this.labelBatchName.Name = "labelBatchName";
			this.labelBatchName.Size = new System.Drawing.Size(90, 13);
			this.labelBatchName.Text = "0";
			this.labelBatchName.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label7.Location = new System.Drawing.Point(3, 3);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(50, 13);
			this.label7.Text = "Batch:";
			// 
			// labelBelowLimitValue
			// 
			this.labelBelowLimitValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelBelowLimitValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelBelowLimitValue.Location = new System.Drawing.Point(74, 120);
			this.labelBelowLimitValue.Name = "labelBelowLimitValue";
			this.labelBelowLimitValue.Size = new System.Drawing.Size(60, 13);
			this.labelBelowLimitValue.Text = "0.0";
			this.labelBelowLimitValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label5.Location = new System.Drawing.Point(3, 120);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(50, 13);
			this.label5.Text = "< Limit:";
			// 
			// labelAboveLimitValue
			// 
			this.labelAboveLimitValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelAboveLimitValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelAboveLimitValue.Location = new System.Drawing.Point(74, 107);
			this.labelAboveLimitValue.Name = "labelAboveLimitValue";
			this.labelAboveLimitValue.Size = new System.Drawing.Size(60, 13);
			this.labelAboveLimitValue.Text = "0.0";
			this.labelAboveLimitValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label8.Location = new System.Drawing.Point(3, 107);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(50, 13);
			this.label8.Text = "> Limit:";
			// 
			// labelCountValue
			// 
			this.labelCountValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelCountValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelCountValue.Location = new System.Drawing.Point(87, 16);
			this.labelCountValue.Name = "labelCountValue";
			this.labelCountValue.Size = new System.Drawing.Size(47, 13);
			this.labelCountValue.Text = "0";
			this.labelCountValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label3.Location = new System.Drawing.Point(3, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(81, 13);
			this.label3.Text = "Readings #:";
			// 
			// labelRangeValue
			// 
			this.labelRangeValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelRangeValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelRangeValue.Location = new System.Drawing.Point(74, 94);
			this.labelRangeValue.Name = "labelRangeValue";
			this.labelRangeValue.Size = new System.Drawing.Size(60, 13);
			this.labelRangeValue.Text = "0.0";
			this.labelRangeValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label14
			// 
			this.label14.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label14.Location = new System.Drawing.Point(3, 94);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(50, 13);
			this.label14.Text = "Range:";
			// 
			// labelMinValue
			// 
			this.labelMinValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelMinValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelMinValue.Location = new System.Drawing.Point(74, 81);
			this.labelMinValue.Name = "labelMinValue";
			this.labelMinValue.Size = new System.Drawing.Size(60, 13);
			this.labelMinValue.Text = "0.0";
			this.labelMinValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label11
			// 
			this.label11.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label11.Location = new System.Drawing.Point(3, 81);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(50, 13);
			this.label11.Text = "Min:";
			// 
			// labelMaxValue
			// 
			this.labelMaxValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelMaxValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelMaxValue.Location = new System.Drawing.Point(74, 68);
			this.labelMaxValue.Name = "labelMaxValue";
			this.labelMaxValue.Size = new System.Drawing.Size(60, 13);
			this.labelMaxValue.Text = "0.0";
			this.labelMaxValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label9
			// 
			this.label9.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label9.Location = new System.Drawing.Point(3, 68);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(50, 13);
			this.label9.Text = "Max:";
			// 
			// labelCoefValue
			// 
			this.labelCoefValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelCoefValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelCoefValue.Location = new System.Drawing.Point(74, 55);
			this.labelCoefValue.Name = "labelCoefValue";
			this.labelCoefValue.Size = new System.Drawing.Size(60, 13);
			this.labelCoefValue.Text = "0.0";
			this.labelCoefValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label6.Location = new System.Drawing.Point(3, 55);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(50, 13);
			this.label6.Text = "Coef:";
			// 
			// labelSdevValue
			// 
			this.labelSdevValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelSdevValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelSdevValue.Location = new System.Drawing.Point(74, 42);
			this.labelSdevValue.Name = "labelSdevValue";
			this.labelSdevValue.Size = new System.Drawing.Size(60, 13);
			this.labelSdevValue.Text = "0.0";
			this.labelSdevValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label4.Location = new System.Drawing.Point(3, 42);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(50, 13);
			this.label4.Text = "SDev:";
			// 
			// labelMeanValue
			// 
			this.labelMeanValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelMeanValue.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelMeanValue.Location = new System.Drawing.Point(74, 29);
			this.labelMeanValue.Name = "labelMeanValue";
			this.labelMeanValue.Size = new System.Drawing.Size(60, 13);
			this.labelMeanValue.Text = "0.0";
			this.labelMeanValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(3, 29);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(50, 13);
			this.label1.Text = "Mean:";
			// 
			// imageListToolBar
			// 
			this.imageListToolBar.Images.Clear();
			this.imageListToolBar.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
			this.imageListToolBar.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource1"))));
			this.imageListToolBar.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource2"))));
			this.imageListToolBar.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource3"))));
			// 
			// toolBar2
			// 
			this.toolBar2.Name = "toolBar2";
			// 
			// timerUpdateBatch
			// 
			this.timerUpdateBatch.Interval = 1;
			this.timerUpdateBatch.Tick += new System.EventHandler(this.timerUpdateBatch_Tick);
			// 
			// contextMenuCancelled
			// 
			this.contextMenuCancelled.MenuItems.Add(this.menuItemCancel);
			this.contextMenuCancelled.MenuItems.Add(this.menuItemUncancel);
			this.contextMenuCancelled.Popup += new System.EventHandler(this.contextMenuCancelled_Popup);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = "Cancel Reading";
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// menuItemUncancel
			// 
			this.menuItemUncancel.Text = "Uncancel Reading";
			this.menuItemUncancel.Click += new System.EventHandler(this.menuItemUncancel_Click);
			// 
			// userControlColumnSelectMeasurements
			// 
			this.userControlColumnSelectMeasurements.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.userControlColumnSelectMeasurements.Location = new System.Drawing.Point(0, 24);
			this.userControlColumnSelectMeasurements.Name = "userControlColumnSelectMeasurements";
			this.userControlColumnSelectMeasurements.Size = new System.Drawing.Size(240, 25);
			this.userControlColumnSelectMeasurements.TabIndex = 15;

			// 
			// userControlViewSelectMeasurements
			// 
			this.userControlViewSelectMeasurements.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.userControlViewSelectMeasurements.Location = new System.Drawing.Point(0, 0);
			this.userControlViewSelectMeasurements.Name = "userControlViewSelectMeasurements";
			this.userControlViewSelectMeasurements.Size = new System.Drawing.Size(240, 25);
			this.userControlViewSelectMeasurements.TabIndex = 12;
			// 
			// userControlReading
			// 
			this.userControlReading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.userControlReading.Controls.Add(this.labelUnits);
			this.userControlReading.DrawBottom = true;
			this.userControlReading.DrawLeft = true;
			this.userControlReading.DrawRight = true;
			this.userControlReading.DrawTop = true;
			this.userControlReading.Location = new System.Drawing.Point(3, 52);
			this.userControlReading.Name = "userControlReading";
			this.userControlReading.Size = new System.Drawing.Size(234, 60);
			this.userControlReading.Paint += new System.Windows.Forms.PaintEventHandler(this.userControlReading_Paint);
			// 
			// labelUnits
			// 
			this.labelUnits.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
			this.labelUnits.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelUnits.Location = new System.Drawing.Point(184, 33);
			this.labelUnits.Name = "labelUnits";
			this.labelUnits.Size = new System.Drawing.Size(45, 20);
			this.labelUnits.Text = "um";
			this.labelUnits.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// customListBoxReadings
			// 
			this.customListBoxReadings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)));
			this.customListBoxReadings.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.customListBoxReadings.Location = new System.Drawing.Point(3, 115);
			this.customListBoxReadings.Name = "customListBoxReadings";
			this.customListBoxReadings.Size = new System.Drawing.Size(94, 150);
			this.customListBoxReadings.TabIndex = 3;
			this.customListBoxReadings.Text = "customListBox1";
			this.customListBoxReadings.MouseDown += new System.Windows.Forms.MouseEventHandler(this.customListBoxReadings_MouseDown);
			this.customListBoxReadings.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.customListBoxReadings_KeyPress);
			// 
			// FormMeasurements
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.userControlColumnSelectMeasurements);
			this.Controls.Add(this.userControlViewSelectMeasurements);
			this.Controls.Add(this.userControlReading);
			this.Controls.Add(this.customListBoxReadings);
			this.Controls.Add(this.panelStats);
			this.Menu = this.mainMenuMeasurements;
			this.Name = "FormMeasurements";
			this.Text = "VelvoroMaster Mobile";
			this.Load += new System.EventHandler(this.FormMeasurements_Load);
			this.Activated += new System.EventHandler(this.FormMeasurements_Activated);
			this.Resize += new System.EventHandler(this.FormMeasurements_Resize);
			this.panelStats.ResumeLayout(false);
			this.userControlReading.ResumeLayout(false);
			this.ResumeLayout(false);

		}

#endregion
	}
}
