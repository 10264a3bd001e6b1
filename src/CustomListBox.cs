using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace JalveNix
{
    /// <summary>
    /// Owner-drawn list of the active batch's readings: number, side (or time for a climate
    /// batch) and the value of the active column in its display units. Cancelled readings are
    /// greyed and marked with "*"; time-stamp records show their time and text.
    /// </summary>
    public class CustomListBox : System.Windows.Forms.Control
    {
        private VScrollBar vScrollBar;
        private int selectedIndex = -1;

        public CustomListBox()
        {
            vScrollBar = new VScrollBar();
            vScrollBar.Dock = DockStyle.Right;
            vScrollBar.Minimum = 0;
            vScrollBar.ValueChanged += new EventHandler(vScrollBar_ValueChanged);
            this.Controls.Add(vScrollBar);
            this.BackColor = SystemColors.Window;
        }

        private int Count
        {
            get { return ClassBatch.ActiveBatch.Count; }
        }

        public int ItemHeight
        {
            get { return this.Font.Height + 2; }
        }

        /// <summary>
        /// Rows that fit whole in the control.
        /// </summary>
        private int VisibleRows
        {
            get { return Math.Max(1, this.ClientSize.Height / ItemHeight); }
        }

        public int TopIndex
        {
            get { return vScrollBar.Value; }
            set { vScrollBar.Value = Math.Max(0, Math.Min(value, Math.Max(0, Count - VisibleRows))); }
        }

        /// <summary>
        /// The selected row, or -1 for none; a value outside the list selects nothing.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = (value >= 0 && value < Count) ? value : -1;
                Invalidate();
            }
        }

        /// <summary>
        /// Scrolls so that the row at index is in view.
        /// </summary>
        public void EnsureVisible(int index)
        {
            if (index < 0)
                return;
            if (index < TopIndex)
                TopIndex = index;
            else if (index >= TopIndex + VisibleRows)
                TopIndex = index - VisibleRows + 1;
        }

        /// <summary>
        /// Shows the scroll bar only when the readings do not fit, and sets its range.
        /// </summary>
        public void UpdateScrollBarVisiblity()
        {
            int maxTop = Math.Max(0, Count - VisibleRows);
            vScrollBar.LargeChange = VisibleRows;
            vScrollBar.Maximum = maxTop + VisibleRows - 1;
            if (vScrollBar.Value > maxTop)
                vScrollBar.Value = maxTop;
            vScrollBar.Visible = Count > VisibleRows;
            Invalidate();
        }

        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private static string TimeText(DateTime t)
        {
            return t.ToString("yyyy/MM/dd HH:mm:ss");
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ClassBatch batch = ClassBatch.ActiveBatch;
            int column = ClassBatch.ActiveColumn;
            // Numbers the valid readings.
            int valid = batch.ValidReadingCount;
            int width = this.ClientSize.Width - (vScrollBar.Visible ? vScrollBar.Width : 0);
            using (SolidBrush text = new SolidBrush(this.ForeColor))
            using (SolidBrush grey = new SolidBrush(SystemColors.GrayText))
            using (SolidBrush highlight = new SolidBrush(SystemColors.Highlight))
            using (SolidBrush highlightText = new SolidBrush(SystemColors.HighlightText))
            {
                for (int row = 0; row <= VisibleRows && TopIndex + row < batch.Count; row++)
                {
                    int index = TopIndex + row;
                    ClassReading reading = batch[index];
                    Rectangle rect = new Rectangle(0, row * ItemHeight, width, ItemHeight);
                    Brush brush = reading.Cancelled ? grey : text;
                    if (index == selectedIndex)
                    {
                        e.Graphics.FillRectangle(highlight, rect);
                        brush = highlightText;
                    }
                    if (reading.ReadingType == ClassReading.ReadingTypes.TimeStamp)
                    {
                        e.Graphics.DrawString("! " + TimeText(reading.Timestamp) + " " + reading.TimestampInfo.Trim(new char[] { ' ', '\0' }), this.Font, brush, rect.X + 2, rect.Y + 1);
                        continue;
                    }
                    string number = reading.Cancelled ? "*" : (reading.Index + 1).ToString();
                    // A climate row is known by its time of day (the list is narrow), the others by their side.
                    bool climate = batch.BatchType == ClassBatch.BatchTypes.Climate;
                    string second = climate
                        ? reading.Timestamp.ToString("HH:mm:ss")
                        : Encoding.ASCII.GetString(reading.Side, 0, reading.Side.Length).Trim(new char[] { ' ', '\0' });
                    string value = batch.FromBatchStr(column, reading.Value[column]);
                    e.Graphics.DrawString(number, this.Font, brush, rect.X + 2, rect.Y + 1);
                    // The time starts clear of the row number, however wide that is.
                    float secondX = climate ? Math.Max(rect.X + 16, rect.X + 4 + e.Graphics.MeasureString(number, this.Font).Width) : rect.X + 40;
                    e.Graphics.DrawString(second, this.Font, brush, secondX, rect.Y + 1);
                    SizeF size = e.Graphics.MeasureString(value, this.Font);
                    e.Graphics.DrawString(value, this.Font, brush, rect.Right - size.Width - 2, rect.Y + 1);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = TopIndex + e.Y / ItemHeight;
            if (index < Count)
                SelectedIndex = index;
            this.Focus();
            base.OnMouseDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            TopIndex -= e.Delta / 120 * 3;
            base.OnMouseWheel(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Up || keyData == Keys.Down)
                return true;
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up && selectedIndex > 0)
                SelectedIndex = selectedIndex - 1;
            else if (e.KeyCode == Keys.Down && selectedIndex < Count - 1)
                SelectedIndex = selectedIndex + 1;
            EnsureVisible(selectedIndex);
            base.OnKeyDown(e);
        }

        protected override void OnResize(EventArgs e)
        {
            UpdateScrollBarVisiblity();
            base.OnResize(e);
        }
    }
}
