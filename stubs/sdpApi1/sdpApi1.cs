// Stand-in for the SDP board's library (sdpApi1) and the board itself, which no machine here has.
// It holds only the members GalviRen calls and prints on standard output what the board would
// receive. The SPI read is a loop-back: it hands back the words last written.
using System;
using System.Collections.Generic;

namespace sdpApi1
{
    public enum SdpApiErrors
    {
        SDPSESS_MSG_NOT_SUPPORTED
    }

    public class SdpApiErrEx : Exception
    {
        public SdpApiErrors number { get; private set; }
    }

    public class SdpConnector
    {
    }

    public class SdpBase
    {
        public SdpBase()
        {
            ID1Connector = new SdpConnector();
            Console.WriteLine("SDP board: connected");
        }

        public SdpConnector ID1Connector { get; private set; }

        public void configQuiet(SdpConnector connector, uint quietParam)
        {
            Console.WriteLine("SDP board: quiet mode {0}", quietParam);
        }

        public void configNormal(SdpConnector connector, uint quietParam)
        {
            Console.WriteLine("SDP board: normal mode {0}", quietParam);
        }

        public void flashLed1()
        {
            Console.WriteLine("SDP board: flash LED 1");
        }
    }

    public class Spi
    {
        private readonly List<uint> written = new List<uint>();

        public Spi(SdpConnector connector)
        {
            wordSize = 32;
        }

        public int wordSize { get; set; }

        public void writeU32(uint[] data)
        {
            foreach (uint word in data)
            {
                Console.WriteLine("SPI write {0} bits: 0x{1}", wordSize, word.ToString("X" + wordSize / 4));
                written.Add(word);
            }
        }

        public void readU32(int count, out uint[] data, bool keepSelect)
        {
            data = written.GetRange(Math.Max(0, written.Count - count), Math.Min(count, written.Count)).ToArray();
            Console.WriteLine("SPI read {0} words", data.Length);
        }
    }

    public class Gpio
    {
        public Gpio(SdpConnector connector)
        {
        }
    }
}
