/*
 * Pin-code entry dialog for a gauge. The caller sets GaugeType before showing the form, Load shows
 * an embedded bitmap for that type, and GaugePinCode returns whatever is in the text box. The
 * dialog ends with DialogResult.OK when Done is chosen or Enter is pressed in the text box, and
 * with Cancel from the Cancel menu item. The soft input panel is enabled when the text box gets
 * focus and disabled when the form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
// imports ce.net component library
using Microsoft.WindowsCE.Forms;


namespace JalveNix
{
	public class FormPinCode : System.Windows.Forms.Form
	{	
		public FormPinCode()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public string GaugePinCode
		{
			get{ return textBoxPinCode.Text; }
		}

		/// <summary>
		/// Set this before the form loads, because Load reads it only once and a later change does
		/// not swap the picture.
		/// </summary>
		public GaugeItem.GaugeTypes GaugeType
		{
			get{ return gaugeType; }
			set{ gaugeType = value; }
		}


		private void textBoxPinCode_GotFocus(object sender, System.EventArgs e)
		{
			inputPanelPin.Enabled = true;
		}

		/// <summary>
		/// Activated fires each time the form returns to the front, so focus goes back to the text
		/// box and its GotFocus handler re-enables the input panel.
		/// </summary>
		private void FormPinCode_Activated(object sender, System.EventArgs e)
		{
			textBoxPinCode.Focus();
		}

		/// <summary>
		/// Disables the panel that GotFocus enabled, and does so on every close path: Done, Enter
		/// or Cancel.
		/// </summary>
		private void FormPinCode_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			inputPanelPin.Enabled = false;
		}

		private void textBoxPinCode_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter submits the dialog the same way Done does, and any other key is handled
			// normally by the text box.
			if (e.KeyChar == '\r')
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void menuItemDone_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void FormPinCode_Load(object sender, System.EventArgs e)
		{
			switch (gaugeType)
			{
				// The resource name is the assembly name plus ".screens." plus the file name, for
				// example "<assembly>.screens.screen_224.bmp". Any gauge type not listed here
				// leaves the picture box without an image.
				case GaugeItem.GaugeTypes.gt224:
					pictureBoxAboutPicture.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".screens." + "screen_224.bmp"));
					break;

				case GaugeItem.GaugeTypes.gt456:
					pictureBoxAboutPicture.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".screens." + "screen_456.bmp"));
					break;

				case GaugeItem.GaugeTypes.gt319:

					pictureBoxAboutPicture.Image = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + ".screens." + "screen_319.bmp"));
					break;
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Disponer de los recursos que se estén usando.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Código generado por el Diseñador de Windows Forms
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		#region Windows Form Designer generated code

		private IContainer components;
		private MainMenu mainMenu1;
		private InputPanel inputPanelPin;
		private Panel panelVisibleRect;
		private Label labelMenuLocation;
		private TextBox textBoxPinCode;
		private Label labelPinCode;
		private MenuItem menuItemCancel;
		private MenuItem menuItemDone;
		private UserControlI8Frame userControlI8Frame1;
		private Label labelHeader;
		private PictureBox pictureBoxAboutPicture;
		/// <summary>
		/// Backing field for GaugeType, which holds the enum's zero value until the property is
		/// set.
		/// </summary>
		private GaugeItem.GaugeTypes gaugeType;

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemDone = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.inputPanelPin = new Microsoft.WindowsCE.Forms.InputPanel();
			this.panelVisibleRect = new System.Windows.Forms.Panel();
			this.userControlI8Frame1 = new JalveNix.UserControlI8Frame();
			this.labelHeader = new System.Windows.Forms.Label();
			this.labelMenuLocation = new System.Windows.Forms.Label();
			this.textBoxPinCode = new System.Windows.Forms.TextBox();
			this.labelPinCode = new System.Windows.Forms.Label();
			this.pictureBoxAboutPicture = new System.Windows.Forms.PictureBox();
			this.panelVisibleRect.SuspendLayout();
			this.userControlI8Frame1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemDone);
			this.mainMenu1.MenuItems.Add(this.menuItemCancel);
			// 
			// menuItemDone
			// 
			this.menuItemDone.Text = "Done";
			this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// panelVisibleRect
			// 
			this.panelVisibleRect.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelVisibleRect.Controls.Add(this.userControlI8Frame1);
			this.panelVisibleRect.Controls.Add(this.labelMenuLocation);
			this.panelVisibleRect.Controls.Add(this.pictureBoxAboutPicture);
			this.panelVisibleRect.Controls.Add(this.textBoxPinCode);
			this.panelVisibleRect.Controls.Add(this.labelPinCode);
			this.panelVisibleRect.Location = new System.Drawing.Point(0, 0);
			this.panelVisibleRect.Name = "panelVisibleRect";
			this.panelVisibleRect.Size = new System.Drawing.Size(240, 268);
			// 
			// userControlI8Frame1
			// 
			this.userControlI8Frame1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.userControlI8Frame1.Controls.Add(this.labelHeader);
			this.userControlI8Frame1.DrawBottom = true;
			this.userControlI8Frame1.DrawLeft = false;
			this.userControlI8Frame1.DrawRight = false;
			this.userControlI8Frame1.DrawTop = false;
			this.userControlI8Frame1.Location = new System.Drawing.Point(0, 0);
			this.userControlI8Frame1.Name = "userControlI8Frame1";
			this.userControlI8Frame1.Size = new System.Drawing.Size(240, 24);
			// 
			// labelHeader
			// 
			this.labelHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelHeader.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.labelHeader.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(128)));
			this.labelHeader.Location = new System.Drawing.Point(3, 5);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Size = new System.Drawing.Size(223, 17);
			this.labelHeader.Text = "Enter Pin Code";
			// 
			// labelMenuLocation
			// 
			this.labelMenuLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelMenuLocation.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Bold);
			this.labelMenuLocation.Location = new System.Drawing.Point(5, 27);
			this.labelMenuLocation.Name = "labelMenuLocation";
			this.labelMenuLocation.Size = new System.Drawing.Size(232, 15);
			this.labelMenuLocation.Text = "MENU > ABOUT > GAUGE INFORMATION";
			this.labelMenuLocation.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// textBoxPinCode
			// 
			this.textBoxPinCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxPinCode.Location = new System.Drawing.Point(139, 65);
			this.textBoxPinCode.Name = "textBoxPinCode";
			this.textBoxPinCode.Size = new System.Drawing.Size(96, 21);
			this.textBoxPinCode.TabIndex = 17;
			this.textBoxPinCode.GotFocus += new System.EventHandler(this.textBoxPinCode_GotFocus);
			this.textBoxPinCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxPinCode_KeyPress);
			// 
			// labelPinCode
			// 
			this.labelPinCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelPinCode.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelPinCode.Location = new System.Drawing.Point(139, 42);
			this.labelPinCode.Name = "labelPinCode";
			this.labelPinCode.Size = new System.Drawing.Size(96, 20);
			this.labelPinCode.Text = "Pin Code";
			// 
			// pictureBoxAboutPicture
			// 
			this.pictureBoxAboutPicture.Location = new System.Drawing.Point(3, 42);
			this.pictureBoxAboutPicture.Name = "pictureBoxAboutPicture";
			this.pictureBoxAboutPicture.Size = new System.Drawing.Size(130, 130);
			this.pictureBoxAboutPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			// 
			// FormPinCode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.panelVisibleRect);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "FormPinCode";
			this.Text = "VelvoroMaster Mobile";
			this.Load += new System.EventHandler(this.FormPinCode_Load);
			this.Activated += new System.EventHandler(this.FormPinCode_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormPinCode_Closing);
			this.panelVisibleRect.ResumeLayout(false);
			this.userControlI8Frame1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
		#endregion
	}
}
