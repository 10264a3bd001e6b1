/*
 * Converts a Bluetooth device address and service Guid into the byte form a Winsock socket takes,
 * and back again. Serialize writes the address, Guid and channel into a 40-byte SocketAddress at
 * the offsets given above. Create reads the same offsets into a new endpoint, so those three
 * values round-trip.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace JalveNix.BlueTooth
{
    /// <summary>
    /// A Bluetooth RFCOMM address for a Winsock socket, serialised as SOCKADDR_BTH: the address
    /// family (AF_BTH, 32) at 0, the 8-byte device address at 8, the service class Guid at 16 and
    /// the channel at 32.
    /// </summary>
    public class BluetoothEndPoint : EndPoint
    {
        private const AddressFamily AF_BTH = (AddressFamily)32;
        private const int SockAddrSize = 40;

        private byte[] address = new byte[6];
        private Guid service;
        /// <summary>
        /// The channel; the constructor leaves it 0 and only Create sets it, from bytes 32 to 35.
        /// </summary>
        private int port;

        public BluetoothEndPoint(byte[] address, Guid service)
        {
            // Copies six bytes so later changes to the caller's array do not reach this endpoint;
            // a shorter array throws.
            Array.Copy(address, this.address, 6);
            this.service = service;
        }

        /// <summary>
        /// Returns the inner array itself, so writes to it change what Serialize sends.
        /// </summary>
        public byte[] Address { get { return address; } }

        public Guid Service { get { return service; } }

        public override AddressFamily AddressFamily
        {
            get { return AF_BTH; }
        }

        public override SocketAddress Serialize()
        {
            SocketAddress sa = new SocketAddress(AF_BTH, SockAddrSize);
            for (int i = 0; i < 6; i++)
                sa[8 + i] = address[i];
            byte[] guid = service.ToByteArray();
            for (int i = 0; i < 16; i++)
                sa[16 + i] = guid[i];
            // Uses machine byte order: on a little-endian device, channel 5 becomes 05 00 00 00.
            byte[] channel = BitConverter.GetBytes(port);
            for (int i = 0; i < 4; i++)
                sa[32 + i] = channel[i];
            return sa;
        }

        public override EndPoint Create(SocketAddress socketAddress)
        {
            byte[] bda = new byte[6];
            for (int i = 0; i < 6; i++)
                bda[i] = socketAddress[8 + i];
            byte[] guid = new byte[16];
            for (int i = 0; i < 16; i++)
                guid[i] = socketAddress[16 + i];
            BluetoothEndPoint ep = new BluetoothEndPoint(bda, new Guid(guid));
            ep.port = BitConverter.ToInt32(new byte[] { socketAddress[32], socketAddress[33], socketAddress[34], socketAddress[35] }, 0);
            return ep;
        }
    }
}
