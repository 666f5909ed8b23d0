/*
 * Holds process-wide state as public static fields of static classes, so every form and every test
 * in one process reads and changes the same values, and nothing resets them between recordings
 * unless code assigns them, as DeviceTests does with Calc.newCardInterv. The arrays have fixed
 * lengths: 1000 and 8 entries in oscil, and 800 in Calc.
 */
namespace HRV2
{
    // The state that the device's reading (usbProcedure2) shares with the recording code.
    public static class RecordingControl
    {
        public static int couBytes;
        public static bool flagReadUSBData;
        public static bool startCollectionCardioIntervals;
        /// <summary>
        /// Starts at 2, while the other int and bool fields start at 0 and false.
        /// </summary>
        public static int kindECG = 2;
        public static int modeOfShow;
        public static string oldNameOfPatient = "";
    }

    public static class oscil
    {
        public static int[] arrData = new int[1000];
        public static int[] arrDataChannel = new int[8];
        public static int couPoint;
        public static int TempCounter1;
        public static int TempCounter2;
    }

    public static class Calc
    {
        public static int[] arrIntervalData = new int[800];
        public static int couCardioInterval;
        public static int newCardInterv;
        public static int oldCardInterv;
        public static int pulse;
    }

    public static class inOutData
    {
        public static bool signCommand;
        public static byte command1;
        public static byte command2;
        public static byte command3;
    }

    public static class Pribor
    {
        public static bool IsOpened;
    }
}
