using System;

namespace JalveNix.BlueTooth
{
    /// <summary>
    /// Picks the one Bluetooth stack the program talks through: the Widcomm stack where it reports
    /// a local radio, else the Windows CE Winsock stack.
    /// </summary>
    public static class ClassBlueToothSelect
    {
        private static ClassBlueToothBase instance;

        public static ClassBlueToothBase Instance
        {
            get
            {
                if (instance == null)
                {
                    ClassBlueToothWidcomm widcomm = new ClassBlueToothWidcomm();
                    if (widcomm.Available)
                        instance = widcomm;
                    else
                        instance = new ClassBlueToothWindows();
                }
                return instance;
            }
        }
    }
}
