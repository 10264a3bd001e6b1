/*
 * Provides a Panel that draws one-pixel black lines along any chosen combination of its four
 * edges. Each edge has a Boolean flag, off by default, that OnPaint checks after the base
 * painting. The setters only store the flag, so a change shows at the next repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JalveNix
{
    public class UserControlI8Frame : Panel
    {
        #region Fields (5) 

        private IContainer components;

        private Boolean drawTop;
        private Boolean drawBottom;
        private Boolean drawLeft;
        private Boolean drawRight;

        #endregion Fields 

        #region Constructors (1) 

        public UserControlI8Frame()
        {
            this.drawTop = false;
            this.drawBottom = false;
            this.drawLeft = false;
            this.drawRight = false;

            InitializeComponent();
        }

        #endregion Constructors 

        #region Properties (4) 

        public Boolean DrawTop
        {
            get { return this.drawTop; }
            set { this.drawTop = value; }
        }

        public Boolean DrawBottom
        {
            get { return this.drawBottom; }
            set { this.drawBottom = value; }
        }

        public Boolean DrawLeft
        {
            get { return this.drawLeft; }
            set { this.drawLeft = value; }
        }

        public Boolean DrawRight
        {
            get { return this.drawRight; }
            set { this.drawRight = value; }
        }

        #endregion Properties 

        #region Methods (3) 

        // Protected Methods (2) 

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose call, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserControlI8Frame
            // 
            this.Name = "UserControlI8Frame";
            this.ResumeLayout(false);
        }

        #endregion


        /// <summary>
        /// Drawing after base.OnPaint puts the lines on top of the panel background.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pea)
        {
            base.OnPaint(pea);

            // The using block disposes the pen after the edges are drawn, so each paint creates
            // and releases its own pen.
            using (Pen blackPen = new Pen(Color.Black))
            {
                if (this.drawTop)
                {
                    // Coordinates stop at Width - 1 and Height - 1 because those are the last
                    // visible pixels; a 100-pixel-wide panel gets a line from x 0 to 99.
                    pea.Graphics.DrawLine(blackPen, 0, 0, this.Width - 1, 0);
                }
                if (this.drawBottom)
                {
                    pea.Graphics.DrawLine(blackPen, 0, this.Height - 1, this.Width - 1, this.Height - 1);
                }
                if (this.drawLeft)
                {
                    pea.Graphics.DrawLine(blackPen, 0, 0, 0, this.Height - 1);
                }
                if (this.drawRight)
                {
                    pea.Graphics.DrawLine(blackPen, this.Width - 1, 0, this.Width - 1, this.Height - 1);
                }
            }
        }

        #endregion Methods 
    }
}
