// Stand-in for Silicon Labs' USBXpress DLL and the ECG device behind it, neither of which can be had here.
// There is one device, product string "varc", only while the environment variable HRV2_DEVICE names a text file
// of RR intervals in ms, one a line; otherwise no device is found. Each SI_Read is one 10 ms frame: 8 channels of
// 2 bytes, high byte first: channel 0 the last RR interval, channel 4 an ECG-like sample (a spike at the beat),
// channel 7 = 1 on the frame where a beat falls. Beats follow the file's intervals in turn, from its start again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HRV2
{
    public static class SLUSBXpressDLL
    {
        public const int SI_SUCCESS = 0x00;
        public const int SI_DEVICE_NOT_FOUND = 0xFF;
        public static int Status;
        public static IntPtr hUSBDevice;

        private static int[] intervals;
        private static int next;
        private static int elapsed;
        private static int last;

        private static int[] ReadIntervals()
        {
            string path = Environment.GetEnvironmentVariable("HRV2_DEVICE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            List<int> values = new List<int>();
            foreach (string line in File.ReadAllLines(path))
                if (line.Trim() != "") values.Add(int.Parse(line.Trim()));
            return values.Count == 0 ? null : values.ToArray();
        }

        public static int SI_GetNumDevices(ref int numDevices)
        {
            numDevices = ReadIntervals() == null ? 0 : 1;
            return numDevices == 0 ? SI_DEVICE_NOT_FOUND : SI_SUCCESS;
        }

        public static int SI_GetProductString(int deviceNum, StringBuilder productString, int options)
        {
            if (ReadIntervals() == null) return SI_DEVICE_NOT_FOUND;
            productString.Clear().Append("varc");
            return SI_SUCCESS;
        }

        public static int SI_SetTimeouts(int readTimeout, int writeTimeout)
        {
            return SI_SUCCESS;
        }

        public static int SI_Open(int deviceNum, ref IntPtr handle)
        {
            intervals = ReadIntervals();
            if (intervals == null) return SI_DEVICE_NOT_FOUND;
            next = 0;
            elapsed = 0;
            last = 0;
            handle = new IntPtr(1);
            return SI_SUCCESS;
        }

        public static int SI_Write(IntPtr handle, ref byte buffer, int bytesToWrite, ref int bytesWritten, int overlapped)
        {
            if (intervals == null) return SI_DEVICE_NOT_FOUND;
            bytesWritten = bytesToWrite;
            return SI_SUCCESS;
        }

        public static unsafe int SI_Read(IntPtr handle, ref byte buffer, int bytesToRead, ref int bytesReturned, int overlapped)
        {
            if (intervals == null) return SI_DEVICE_NOT_FOUND;
            elapsed += 10;
            bool beat = elapsed >= intervals[next];
            if (beat)
            {
                elapsed -= intervals[next];
                last = intervals[next];
                next = (next + 1) % intervals.Length;
            }
            int[] channels = new int[8];
            channels[0] = last;
            channels[4] = beat ? 1300 : elapsed < 20 ? 200 : 400;
            channels[7] = beat ? 1 : 0;
            fixed (byte* frame = &buffer)
            {
                for (int i = 0; i < bytesToRead; i++) frame[i] = 0;
                for (int c = 0; c < 8 && 2 * c + 1 < bytesToRead; c++)
                {
                    frame[2 * c] = (byte)(channels[c] >> 8);
                    frame[2 * c + 1] = (byte)(channels[c] & 0xFF);
                }
            }
            bytesReturned = bytesToRead;
            return SI_SUCCESS;
        }
    }
}
