/*
 * Tests the batch picture view: choosing an image through the real open-file dialog, copying it
 * beside the batch, and the scaled bitmap the view shows. Photo writes a red-left, blue-right
 * picture into its own folder. PickFile queues the dialog answer before the menu click that opens
 * the dialog. OpenPictureView opens a batch and switches it to the Picture analysis, and Shown
 * reads the view's current bitmap. Sampling at a quarter and three quarters of the width shows
 * that, after scaling, the left half is still red and the right half blue.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace JalveNix.Tests
{
    public class PictureTests : ProgramTest
    {
        /// <summary>
        /// Source pictures sit in a folder apart from the storage folder, so the copy made beside
        /// the batch is a separate file.
        /// </summary>
        readonly string photos = Ui.NewFolder();

        /// <summary>A picture, 640 x 480 unless told: red on the left half, blue on the right.</summary>
        string Photo(string name, ImageFormat format, int width = 640, int height = 480)
        {
            string file = Path.Combine(photos, name);
            using (Bitmap b = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.FillRectangle(Brushes.Red, 0, 0, width / 2, height);
                    // The right half spans width - width / 2, so odd widths are covered fully:
                    // with width 7, the left half is 3 pixels and the right half 4.
                    g.FillRectangle(Brushes.Blue, width / 2, 0, width - width / 2, height);
                }
                b.Save(file, format);
            }
            return file;
        }

        /// <summary>Picks the file in the next file dialog: its name typed, then Open.</summary>
        static void PickFile(string file)
        {
            // The file dialog's window holds the dialog object in its "owner" field; the handler
            // types the path into the name box and then presses Open.
            Ui.OnNextDialog("DialogForm", delegate(Form dialog)
            {
                object fileDialog = Ui.Get<object>(dialog, "owner");
                Ui.Get<ComboBox>(fileDialog, "fileNameComboBox").Text = file;
                Ui.Get<Button>(fileDialog, "openSaveButton").PerformClick();
            });
        }

        FormPicture OpenPictureView(string batch)
        {
            Open(batch);
            ClassAnalysis.Instance.OpenAnalysis(ClassAnalysis.AnalysisType.Picture);
            return (FormPicture)Activated();
        }

        static Bitmap Shown(FormPicture view)
        {
            object imaging = Ui.Get<object>(view, "viewingImage");
            // Returns null while the view has no image loaded.
            return imaging == null ? null : ((ClassImaging)imaging).Image;
        }

        [Fact]
        public void SelectedJpgIsCopiedBesideTheBatchAndShownScaledIntoTheFrame()
        {
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.05);
            StartProgram();
            FormPicture view = OpenPictureView("Batch 1");
            // Calls the popup handler with a null sender, which sets the items' enabled state.
            // With no picture yet, Remove stays disabled, and Take Photo is disabled too.
            Ui.Call(view, "menuItemMenu_Popup", null, EventArgs.Empty);
            Assert.False(Ui.Get<MenuItem>(view, "menuItemTakePhoto").Enabled);
            Assert.False(Ui.Get<MenuItem>(view, "menuItemRemove").Enabled);

            // A PNG file is refused: nothing is copied beside the batch and nothing is shown.
            PickFile(Photo("bridge.png", ImageFormat.Png));
            Ui.Call(view, "menuItemSelectPicture_Click");
            Assert.False(File.Exists(Settings.BatchToImageFileName("Batch 1")));
            Assert.Null(Shown(view));

            string jpg = Photo("bridge.jpg", ImageFormat.Jpeg);
            PickFile(jpg);
            Ui.Call(view, "menuItemSelectPicture_Click");
            // The JPEG is copied byte for byte under the batch's picture name.
            Assert.Equal(File.ReadAllBytes(jpg), File.ReadAllBytes(Settings.BatchToImageFileName("Batch 1")));
            Control frame = Ui.Get<Control>(view, "userControlI8FramePicture");
            Bitmap shown = Shown(view);
            Assert.NotNull(shown);
            // The shown image must fit inside the frame, less 2 pixels, and keep the 4:3 shape to
            // one decimal place.
            Assert.True(shown.Width <= frame.Width - 2 && shown.Height <= frame.Height - 2, shown.Size.ToString());
            Assert.Equal(640.0 / 480, (double)shown.Width / shown.Height, 1);
            Color left = shown.GetPixel(shown.Width / 4, shown.Height / 2);
            Color right = shown.GetPixel(shown.Width * 3 / 4, shown.Height / 2);
            Assert.True(left.R > 200 && left.B < 60, left.ToString());
            Assert.True(right.B > 200 && right.R < 60, right.ToString());

            // Shown again after the batch is reopened; Remove Picture deletes it.
            Ui.Call(view, "menuItemDone_Click");
            // Done closes the view; reopening the batch must load the stored picture again, and
            // the pump gives the load time to finish.
            view = OpenPictureView("Batch 1");
            Ui.Pump(300);
            Assert.NotNull(Shown(view));
            Ui.Call(view, "menuItemMenu_Popup", null, EventArgs.Empty);
            Assert.True(Ui.Get<MenuItem>(view, "menuItemRemove").Enabled);
            // Remove deletes the picture file and clears the view.
            Ui.Call(view, "menuItemRemove_Click");
            Assert.False(File.Exists(Settings.BatchToImageFileName("Batch 1")));
            Assert.Null(Shown(view));
        }

        [Fact]
        public void APictureSmallerThanTheFrameIsScaledUpToFitIt()
        {
            WriteBatch("Batch 1", ClassBatch.BatchTypes.Thickness, 0.05);
            StartProgram();
            FormPicture view = OpenPictureView("Batch 1");
            PickFile(Photo("small.jpg", ImageFormat.Jpeg, 8, 6));
            Ui.Call(view, "menuItemSelectPicture_Click");
            Control frame = Ui.Get<Control>(view, "userControlI8FramePicture");
            Bitmap shown = Shown(view);
            Assert.True(shown.Width <= frame.Width - 2 && shown.Height <= frame.Height - 2, shown.Size.ToString());
            // An 8 x 6 picture is enlarged until at least one side comes within 4 pixels of the
            // frame's inner size.
            Assert.True(shown.Width >= frame.Width - 4 || shown.Height >= frame.Height - 4, shown.Size.ToString());
            Assert.Equal(8.0 / 6, (double)shown.Width / shown.Height, 1);

            // Scaled by its pixels, whatever resolution the file gives across and down.
            string uneven = Photo("uneven.jpg", ImageFormat.Jpeg, 80, 60);
            byte[] jpeg = File.ReadAllBytes(uneven);
            jpeg[13] = 1; // the JFIF density: dots per inch, 72 across and 144 down
            jpeg[15] = 72;
            jpeg[17] = 144;
            File.WriteAllBytes(uneven, jpeg);
            PickFile(uneven);
            Ui.Call(view, "menuItemSelectPicture_Click");
            shown = Shown(view);
            // The ratio must follow the 80 x 60 pixel size and ignore the unequal density written
            // into the header.
            Assert.Equal(80.0 / 60, (double)shown.Width / shown.Height, 1);
        }
    }
}
