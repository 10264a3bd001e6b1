/*
 * Shows a histogram of the active batch column as a control, painting from an offscreen bitmap
 * that HistogramDraw fills. UpdateGraph must be called to render. It rebuilds the bitmap when the
 * client size has changed. Otherwise it skips drawing unless the active batch's LastModified or
 * the active column differs from the last render. OnPaint only copies the bitmap, or shows a wait
 * message while no bitmap exists or WaitingForUpdate is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace JalveNix
{
	public class Histogram : Control
	{
		private System.ComponentModel.Container components = null;
		public Histogram()
		{
			histogramDraw = new HistogramDraw();
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		private Bitmap bmpOffscreen;
		/// <summary>
		/// Cache keys checked in UpdateGraph; together with the bitmap size they decide whether a
		/// redraw is needed.
		/// </summary>
		private int lastBatchUpdated;
		private int lastColumn;
		private bool waitingForUpdate;
		private HistogramDraw histogramDraw;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (bmpOffscreen != null)
				{
					bmpOffscreen.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
		}
		/// <summary>
		/// If true you cannot do any updates or use the graph
		/// </summary>
		public bool WaitingForUpdate
		{
			set
			{
				waitingForUpdate = value;
			}
			get
			{
				return waitingForUpdate;
			}
		}
		public void UpdateGraph()
		{
			if ((bmpOffscreen == null) || (bmpOffscreen.Width != ClientSize.Width) || (bmpOffscreen.Height != ClientSize.Height))
			{
				lastBatchUpdated = 0;
				lastColumn = -1;
				if (bmpOffscreen != null)
				{
					bmpOffscreen.Dispose();
				}
				bmpOffscreen = new Bitmap(ClientSize.Width,ClientSize.Height);
			}
			else
			{
				if (lastBatchUpdated == ClassBatch.ActiveBatch.LastModified && lastColumn == ClassBatch.ActiveColumn)
				{
					// no need to update
					return;
				}
			}
			lastColumn = ClassBatch.ActiveColumn;
			lastBatchUpdated = ClassBatch.ActiveBatch.LastModified;
			using (Graphics gOff = Graphics.FromImage(bmpOffscreen))
			{
				histogramDraw.Draw(gOff,ClientRectangle);
			}
		}
		
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Refresh only repaints the existing bitmap; it is rebuilt at the new size on the next
			// UpdateGraph call, which sees the size mismatch.
			this.Refresh();
		}
		private void OnPaint(object sender, PaintEventArgs e)
		{
			if (bmpOffscreen != null && !WaitingForUpdate)
			{
				e.Graphics.DrawImage(bmpOffscreen,0,0); // blt the image to the client area
			}
			else
			{
				string text = "Please Wait...";
				using (SolidBrush blackBrush = new SolidBrush(Color.Black))
					e.Graphics.DrawString(text,Font,blackBrush,(ClientRectangle.Width/2)-(e.Graphics.MeasureString(text,Font).Width/2),(ClientRectangle.Height/2)-(e.Graphics.MeasureString(text,Font).Height/2));
			}
			// draw border
			Rectangle rect = ClientRectangle;
			// DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the right
			// and bottom edges inside the client area.
			rect.Width -= 1;
			rect.Height -= 1;
			using (Pen blackPen = new Pen(Color.Black))
				e.Graphics.DrawRectangle(blackPen,rect);
		}
	}
}
