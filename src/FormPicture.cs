/*
 * Shows the active batch's picture inside a framed control and lets the user take a photo, pick an
 * image file or remove it, while the menu switches to the analysis views. A new image is copied
 * over ClassBatch.ActiveBatch.ImageFileName, and then BatchUpdate rebuilds a scaled ClassImaging
 * when the batch's LastModified stamp or the frame size has changed, and repaints. The Paint
 * handler centres that image in the frame. On activation, and on resize while the picture view is
 * active, waitingForUpdate is set and a 1 ms timer starts. Until the timer ticks, Paint draws
 * "Please Wait..." instead of the image; the tick clears the flag and reloads.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.Forms;


namespace JalveNix
{
	public class FormPicture : Form
	{		

		//Class Variables
		private int lastModified = 0;
		/// <summary>
		/// Frame width and height the cached image was scaled for; together with lastModified they
		/// decide whether BatchUpdate must rebuild.
		/// </summary>
		private int lastAreaWidth = 0;
		private int lastAreaHeight = 0;
        /// <summary>
        /// While true, Paint draws the wait text instead of the image; only the timer tick clears
        /// it.
        /// </summary>
        private bool waitingForUpdate = false;

		//Windows Controls
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenuPicture;
		private MenuItem menuItemDone;
		private MenuItem menuItemOpenMeasurements;
		private MenuItem menuItemOpenIndividuals;
		private MenuItem menuItemOpenHistogram;
		private MenuItem menuItemOpenPicture;
		private MenuItem menuItem1;
		private MenuItem menuItemTakePhoto;
		private MenuItem menuItemSelectPicture;
		private UserControlI8Frame userControlI8FramePicture;
		private System.Windows.Forms.Timer timerUpdateBatch;
        private MenuItem menuItemRemove;
        private MenuItem menuItemOpenDetails;
        private UserControlViewSelect userControlViewSelectPicture;
        /// <summary>
        /// Scaled image currently drawn; null means the frame stays empty and Remove Picture is
        /// disabled.
        /// </summary>
        private ClassImaging viewingImage = null;

		#region InitializeComponent

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.menuItemOpenMeasurements = new System.Windows.Forms.MenuItem();
            this.menuItemOpenDetails = new System.Windows.Forms.MenuItem();
            this.menuItemOpenIndividuals = new System.Windows.Forms.MenuItem();
            this.menuItemOpenHistogram = new System.Windows.Forms.MenuItem();
            this.menuItemOpenPicture = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemTakePhoto = new System.Windows.Forms.MenuItem();
            this.menuItemSelectPicture = new System.Windows.Forms.MenuItem();
            this.menuItemRemove = new System.Windows.Forms.MenuItem();
            this.mainMenuPicture = new System.Windows.Forms.MainMenu();
            this.menuItemDone = new System.Windows.Forms.MenuItem();
            this.timerUpdateBatch = new System.Windows.Forms.Timer();
            this.userControlI8FramePicture = new JalveNix.UserControlI8Frame();
            this.userControlViewSelectPicture = new JalveNix.UserControlViewSelect();
            this.SuspendLayout();
            // 
            // menuItemOpenMeasurements
            // 
            this.menuItemOpenMeasurements.Text = "Measurements";
            this.menuItemOpenMeasurements.Click += new System.EventHandler(this.menuItemOpenMeasurements_Click);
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
            this.menuItemOpenPicture.Checked = true;
            this.menuItemOpenPicture.Text = "Picture";
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "-";
            // 
            // menuItemTakePhoto
            // 
            this.menuItemTakePhoto.Text = "Take Photo";
            this.menuItemTakePhoto.Click += new System.EventHandler(this.menuItemTakePhoto_Click);
            // 
            // menuItemSelectPicture
            // 
            this.menuItemSelectPicture.Text = "Select Picture";
            this.menuItemSelectPicture.Click += new System.EventHandler(this.menuItemSelectPicture_Click);
            // 
            // menuItemRemove
            // 
            this.menuItemRemove.Text = "Remove Picture";
            this.menuItemRemove.Click += new System.EventHandler(this.menuItemRemove_Click);
            // 
            // mainMenuPicture
            // 
            System.Windows.Forms.MenuItem menuItemMenu = new MenuItem();
            menuItemMenu.MenuItems.Add(this.menuItemOpenMeasurements);
            menuItemMenu.MenuItems.Add(this.menuItemOpenDetails);
            menuItemMenu.MenuItems.Add(this.menuItemOpenIndividuals);
            menuItemMenu.MenuItems.Add(this.menuItemOpenHistogram);
            menuItemMenu.MenuItems.Add(this.menuItemOpenPicture);
            menuItemMenu.MenuItems.Add(this.menuItem1);
            menuItemMenu.MenuItems.Add(this.menuItemTakePhoto);
            menuItemMenu.MenuItems.Add(this.menuItemSelectPicture);
            menuItemMenu.MenuItems.Add(this.menuItemRemove);
            menuItemMenu.Text = "Menu";
            menuItemMenu.Popup += new System.EventHandler(this.menuItemMenu_Popup);
            this.mainMenuPicture.MenuItems.Add(this.menuItemDone);
            this.mainMenuPicture.MenuItems.Add(menuItemMenu);
            // 
            // menuItemDone
            // 
            this.menuItemDone.Text = "Done";
            this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
            // 
            // timerUpdateBatch
            // 
            this.timerUpdateBatch.Interval = 1;
            this.timerUpdateBatch.Tick += new System.EventHandler(this.timerUpdateBatch_Tick);
            // 
            // userControlI8FramePicture
            // 
            this.userControlI8FramePicture.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.userControlI8FramePicture.BackColor = System.Drawing.SystemColors.Control;
            this.userControlI8FramePicture.DrawBottom = true;
            this.userControlI8FramePicture.DrawLeft = true;
            this.userControlI8FramePicture.DrawRight = true;
            this.userControlI8FramePicture.DrawTop = true;
            this.userControlI8FramePicture.Location = new System.Drawing.Point(3, 31);
            this.userControlI8FramePicture.Name = "userControlI8FramePicture";
            this.userControlI8FramePicture.Size = new System.Drawing.Size(234, 234);
            this.userControlI8FramePicture.Paint += new System.Windows.Forms.PaintEventHandler(this.userControlI8FramePicture_Paint);
            // 
            // userControlViewSelectPicture
            // 
            this.userControlViewSelectPicture.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.userControlViewSelectPicture.Location = new System.Drawing.Point(0, 0);
            this.userControlViewSelectPicture.Name = "userControlViewSelectPicture";
            this.userControlViewSelectPicture.Size = new System.Drawing.Size(240, 25);
            this.userControlViewSelectPicture.TabIndex = 16;
            // 
            // FormPicture
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F,96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.userControlViewSelectPicture);
            this.Controls.Add(this.userControlI8FramePicture);
            this.Menu = this.mainMenuPicture;
            this.MinimizeBox = false;
            this.Name = "FormPicture";
            this.Text = "VelvoroMaster Mobile";
            this.Load += new System.EventHandler(this.FormPicture_Load);
            this.Activated += new System.EventHandler(this.FormPicture_Activated);
            this.Resize += new System.EventHandler(this.FormPicture_Resize);
            this.ResumeLayout(false);
        }
		#endregion
		#endregion

		#region Constructors
		public FormPicture()
		{
			InitializeComponent();
		}
		#endregion

		#region Class Methods
		/// <summary>
		/// Builds a new image only when the batch stamp or the frame size differs from the cached
		/// values, but always invalidates the frame. For example, if the frame grows from 234x234
		/// to 234x300, the image is rebuilt for a 232x298 area, two pixels less than the frame each
		/// way.
		/// </summary>
		public void BatchUpdate(bool fullUpdate)
		{
			if(lastModified != ClassBatch.ActiveBatch.LastModified ||
				lastAreaWidth != userControlI8FramePicture.Width ||
				lastAreaHeight != userControlI8FramePicture.Height) 
			{
				lastModified = ClassBatch.ActiveBatch.LastModified;
				lastAreaWidth = userControlI8FramePicture.Width;
				lastAreaHeight = userControlI8FramePicture.Height;

				// A missing image file clears viewingImage, so the frame is painted empty.
				if(File.Exists(ClassBatch.ActiveBatch.ImageFileName)) 
				{
					viewingImage = new ClassImaging(ClassBatch.ActiveBatch.ImageFileName,userControlI8FramePicture.Width - 2, userControlI8FramePicture.Height - 2);
				} 
				else 
				{
					viewingImage = null;
				}
			}
            userControlI8FramePicture.Invalidate();
		}
		#endregion 

        #region Event Methods
        private void menuItemOpenMeasurements_Click(object sender, System.EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Measurements);
        }

        private void menuItemOpenIndividuals_Click(object sender, System.EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Individuals);
        }

        private void menuItemOpenHistogram_Click(object sender, System.EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Histogram);
        }

        private void menuItemOpenDetails_Click(object sender, System.EventArgs e)
        {
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Details);
        }

        private void FormPicture_Load(object sender, System.EventArgs e)
        {
            userControlViewSelectPicture.SelectedButton = ClassAnalysis.AnalysisType.Picture;
        }

        private void menuItemDone_Click(object sender, System.EventArgs e)
        {
            ClassAnalysis.Instance.CompleteAnalysis();
        }

        private void menuItemTakePhoto_Click(object sender, System.EventArgs e)
        {
            CameraCaptureDialog photoDialog = new CameraCaptureDialog();
            photoDialog.Mode = CameraCaptureMode.Still;
            photoDialog.StillQuality = CameraCaptureStillQuality.Default;
            try
            {
                if(photoDialog.ShowDialog() == DialogResult.OK)
                {
                    // Clears the cache before the file is replaced so BatchUpdate reloads from the
                    // new file.
                    lastModified = 0;
                    viewingImage = null;
                    if(System.IO.File.Exists(ClassBatch.ActiveBatch.ImageFileName))
                    {
                        // The old file is deleted first because File.Copy without the overwrite
                        // flag throws when the target exists.
                        System.IO.File.Delete(ClassBatch.ActiveBatch.ImageFileName);
                    }
                    System.IO.File.Copy(photoDialog.FileName,ClassBatch.ActiveBatch.ImageFileName);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the dialog, delete or copy is only reported; nothing is rolled
                // back, so a deleted old image stays deleted.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                photoDialog.Dispose();
            }
            // Runs whether the photo was taken, cancelled or failed, so the view matches whatever
            // file now exists.
            this.BatchUpdate(true);
        }

        /// <summary>
        /// Only a file ending in ".jpg" (any letter case) replaces the batch image; cancelling or
        /// choosing any other extension leaves the current image as it was. The dialog is disposed
        /// before any file work.
        /// </summary>
        private void LoadWM5Picture()
        {
            String newFileName = "";
            bool isJPEGFile = false;
            using (SelectPictureDialog picDialog = new SelectPictureDialog())
            {
                picDialog.Owner = this;
                picDialog.InitialDirectory = "\\Images";
                picDialog.CameraAccess = true;
                picDialog.ShowDrmContent = false;
                picDialog.ShowForwardLockedContent = false;
                picDialog.Filter = "All files|*.*";
                
                DialogResult dr = picDialog.ShowDialog();

                if(dr == DialogResult.OK)
                {
                    String extension = Path.GetExtension(picDialog.FileName);
                    newFileName = picDialog.FileName;

                    if (extension.ToLower() == ".jpg")
                    {
                        isJPEGFile = true;
                    }
                }
            }

            // Repaints the form after the dialog closes and before the file copy starts.
            this.Refresh();

            if (isJPEGFile)
            {
                //Dispose of one if it exists.
                lastModified = 0;
                viewingImage = null;
                if(System.IO.File.Exists(ClassBatch.ActiveBatch.ImageFileName))
                {
                    System.IO.File.Delete(ClassBatch.ActiveBatch.ImageFileName);
                }
                System.IO.File.Copy(newFileName,ClassBatch.ActiveBatch.ImageFileName);
            }
                
            BatchUpdate(true);

        }

        /// <summary>
        /// Same flow as LoadWM5Picture, but it uses the plain OpenFileDialog and sets no starting
        /// folder or content options.
        /// </summary>
        private void LoadPocketPicture()
        {
            String newFileName = "";
            bool isJPEGFile = false;
            using (OpenFileDialog picDialog = new OpenFileDialog())
            {
                picDialog.Filter = "All files|*.*";
                
                DialogResult dr = picDialog.ShowDialog();

                if(dr == DialogResult.OK)
                {
                    String extension = Path.GetExtension(picDialog.FileName);
                    newFileName = picDialog.FileName;

                    if (extension.ToLower() == ".jpg")
                    {
                        isJPEGFile = true;
                    }
                }
            }

            this.Refresh();

            if (isJPEGFile)
            {
                //Dispose of one if it exists.
                lastModified = 0;
                viewingImage = null;
                if(System.IO.File.Exists(ClassBatch.ActiveBatch.ImageFileName))
                {
                    System.IO.File.Delete(ClassBatch.ActiveBatch.ImageFileName);
                }
                System.IO.File.Copy(newFileName,ClassBatch.ActiveBatch.ImageFileName);
            }
                
            BatchUpdate(true);
        }

        private void menuItemSelectPicture_Click(object sender, System.EventArgs e)
        {
            // The Windows Mobile 5 picture picker is used only where PlatformDetector reports that
            // platform; other devices get the standard open-file dialog.
            if (PlatformDetector.IsWM5())
            {
                LoadWM5Picture();
            }
            else
            {
                LoadPocketPicture();
            }
        }

        private void menuItemMenu_Popup(object sender, System.EventArgs e)
        {
            // The camera dialog is offered only on Windows Mobile 5 with a camera present; this is
            // checked each time the menu opens.
            this.menuItemTakePhoto.Enabled = PlatformDetector.IsWM5() && Microsoft.WindowsMobile.Status.SystemState.CameraPresent;
            // Remove is allowed only while an image is loaded.
            this.menuItemRemove.Enabled = viewingImage != null;
        }

        /// <summary>
        /// Centres the image with integer division. For example, a 234-pixel frame and a 200-pixel
        /// image give 117 - 100 = 17 as the left offset. If the image is larger than the frame, the
        /// offset is negative and the image is cropped on both sides.
        /// </summary>
        private void userControlI8FramePicture_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (viewingImage != null && !waitingForUpdate)
            {
                //Center Image
                e.Graphics.DrawImage(viewingImage.Image,
                    userControlI8FramePicture.Width / 2 - viewingImage.Image.Width/2,
                    userControlI8FramePicture.Height / 2 - viewingImage.Image.Height/2);
            }
            else if(waitingForUpdate)
            {
                // Draw loading notification
                String initialText = "Please Wait...";

                // The text is centred the same way, using its measured size in the form's font.
                using (SolidBrush blackBrush = new SolidBrush(Color.Black))
                    e.Graphics.DrawString(initialText, this.Font                    
                        , blackBrush,
                        this.userControlI8FramePicture.ClientRectangle.Width / 2 - e.Graphics.MeasureString(initialText, this.Font).Width / 2, 
                        this.userControlI8FramePicture.ClientRectangle.Height / 2 - e.Graphics.MeasureString(initialText, this.Font).Height / 2);
            }
        }

        private void FormPicture_Resize(object sender, System.EventArgs e)
        {
            // Resizes while another analysis view is active are ignored; the Activated handler
            // picks them up when this form returns.
            if(ClassAnalysis.Instance.ActiveAnalysis == ClassAnalysis.AnalysisType.Picture)
            {
                waitingForUpdate = true;
                this.timerUpdateBatch.Enabled = true;
            }
        }

        private void FormPicture_Activated(object sender, System.EventArgs e)
        {
            // Refreshes the view-select buttons and defers the reload to the timer, so Paint shows
            // the wait text meanwhile.
            waitingForUpdate = true;
            this.userControlViewSelectPicture.SetupButtons();
            this.timerUpdateBatch.Enabled = true;
        }

        private void timerUpdateBatch_Tick(object sender, System.EventArgs e)
        {
            // Disabling the timer first makes each start a single tick. A further resize or
            // activation before the tick just restarts the same deferred reload.
            this.timerUpdateBatch.Enabled = false;
            waitingForUpdate = false;
            this.BatchUpdate(true);
        }

        private void menuItemRemove_Click(object sender, System.EventArgs e)
        {
            // Deletes the batch image and forces a reload; BatchUpdate then finds no file and
            // leaves the frame empty.
            lastModified = 0;
            viewingImage = null;
            if (System.IO.File.Exists(ClassBatch.ActiveBatch.ImageFileName))
            {
                System.IO.File.Delete(ClassBatch.ActiveBatch.ImageFileName);
            }
            this.BatchUpdate(true);
        }
        #endregion
    }
}
