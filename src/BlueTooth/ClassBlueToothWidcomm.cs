/*
 * Wraps the Bluetooth functions exported by JalveNix.BlueTooth.dll behind the overrides of
 * ClassBlueToothBase. Every native call is made while holding one static lock, so calls from all
 * instances and threads reach the native library one at a time. Inquiry refills the inherited
 * devices list with each found device's name and 6-byte address. Bonding and Open act on the
 * inherited activeBDA address. Open stores a native handle in rfCommClass, and the read, write and
 * status members pass that handle back, so Open must succeed before they are used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace JalveNix.BlueTooth
{
    public sealed class ClassBlueToothWidcomm : ClassBlueToothBase
    {
        /// <summary>
        /// Widcomm BlueTooth stack returns this enum when the bonding process
        /// completes.
        /// </summary>
        private const int BOND_SUCCESS = 0;
        private const int BOND_ALREADY_BONDED = 1;
        private const int BOND_BAD_PARAMETER = 2;
        private const int BOND_FAIL = 3;

        /// <summary>
        /// Static rather than per instance, so two instances can never be inside the native library
        /// at the same time.
        /// </summary>
        private static object stackLock = new object();
    	
        /// <summary>
        /// Native transport handle, zero until Open fills it; Close does not reset it.
        /// </summary>
        private IntPtr	rfCommClass = IntPtr.Zero;

        #region External Function Helpers

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern void ShutdownWidcomm();

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern Int32 RFCommInquiry();

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern void RFCommEndInquiry();

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern void RFCommGetDeviceInfo(	Int32	deviceIndex,
								                        Byte[]	bda,
        										        Byte[]	name);

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern bool RFCommInRange(Byte[] bda);

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern bool RFCommHasLocalDevice();

        /// <summary>
        /// Returns one of the BOND_* codes above, which Bond turns into a Boolean.
        /// </summary>
        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern Int32 RFCommBond(Byte[] bda, Char[] pin_code);

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern bool RFCommUnBond(Byte[] bda);

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern bool RFCommBonded(Byte[] bda);

        /// <summary>
        /// Passed by ref so the native side can write the new handle into the field.
        /// </summary>
        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern bool RFCommTransportOpen(	Byte[]		bda,
        						                        ref	IntPtr	rfCommClass);

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern void RFCommTransportClose(IntPtr	rfCommClass);

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern void RFCommTransportWrite(Byte[]	data,
								                        Int32	len,
								                        IntPtr	rfCommClass);

        /// <summary>
        /// Returns a single byte per call; Read loops over it.
        /// </summary>
        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern Byte RFCommTransportRead(IntPtr rfCommClass);

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern Int32 RFCommTransportDataAvail(IntPtr rfCommClass);

        [DllImport("JalveNix.BlueTooth.dll")]
        private static extern bool RFCommTransportConnected(IntPtr rfCommClass);

        #endregion


        #region Properties

        public override int DataAvailable
        {
            get
            {
                int	value;

                // Read calls this property while already holding stackLock; C# locks are reentrant
                // on the same thread, so this does not deadlock.
                lock(stackLock)
                {
                    value = RFCommTransportDataAvail(rfCommClass);
                }

                return value;
            }
        }

        public override bool Connected
        {
            get
            {
                bool value;

                lock (stackLock)
                {
                    value = RFCommTransportConnected(rfCommClass);
                }

                return value;
            }
        }

        #endregion


        /// <summary>
        /// Any exception while probing for a local device, such as the DLL failing to load, is
        /// swallowed, leaving Available false instead of failing construction.
        /// </summary>
        public ClassBlueToothWidcomm() : base()
        {
            try
            {
                Available = RFCommHasLocalDevice();
            }
            catch
            {
                Available = false;
            }
        }

        public override void Shutdown()
        {
            lock (stackLock)
            {
                ShutdownWidcomm();
            }
        }

        public override void Inquiry()
        {
            lock(stackLock)
            {
                Int32	deviceCount;
                Byte[]	bda;
                Byte[]	nameBuffer;
                String	name;

                // If the count is zero or negative the loop below never runs, devices ends up
                // empty, and RFCommEndInquiry still runs in the finally.
                deviceCount = RFCommInquiry();

                try
                {
                    // One address buffer and one name buffer are reused for every device the
                    // native call fills in.
                    bda = new Byte[6];
                    nameBuffer = new Byte[248];

                    // Cleared on every inquiry, so the list holds only the latest results.
                    devices.Clear();

                    for (Int32 index = 0; index < deviceCount; index++)
                    {
                        RFCommGetDeviceInfo(index, bda, nameBuffer);

                        //-------------------------------------------------------
                        // Gets the name of the device
                        //-------------------------------------------------------
                        name = "";
                        // Reads up to the first zero byte, or all 248 bytes if there is none, and
                        // maps each byte to one char; for example, bytes 65, 66, 0 give "AB".
                        for (Int32 i = 0; i < nameBuffer.Length; i++)
                        {
                            if (nameBuffer[i] == 0)
                            {
                                break;
                            }

                            name += (char)nameBuffer[i];
                        }

                        //-------------------------------------------------------
                        // Adds the device to the list of discovered devices
                        //-------------------------------------------------------
                        device_t	device = new device_t();
                        device.name = name;
                        // A fresh copy is needed because bda is overwritten on the next pass;
                        // storing bda itself would leave every device holding the last address.
                        device.bda = new Byte[6];
                        bda.CopyTo(device.bda, 0);
                        devices.Add(device);
                    }
                }
                finally
                {
                    RFCommEndInquiry();
                }
            }
        }

        public override Boolean Bonded()
        {
            Boolean	bonded;

            lock(stackLock)
            {
                bonded = RFCommBonded(activeBDA);
            }

            return bonded;
        }

        public override Boolean Bond(String pinCode)
        {   
            int		resultCode;
            Boolean bonded; 
            
            lock(stackLock)
            {
                // A null pinCode throws here. BOND_SUCCESS and BOND_ALREADY_BONDED both count as
                // bonded, while BOND_BAD_PARAMETER, BOND_FAIL or any other code gives false.
                resultCode = RFCommBond(activeBDA, pinCode.ToCharArray());

                bonded = (resultCode == BOND_SUCCESS || resultCode == BOND_ALREADY_BONDED);
            }

            return bonded;
        }

        public override Boolean UnBond()
        {
            bool unbonded;

            lock (stackLock)
            {
                unbonded = RFCommUnBond(activeBDA);
            }

            return unbonded;
        }
 
        #region BluetoothTransport Interface Implementation

        public override bool Open()
        {
            lock(stackLock)
            {
                return RFCommTransportOpen(activeBDA, ref rfCommClass);
            }
        }

        public override void Close()
        {
            lock(stackLock)
            {
                RFCommTransportClose(rfCommClass);
            }
        }

        public override byte ReadByte()
        {
            lock(stackLock)
            {
                return RFCommTransportRead(rfCommClass);
            }
        }

        /// <summary>
        /// Copies only bytes already queued and never waits for more. It returns the count copied:
        /// with a 4-byte buffer and 10 bytes queued it returns 4, with 2 queued it returns 2, and
        /// with none queued it returns 0.
        /// </summary>
        public override Int32 Read(Byte[] buffer)
        {
            lock(stackLock)
            {
                Int32 index = 0;
                while(DataAvailable > 0 && index < buffer.Length)
                {
                    buffer[index++] = RFCommTransportRead(rfCommClass);
                }

                return index;
            }
        }

        public override void WriteByte(byte value)
        {
            lock(stackLock)
            {
                // Wraps the byte in a one-element array so the same native write used by Write can
                // send it; sizeof(byte) is 1.
                Byte[] buffer = new Byte[1];
                buffer[0] = value;

                RFCommTransportWrite(	buffer, 
                                        sizeof(byte), 
                                        rfCommClass);
            }
        }

        public override void Write(byte[] value)
        {
            lock(stackLock)
            {
                RFCommTransportWrite(	value, 
                                        value.Length, 
                                        rfCommClass);
            }
        }

        #endregion
    }
}
