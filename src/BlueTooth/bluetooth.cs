/*
 * Maintains a Bluetooth serial link. The base class supplies address-conversion helpers, the
 * shared device list and selected address, and overridable operations whose defaults do nothing or
 * return false or 0. The Windows subclass implements those operations through Winsock P/Invoke and
 * a stream socket. The usual sequence is: Inquiry fills devices, SetAddress picks one, Bond may
 * store a PIN, Open connects to the stored address, then Read, Write and DataAvailable work on
 * that socket until Close. Every Windows operation runs under one static lock, and received bytes
 * go through an internal queue.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;

namespace JalveNix.BlueTooth
{
    public class ClassBlueToothBase
    {
        #region device_t structure

        /// <summary>
        /// One discovered device: its six address bytes in the order Inquiry stores them, and its
        /// reported name.
        /// </summary>
        public struct device_t
        {
            public byte[] bda;
            public string name;
        };

        #endregion
        #region Constructor
        public ClassBlueToothBase()
        {
            // activeBDA starts as six zero bytes until SetAddress overwrites it.
            devices = new ArrayList();
            activeBDA = new byte[6];
        }
        #endregion

        /// <summary>
        /// Holds boxed device_t values; Inquiry clears and refills this list on every call.
        /// </summary>
        public ArrayList devices;

        /// <summary>
        /// Array.CopyTo copies into the first slots of activeBDA, so a source longer than 6 bytes
        /// throws ArgumentException and a shorter one leaves the later bytes unchanged.
        /// </summary>
        public void SetAddress(byte[] bda)
        {
            bda.CopyTo(activeBDA, 0);
        }

        /// <summary>
        /// Parses each pair of characters as one hex byte, e.g. "0011223344AA" gives
        /// {0x00,0x11,0x22,0x33,0x44,0xAA}. A trailing odd character is ignored, fewer than 12
        /// characters leave trailing zero bytes, more than 12 throw IndexOutOfRangeException, and
        /// separators such as ':' throw FormatException.
        /// </summary>
        public static byte[] StringBTtoByteBT(String btAddress)
        {
            String bda = "";
            byte[] bt = new byte[6];
            int j = 0;
            for (int i = 0; i < btAddress.Length; i++)
            {
                bda += btAddress[i];
                if (bda.Length == 2)
                {
                    bt[j++] = Convert.ToByte(bda, 16);
                    bda = "";
                }
            }
            return bt;
        }

        /// <summary>
        /// Inverse of StringBTtoByteBT: reads exactly the first six bytes and writes each as two
        /// uppercase hex digits with no separators, so {0x00,0x1A,...} begins "001A".
        /// </summary>
        public static String ByteBTtoStringBT(byte[] btAddress)
        {
            String bda = "";
            for (int i = 0; i < 6; i++)
            {
                bda += btAddress[i].ToString("X2");
            }
            return bda;
        }

        /// <summary>
        /// Default bodies do nothing or report failure; the Windows subclass overrides every one of
        /// these except Shutdown.
        /// </summary>
        public virtual void Shutdown()
        {
        }

        public virtual void Inquiry()
        {
        }

        public virtual bool Bonded()
        {
            return false;
        }

        public virtual bool Bond(String pinCode)
        {
            return false;
        }

        public virtual bool UnBond()
        {
            return false;
        }

        public virtual bool Open()
        {
            return false;
        }

        public virtual void Close()
        {
        }

        public virtual byte ReadByte()
        {
            return 0;
        }

        public virtual int Read(byte[] buffer)
        {
            return 0;
        }

        public virtual void WriteByte(byte value)
        {
        }

        public virtual void Write(byte[] value)
        {
        }

        public virtual int DataAvailable
        {
            get
            {
                return 0;
            }
        }

        public virtual bool Connected
        {
            get
            {
                return false;
            }
        }

        private bool available;

        public bool Available
        {
            get
            {
                return available;
            }
            set
            {
                available = value;
            }
        }

        /// <summary>
        /// Address chosen by SetAddress; Open reads it in reverse order, and a successful connect
        /// packs it into m_bda64.
        /// </summary>
        protected byte[] activeBDA;
    }

    public sealed class ClassBlueToothWindows : ClassBlueToothBase
    {
        /// <summary>
        /// Fields are marshalled in declared order, so this layout must match the native structure;
        /// each string is a fixed buffer of WSADESCRIPTION_LEN + 1 = 257 characters.
        /// </summary>
        public struct WSADATA
        {
            public Int16 wVersion;
            public Int16 wHighVersion;

            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = WSADESCRIPTION_LEN + 1)]
            public string szDescription;

            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = WSADESCRIPTION_LEN + 1)]
            public string szSystemStatus;
            public Int32 wMaxSockets;
            public Int32 wMAXUDPDG;
            public IntPtr dwVendorInfo;
        }

        public struct CSADDR_INFO
        {
            public System.IntPtr locallpSockaddr;
            public int localiSockaddrLength;
            public System.IntPtr remotelpSockaddr;
            public int remoteiSockaddrLength;
            public int iSocketType;
            public int iProtocol;
        }

        /// <summary>
        /// Sixteen single-byte fields let Inquiry pick address bytes out of the raw socket address
        /// by position.
        /// </summary>
        public struct SOCKADDR
        {
            public byte b0;
            public byte b1;
            public byte b2;
            public byte b3;
            public byte b4;
            public byte b5;
            public byte b6;
            public byte b7;
            public byte b8;
            public byte b9;
            public byte b10;
            public byte b11;
            public byte b12;
            public byte b13;
            public byte b14;
            public byte b15;
        }

        public struct WSAQUERYSET
        {
            public Int32 dwSize;
            public System.IntPtr szServiceInstanceName;
            public System.IntPtr lpServiceClassId;
            public System.IntPtr lpVersion;
            public System.IntPtr lpszComment;
            public Int32 dwNameSpace;
            public System.IntPtr lpNSProviderId;
            public System.IntPtr lpszContext;
            public Int32 dwNumberOfProtocols;
            public System.IntPtr lpafpProtocols;
            public System.IntPtr lpszQueryString;
            public Int32 dwNumberOfCsAddrs;
            public System.IntPtr lpcsaBuffer;
            public Int32 dwOutputFlags;
            public System.IntPtr lpBlob;
        }

        /// <summary>
        /// Winsock entry points; the constructor calls WSAStartup and the finalizer calls
        /// WSACleanup.
        /// </summary>
        [DllImport("Ws2.dll")]
        public static extern Int32 WSAStartup(UInt16 versionRequested, out WSADATA data);

        [DllImport("Ws2.dll")]
        public static extern Int32 WSACleanup();

        [DllImport("Ws2.dll")]
        public static extern Int32 WSALookupServiceBegin(ref WSAQUERYSET querySet, Int32 flags, ref Int32 lookupHandle);

        [DllImport("Ws2.dll")]
        public static extern Int32 WSALookupServiceNext(Int32 lookupHandle, Int32 flags, ref Int32 bufferLen, System.IntPtr results);

        [DllImport("Ws2.dll")]
        public static extern Int32 WSALookupServiceEnd(Int32 lookupHndle);

        [DllImport("coredll")]
        private static extern IntPtr LocalAlloc(Int32 flags, Int32 size);

        [DllImport("coredll")]
        private static extern void LocalFree(IntPtr ptr);

        public const Int32 NS_BTH = 16;
        public const Int32 LUP_CONTAINERS = 2;
        public const Int32 LUP_RETURN_NAME = 16;
        public const Int32 LUP_RETURN_ADDR = 256;
        public const Int32 WSADESCRIPTION_LEN = 256;
        public const Int32 SOL_RFCOMM = 3;
        public const Int32 SO_BTH_SET_PIN = 3;
        public const Int32 SO_BTH_SET_AUTHN_ENABLE = 34;
        public const Int32 SO_BTH_AUTHENTICATE = 1;
        public const Int32 SO_BTH_GET_MODE = 43;

        /// <summary>
        /// Packs two bytes into a word with the low byte first, e.g. MAKEWORD(1, 1) = 1 + (1
        /// &lt;&lt; 8) = 257.
        /// </summary>
        private static UInt16 MAKEWORD(byte LoByte, byte HiByte)
        {
            return (UInt16)((UInt16)LoByte + (((UInt16)HiByte) << 8));
        }

        /// <summary>
        /// Treats bda[0] as the most significant of six bytes, e.g. {0x00,0x11,0x22,0x33,0x44,0x55}
        /// becomes 0x001122334455; the top two bytes of the result stay zero.
        /// </summary>
        private static UInt64 ArrayToUInt64(byte[] bda)
        {
            UInt64 bda64 = 0;
            for (int i = 0; i < 6; i++)
            {
                bda64 += (UInt64)bda[5 - i] << (8 * i);
            }
            return bda64;
        }

        /// <summary>
        /// Reverses ArrayToUInt64: the lowest byte of the value goes to bda[5], so 0x001122334455
        /// yields {0x00,0x11,0x22,0x33,0x44,0x55}.
        /// </summary>
        private static byte[] UInt64ToArray(UInt64 bda64)
        {
            byte[] bda = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                bda[5 - i] = (byte)((bda64 >> (8 * i)) & 0xFF);
            }
            return bda;
        }

        /// <summary>
        /// Takes the six highest bytes of the value (shifts 56 down to 16), placing the top byte in
        /// bda[5] and the byte at shift 16 in bda[0].
        /// </summary>
        private static byte[] InverseUInt64ToArray(UInt64 bda64)
        {
            byte[] bda = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                bda[5 - i] = (byte)((bda64 >> (8 * (7 - i))) & 0xFF);
            }
            return bda;
        }

        public ClassBlueToothWindows()
        {
            WSADATA data = new WSADATA();

            UInt16 version = MAKEWORD(1, 1);
            internalBuffer = new List<byte>();
            WSAStartup(version, out data);
        }

        /// <summary>
        /// Balances the WSAStartup made by the constructor once the object is finalized.
        /// </summary>
        ~ClassBlueToothWindows()
        {
            WSACleanup();
        }

        /// <summary>
        /// Drives a Winsock lookup: Begin opens it and Next is called once per device until it
        /// returns nonzero. A device is kept only when a name is reported. If Begin fails, the
        /// method returns with devices already emptied.
        /// </summary>
        public override void Inquiry()
        {
            WSAQUERYSET querySet = new WSAQUERYSET();
            Int32 result = 0;
            Int32 flags = 0;
            Int32 lookupHandle = 0;

            devices.Clear();

            flags = LUP_CONTAINERS;

            querySet.dwSize = Marshal.SizeOf(querySet);
            querySet.dwNameSpace = NS_BTH;

            result = WSALookupServiceBegin(ref querySet, flags, ref lookupHandle);
            if (result != 0)
            {
                return;
            }

            // After Begin succeeds, result is 0, so the loop runs at least once and stops on the
            // first nonzero return from Next.
            while (result == 0)
            {
                // dataLen is reset on each pass because Next takes it by reference and may change
                // it.
                Int32 dataLen = 0x10000;
                IntPtr results = LocalAlloc(0x40, dataLen);
                flags = (LUP_RETURN_NAME | LUP_RETURN_ADDR);
                result = WSALookupServiceNext(lookupHandle, flags, ref dataLen, results);
                if (result == 0)
                {
                    WSAQUERYSET queryResult = new WSAQUERYSET();
                    CSADDR_INFO addrInfo = new CSADDR_INFO();
                    SOCKADDR sockAddr = new SOCKADDR();
                    device_t dev = new device_t();

                    // The returned buffer starts with a WSAQUERYSET whose pointers lead to the
                    // first CSADDR_INFO and then to its remote socket address.
                    queryResult = (WSAQUERYSET)Marshal.PtrToStructure(results, typeof(WSAQUERYSET));

                    addrInfo = (CSADDR_INFO)Marshal.PtrToStructure(queryResult.lpcsaBuffer, typeof(CSADDR_INFO));
                    sockAddr = (SOCKADDR)Marshal.PtrToStructure(addrInfo.remotelpSockaddr, typeof(SOCKADDR));

                    dev.bda = new byte[6];
                    dev.name = Marshal.PtrToStringUni(queryResult.szServiceInstanceName);

                    // Bytes 8 to 13 of the socket address are copied in reverse, so b13 becomes
                    // bda[0].
                    dev.bda[0] = sockAddr.b13;
                    dev.bda[1] = sockAddr.b12;
                    dev.bda[2] = sockAddr.b11;
                    dev.bda[3] = sockAddr.b10;
                    dev.bda[4] = sockAddr.b9;
                    dev.bda[5] = sockAddr.b8;


                    if (dev.name != null)
                    {
                        devices.Add(dev);
                    }
                }
                // Freed on every pass, including the final pass that ends the loop.
                LocalFree(results);
            }
            result = WSALookupServiceEnd(lookupHandle);
        }

        /// <summary>
        /// Always reports false; the lock only orders the call against other operations.
        /// </summary>
        public override bool Bonded()
        {
            lock (stackLock)
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the PIN and reports success; nothing is sent until the next Open puts the PIN
        /// into the socket options.
        /// </summary>
        public override bool Bond(String pinCode)
        {
            lock (stackLock)
            {
                m_pin = pinCode;
                return true;
            }
        }

        public override bool UnBond()
        {
            lock (stackLock)
            {
                return false;
            }
        }

        /// <summary>
        /// The second InternalOpen runs only if the first returns false after a failed connect; an
        /// exception, such as a PIN longer than 16 characters, is not retried.
        /// </summary>
        public override bool Open()
        {
            return InternalOpen() || InternalOpen();
        }
        private bool InternalOpen()
        {
            byte[] bda = new byte[6];
            Guid interfaceGuid = new Guid("00001101-0000-1000-8000-00805F9B34FB");

            lock (stackLock)
            {
                // Bytes still queued from an earlier connection are discarded.
                internalBuffer.Clear();
                // A link left open by an earlier Open is closed before it is replaced.
                if (clientSocket != null)
                    clientSocket.Close();
                clientSocket = new Socket((AddressFamily)32, SocketType.Stream, ProtocolType.Ggp);
                // Reverses activeBDA for the endpoint, e.g. {0x00,...,0x55} becomes
                // {0x55,...,0x00}.
                for (int i = 0; i < 6; i++)
                {
                    bda[i] = activeBDA[5 - i];
                }

                BluetoothEndPoint ep = new BluetoothEndPoint(bda, interfaceGuid);

                // 32-byte option block: PIN length as a 4-byte integer at offset 0, the reversed
                // address at offsets 8–13, and the ASCII PIN at offsets 16–31.
                byte[] param = new byte[32];

                if (m_pin != null && m_pin.Length > 0)
                {
                    // The PIN region is 16 bytes long, so longer PINs are rejected before any
                    // option is set.
                    if (m_pin.Length > 16)
                    {
                        throw new ArgumentOutOfRangeException("PIN must be between 1 and 16 characters");
                    }
                    else
                    {
                        byte[] pinBytes = System.Text.Encoding.ASCII.GetBytes(m_pin);
                        Buffer.BlockCopy(pinBytes, 0, param, 16, m_pin.Length);
                        BitConverter.GetBytes(m_pin.Length).CopyTo(param, 0);
                    }
                }

                // The 4-byte encoding of 1 is passed as the value of two RFCOMM-level options.
                UInt32 flags = 1;
                byte[] securityParam = new byte[4];
                BitConverter.GetBytes(flags).CopyTo(securityParam, 0);
                clientSocket.SetSocketOption((SocketOptionLevel)SOL_RFCOMM, (SocketOptionName)SO_BTH_SET_AUTHN_ENABLE, securityParam);
                clientSocket.SetSocketOption((SocketOptionLevel)SOL_RFCOMM, SocketOptionName.Debug, securityParam);

                Buffer.BlockCopy(bda, 0, param, 8, 6);
                clientSocket.SetSocketOption((SocketOptionLevel)SOL_RFCOMM, SocketOptionName.TypeOfService, param);

                // On any connect exception the new socket is closed and false is returned, which
                // lets Open try once more.
                try
                {
                    clientSocket.Connect(ep);
                    m_bda64 = ArrayToUInt64(activeBDA);
                    return true;
                }
                catch
                {
                    clientSocket.Close();
                    return false;
                }
            }
        }

        /// <summary>
        /// clientSocket is only created by Open, so calling this first throws
        /// NullReferenceException.
        /// </summary>
        public override void Close()
        {
            lock (stackLock)
            {
                clientSocket.Close();
            }
        }

        /// <summary>
        /// Returns 0 when nothing is queued, so an empty read looks the same as a real zero byte;
        /// re-entering the lock inside Read is allowed because Monitor locks are reentrant.
        /// </summary>
        public override byte ReadByte()
        {
            lock (stackLock)
            {
                byte[] buffer = new byte[1];
                Read(buffer);
                return buffer[0];
            }
        }

        /// <summary>
        /// Receives everything the socket currently reports into internalBuffer, then hands out the
        /// oldest bytes. It only calls Receive when bytes are waiting, so it does not wait for data
        /// and returns 0 when none is queued.
        /// </summary>
        public override int Read(byte[] buffer)
        {
            lock (stackLock)
            {
                if (clientSocket.Available > 0)
                {
                    int read = 0;
                    byte[] tmpBuffer = new byte[clientSocket.Available];
                    read = clientSocket.Receive(tmpBuffer);
                    for (int i = 0; i < read; i++)
                    {
                        internalBuffer.Add(tmpBuffer[i]);
                    }
                }
                // With 10 bytes queued and a 4-byte buffer, 4 are copied and removed, and the
                // other 6 wait for the next call.
                int numBytesToRead = Math.Min(internalBuffer.Count, buffer.Length);
                for (int i = 0; i < numBytesToRead; i++)
                {
                    buffer[i] = internalBuffer[i];
                }
                internalBuffer.RemoveRange(0, numBytesToRead);
                return numBytesToRead;
            }
        }

        public override void WriteByte(byte value)
        {
            lock (stackLock)
            {
                byte[] buffer = new byte[1];
                buffer[0] = value;
                clientSocket.Send(buffer);
            }
        }

        public override void Write(byte[] value)
        {
            lock (stackLock)
            {
                clientSocket.Send(value);
            }
        }


        /// <summary>
        /// Counts bytes already queued plus bytes the socket holds but Read has not yet received.
        /// </summary>
        public override int DataAvailable
        {
            get
            {
                lock (stackLock)
                {
                    int available = internalBuffer.Count + clientSocket.Available;
                    return available;
                }
            }
        }

        /// <summary>
        /// Checks the link by reading a Bluetooth socket option; any exception, including on a
        /// closed socket, yields false.
        /// </summary>
        public override bool Connected
        {
            get
            {
                lock (stackLock)
                {
                    byte[] buffer = new byte[4];

                    try
                    {
                        clientSocket.GetSocketOption((SocketOptionLevel)SOL_RFCOMM, (SocketOptionName)SO_BTH_GET_MODE, buffer);
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
        }


        private Socket clientSocket;
        private UInt64 m_bda64;
        /// <summary>
        /// Static, so the calls of every instance are serialized against one another.
        /// </summary>
        private static Object stackLock = new Object(); // Wide lock


        private string m_pin;
        /// <summary>
        /// Receive queue in arrival order; Read removes from the front, InternalOpen clears it.
        /// </summary>
        private List<byte> internalBuffer;
    }
}
