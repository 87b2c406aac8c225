// Stand-in for the Cypress CyUSB library and the USB adapter behind it, which no machine here has.
// It holds only the members GalviRen calls: the device list shows one adapter, an FX2 chip at the
// chip's own vendor and product id, and each control transfer prints on standard output the bytes
// that the adapter would receive.
using System;
using System.IO;

namespace CyUSB
{
    public static class CyConst
    {
        public const byte DEVICES_CYUSB = 1;
        public const byte REQ_VENDOR = 0x40;
    }

    public class USBDevice
    {
        public int VendorID { get; protected set; }
        public int ProductID { get; protected set; }
    }

    public class USBDeviceList
    {
        private readonly USBDevice[] devices;

        public USBDeviceList(byte deviceMask)
        {
            devices = (deviceMask & CyConst.DEVICES_CYUSB) != 0 ? new USBDevice[] { new CyFX2Device() } : new USBDevice[0];
        }

        public USBDevice this[int vendorId, int productId]
        {
            get { return Array.Find(devices, device => device.VendorID == vendorId && device.ProductID == productId); }
        }
    }

    public class CyFX2Device : USBDevice
    {
        public CyFX2Device()
        {
            VendorID = 0x04B4;
            ProductID = 0x8613;
            ControlEndPt = new CyControlEndPoint();
        }

        public CyControlEndPoint ControlEndPt { get; private set; }

        /// <summary>Loads an Intel HEX firmware file into the adapter's RAM; false when it cannot be read.</summary>
        public bool LoadExternalRam(string fileName)
        {
            if (!File.Exists(fileName)) return false;
            Console.WriteLine("USB adapter: firmware loaded from {0}, {1} records", Path.GetFileName(fileName), File.ReadAllLines(fileName).Length);
            return true;
        }
    }

    public class CyControlEndPoint
    {
        public byte ReqType { get; set; }
        public byte ReqCode { get; set; }

        public bool XferData(ref byte[] buf, ref int len)
        {
            Console.WriteLine("USB adapter: request type 0x{0:X2} code 0x{1:X2}, {2} bytes: {3}", ReqType, ReqCode, len, BitConverter.ToString(buf, 0, len).Replace('-', ' '));
            return true;
        }
    }
}
