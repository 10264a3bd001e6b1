// Stand-in for Microsoft.WindowsMobile.Status and Microsoft.WindowsMobile.Forms (the handheld's
// Windows Mobile 5 libraries): only the members the program calls. This host has no camera and
// no Windows Mobile picture picker, so the dialogs answer Cancel.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Status
{
    public static class SystemState
    {
        public static bool CameraPresent
        {
            get { return false; }
        }
    }
}

namespace Microsoft.WindowsMobile.Forms
{
    public enum CameraCaptureMode { Still = 0, VideoOnly = 1, VideoWithAudio = 2 }

    public enum CameraCaptureStillQuality { Default = 0, Low = 1, Normal = 2, High = 3 }

    public class SelectPictureDialog : IDisposable
    {
        public Form Owner;
        public string InitialDirectory;
        public bool CameraAccess;
        public bool ShowDrmContent;
        public bool ShowForwardLockedContent;
        public string Filter;
        public string FileName = "";

        public DialogResult ShowDialog() { return DialogResult.Cancel; }

        public void Dispose() { }
    }

    public class CameraCaptureDialog : IDisposable
    {
        public CameraCaptureMode Mode;
        public CameraCaptureStillQuality StillQuality;
        public string FileName = "";

        public DialogResult ShowDialog() { return DialogResult.Cancel; }

        public void Dispose() { }
    }
}
