/*
 * An owner-drawn button for a device that imports GDI calls from coredll.dll. It paints an image
 * centred on a coloured background: red for a warning, the highlight colour while pressed or down,
 * otherwise the back colour. Mouse down and up, the Down property and ShowWarning update flags and
 * invalidate, and OnPaint redraws from those flags. The screen's horizontal DPI is read once in
 * the constructor, and at 192 the image is drawn at double size. The colour of each image's
 * top-left pixel is drawn as transparent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace JalveNix
{
    public class ImageButton : System.Windows.Forms.Control
    {
        [DllImport("coredll.dll", EntryPoint = "GetDC", SetLastError = true)]
        private extern static IntPtr GetDC(IntPtr hwnd);

        [DllImport("coredll.dll", EntryPoint = "ReleaseDC", SetLastError = true)]
        private extern static int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        [DllImport("coredll.dll", EntryPoint = "GetDeviceCaps", SetLastError = true)]
        private extern static int GetDeviceCaps(IntPtr hdc, int index);

        /// <summary>
        /// Index values passed to GetDeviceCaps to ask for logical pixels per inch along each axis.
        /// </summary>
        const int LOGPIXELSX = 88;  
        const int LOGPIXELSY = 90; 

        private Image image;
        private Image disabledImage;

        /// <summary>
        /// bPushed follows the mouse button held on the control, while bDown is a latched state set
        /// from outside. Either one draws the highlight and the black border.
        /// </summary>
        private bool bPushed, bDown;
        private Bitmap m_bmpOffscreen = null;

        private bool showWarning;

        /// <summary>
        /// Stays 0 if the screen DC cannot be obtained, and any value other than 192 draws the
        /// image at its natural size.
        /// </summary>
        private int intDpiX;

        public bool ShowWarning
        {
            get
            {
                return showWarning;
            }
            set
            {
                // Repaints only on a real change, so repeated assignments of the same value cost
                // nothing.
                if (value != showWarning)
                {
                    showWarning = value;
                    this.Invalidate();
                }
            }
        }


        /// <summary>
        /// Setting the image does not invalidate; the new image shows at the next repaint.
        /// </summary>
        public Image Image {
            get { return image; }
            set { image = value; }
        }
        public Image DisabledImage
        {
            get { return disabledImage; }
            set { disabledImage = value; }
        }
        public bool Down
        {
            get { return bDown; }
            // Unlike ShowWarning, this invalidates on every assignment, even when the value is
            // unchanged.
            set
            {
                bDown = value;
                this.Invalidate();
            }
        }

        public ImageButton()
            : base()
        {
            bDown = false;
            bPushed = false;
            showWarning = false;

            // A zero window handle gives a DC for the whole screen, which is released as soon as
            // the DPI is read.
            IntPtr hdc = GetDC(IntPtr.Zero);

            if (IntPtr.Zero != hdc)
            {
                this.intDpiX = GetDeviceCaps(hdc, LOGPIXELSX);
               
                ReleaseDC(IntPtr.Zero, hdc);
            }
            this.Size = new System.Drawing.Size(21, 21);
        }


        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // The offscreen bitmap is sized from ClientSize at the first paint and after each
            // resize, and reused in between. The whole frame is composed there and then copied to
            // the screen in one call.
            if (m_bmpOffscreen == null || m_bmpOffscreen.Size != ClientSize)
            {
                if (m_bmpOffscreen != null)
                    m_bmpOffscreen.Dispose();
                m_bmpOffscreen = new Bitmap(ClientSize.Width, ClientSize.Height);
            }
            Graphics g = Graphics.FromImage(m_bmpOffscreen);
            g.Clear(this.BackColor);

            Rectangle rect;
            Brush bk;

            // The warning colour takes priority over the pressed highlight, though the pressed
            // border is still drawn further down.
            if(showWarning)
            {
                bk = new SolidBrush(Color.Red);
            }
            else if ( bPushed || bDown)
            {
                bk = new SolidBrush(SystemColors.HighlightText);
            }
            else
            {
                bk = new SolidBrush(this.BackColor);
            }
            
            g.FillRectangle(bk, ClientRectangle);
            bk.Dispose();

            Image curImage;

            if (this.Enabled)
            {
                curImage = this.image;
            }
            else
            {
                curImage = this.disabledImage;
            }

            int iHPosition;
            int iVPosition;
            int iWidth;
            int iHeight;
            

            if (curImage != null)
            {
                // At 192 DPI a 16x16 image becomes 32x32. In the default 21x21 control its offset
                // is (21-32)/2 = -5, because C# integer division truncates toward zero, so the
                // edges are clipped.
                if (intDpiX == 192)
                {
                    iHPosition = (Width - curImage.Width * 2) / 2;
                    iVPosition = (Height - curImage.Height * 2) / 2;
                    iWidth = curImage.Width * 2;
                    iHeight = curImage.Height * 2;
                }
                else
                {
                    iHPosition = (Width - curImage.Width) / 2;
                    iVPosition = (Height - curImage.Height) / 2;
                    iWidth = curImage.Width;
                    iHeight = curImage.Height;
                }

                if (!bPushed && !bDown)
                {
                    rect = new Rectangle(iHPosition, iVPosition,
                                         iWidth, iHeight);
                }
                else
                {
                    rect = new Rectangle(iHPosition, iVPosition,
                                         iWidth, iHeight);
                }
                System.Drawing.Imaging.ImageAttributes imgAttr =
                     new System.Drawing.Imaging.ImageAttributes();
                // Giving the same low and high key makes only that exact colour transparent,
                // namely the colour of the image's pixel at (0,0).
                imgAttr.SetColorKey(BackgroundImageColor(curImage), BackgroundImageColor(curImage));
                // The whole source image, measured in pixels, is scaled into rect, which does the
                // doubling at 192 DPI.
                g.DrawImage(curImage, rect, 0, 0, curImage.Width,
                            curImage.Height, GraphicsUnit.Pixel,
                            imgAttr);
                imgAttr.Dispose();
            }


            if (bPushed || bDown)
            {
                rect = this.ClientRectangle;
                // DrawRectangle puts its right and bottom edges at X+Width and Y+Height, so
                // shrinking by one keeps them inside. For a 21x21 control the edges fall on pixels
                // 0 and 20.
                rect.Width -= 1;
                rect.Height -= 1;

                    using (Pen blackPen = new Pen(Color.Black))
                        g.DrawRectangle(blackPen, rect);
        
            }

            e.Graphics.DrawImage(m_bmpOffscreen, 0, 0);
            g.Dispose();

            base.OnPaint(e);
        }

        /// <summary>
        /// Nothing is painted here because OnPaint clears and fills the whole client area itself.
        /// </summary>
        protected override void OnPaintBackground(
            System.Windows.Forms.PaintEventArgs e)
        {
            // do not paint the background
        }
         
        /// <summary>
        /// Any mouse button presses the button; no position or button check is made.
        /// </summary>
        protected override void OnMouseDown(
            System.Windows.Forms.MouseEventArgs e)
        {
            bPushed = true;
            this.Invalidate();

        }

        protected override void OnMouseUp(
            System.Windows.Forms.MouseEventArgs e)
        {

                // Cleared on release wherever the pointer is, so the highlight never sticks after
                // the mouse leaves.
                bPushed = false;
                this.Invalidate();

        }


        /// <summary>
        /// Copies the image into a temporary bitmap to read its top-left pixel. OnPaint calls this
        /// twice per draw.
        /// </summary>
        private Color BackgroundImageColor(Image image)
        {
            using (Bitmap bm = new Bitmap(image))
                return bm.GetPixel(0, 0);
        }
    }
}
