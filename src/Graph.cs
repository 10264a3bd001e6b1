/*
 * Shows a graph of the active batch through an off-screen bitmap: UpdateGraph has GraphDraw render
 * into the bitmap, and the Paint handler only copies that bitmap to the screen. UpdateGraph
 * re-renders only when the client size differs from the bitmap's or when the active batch's
 * LastModified or the active column has changed since the last render. Until a bitmap exists, or
 * while WaitingForUpdate is true, painting shows a centred wait message instead. A black border is
 * drawn on every paint.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JalveNix
{
    /// <summary>
    /// A simple graph control to draw a graph
    /// </summary>
    public class Graph : Control
    {
        private System.ComponentModel.Container components;
        private Bitmap bmpOffscreen;
        /// <summary>
        /// lastBatchUpdated and lastColumn record what the bitmap was last drawn from; UpdateGraph
        /// compares them to skip a render when nothing changed.
        /// </summary>
        private int lastBatchUpdated;
        private int lastColumn;
        private bool waitingForUpdate;
        private GraphDraw graphDraw;
                        
        public Graph()
        {
            graphDraw = new GraphDraw();    
            
            // Required by .NET Compact Framework designer
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Required by .NET Compact Framework designer
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (bmpOffscreen != null)
                    bmpOffscreen.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            // Subscribe to the Paint event
            this.Paint += new PaintEventHandler(OnPaint);
        }

        #region Control Painting Event Handler

        public bool WaitingForUpdate
        {
            get { return this.waitingForUpdate; }
            set { this.waitingForUpdate = value; }
        }

        public void UpdateGraph()
        {
            // A new bitmap is made only when the size has changed; control then falls through to
            // render, since a new bitmap is blank.
            if (bmpOffscreen == null 
                || this.ClientSize.Width != bmpOffscreen.Width 
                || this.ClientSize.Height != bmpOffscreen.Height)
            {
                lastBatchUpdated = 0;
                lastColumn = -1;
                if (bmpOffscreen != null)
                    bmpOffscreen.Dispose();
                bmpOffscreen = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            }
            else if (this.lastBatchUpdated == ClassBatch.ActiveBatch.LastModified && this.lastColumn == ClassBatch.ActiveColumn)
            {
                return;
            }
            // Recorded before drawing, so the next call with the same batch state, column and size
            // returns early.
            this.lastBatchUpdated = ClassBatch.ActiveBatch.LastModified;
            this.lastColumn = ClassBatch.ActiveColumn;
            Graphics gOff = Graphics.FromImage(this.bmpOffscreen);

            graphDraw.Draw(gOff, this.ClientRectangle);
            gOff.Dispose();
        }

        /// <summary>
        /// Refresh only repaints; the bitmap keeps its old size until UpdateGraph is called, so
        /// after a resize the old image is drawn at the top-left corner.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Refresh();	
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            if (this.bmpOffscreen != null && !this.WaitingForUpdate)
            {
                e.Graphics.DrawImage(bmpOffscreen, 0, 0);            
            }
            else
            {
                string wText = "Please Wait...";
                using (SolidBrush blackBrush = new SolidBrush(Color.Black))
                    e.Graphics.DrawString(wText, this.Font, blackBrush, this.ClientRectangle.Width / 2 - e.Graphics.MeasureString(wText, this.Font).Width / 2, this.ClientRectangle.Height / 2 - e.Graphics.MeasureString(wText, this.Font).Height / 2);
            }
            // DrawRectangle covers width plus one pixels, so shrinking by one keeps the right and
            // bottom edges inside the client area.
            Rectangle border = this.ClientRectangle;
            border.Width -= 1;
            border.Height -= 1;
            using (Pen blackPen = new Pen(Color.Black))
                e.Graphics.DrawRectangle(blackPen, border);
        }
        #endregion Control Painting Event Handler
    }
}
