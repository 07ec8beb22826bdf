/*
 * Packs a ten-character serial number, a six-character fail code and two dates into a
 * 127-character string of '0' and '1'. It also unpacks a 150-character string back into those four
 * fields. Both constructors call PopulateEncoder first, which pairs each of the 36 characters 0–9
 * and A–Z with a fixed value in the Encoder and Decoder maps. BuildEncodedBinaryString writes
 * serial characters 5–9, the warranty date, the test date and time, the fail code, and then serial
 * characters 0–4. DecodeSoftwareFailId checks the length, and the string constructor cuts the
 * fields at the same bit offsets. AddZeros is the left-padding helper that ChecksumGenerator also
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Debug = System.Diagnostics.Debug;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    internal class BinaryEncoder
    {
        #region Internal & Private Properties

        private string m_characterSet { get; set; }
        internal DateTime WarrantyStartDate { get; set; }
        internal DateTime TestDate { get; set; }
        internal string FailCode { get; set; }
        internal string SerialNumber { get; set; }
        /// <summary>
        /// Built once per instance by PopulateEncoder. Calling PopulateEncoder a second time would
        /// throw on duplicate keys.
        /// </summary>
        private Dictionary<char, int> Encoder = new Dictionary<char, int>();
        private Dictionary<int, char> Decoder = new Dictionary<int, char>();
        private List<int> m_randnums = new List<int>();

        #endregion

        #region Constructors

        internal BinaryEncoder(
            string serialNumber,
            string failcode,
            DateTime testDate,
            DateTime warrantyStartDate)
        {
            this.SerialNumber = serialNumber;
            this.FailCode = failcode;
            this.TestDate = testDate;
            this.WarrantyStartDate = warrantyStartDate;
            this.PopulateEncoder();
        }

        /// <summary>
        /// This constructor does not check the length itself; the fields are read from bits 0–126.
        /// DecodeSoftwareFailId is the path that enforces exactly 150 characters, and bits 127–149
        /// are not read here.
        /// </summary>
        internal BinaryEncoder(string encodedBinaryString)
        {
            this.PopulateEncoder();

            string encodedWSD = ExtractWarrantyStartDate(encodedBinaryString);
            this.WarrantyStartDate = this.DecodeWarrantyStartDate(encodedWSD);

            string encodedTD = ExtractTestDate(encodedBinaryString);
            this.TestDate = this.DecodeTestDate(encodedTD);

            string encodedFailCode = ExtractFailCode(encodedBinaryString);
            this.FailCode = this.DecodeFailCode(encodedFailCode);

            string encodedSN = ExtractSerialNumber(encodedBinaryString);
            this.SerialNumber = this.DecodeSerialNumber(encodedSN);
        }

        #endregion

        #region Private

        private void PopulateEncoder()
        {
            this.m_characterSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            int[] randomNumbers = {1, 18, 48, 47, 19, 42, 51, 12, 33, 56, 
                                 39, 30, 62, 63, 60, 0, 4, 8, 16, 15, 
                                 21, 3, 61, 52, 7, 57, 49, 58, 45, 41, 
                                 55, 35, 59, 31, 2, 32};
            foreach (int number in randomNumbers)
            {
                this.m_randnums.Add(number);
            }

            // Character j maps to table entry j. Decoder.Add throws if two entries repeat, and
            // each value must fit the six-bit serial field.
            for (int j = 0; j < this.m_characterSet.Length; j++)
            {
                this.Encoder.Add(this.m_characterSet[j],
                                    this.m_randnums[j]);
                this.Decoder.Add(this.m_randnums[j],
                                    this.m_characterSet[j]);
            }
        }

        internal string BuildEncodedBinaryString()
        {
            List<int> encodedSNVector = new List<int>();
            List<int> encodedFailCode = new List<int>();
            string bs = string.Empty;
            int status = 0;
            int result;
            string inputString = this.SerialNumber;

            // The statuses from both encoders are summed, so any nonzero total means at least one
            // of them failed.
            status += this.EncodeSerialNumber(in inputString,
                                               out encodedSNVector);

            inputString = this.FailCode;
            status += this.EncodeFailCode(in inputString,
                                          ref encodedFailCode);

            if (encodedSNVector != null && status == 0)
            {
                // Serial characters 5–9 go first and occupy bits 0–29; characters 0–4 are written
                // last, at bits 97–126.
                for (int i = 5; i < 10; i++)
                {
                    bs += this.EncodetoBinaryString(encodedSNVector[i], 6);
                }

                // The year offset must fit six bits, which covers 2000–2063. In 2064 the offset 64
                // becomes "1000000", which is seven characters; AddZeros never trims, so the total
                // length check below rejects the string. A year before 2000 gives a long negative
                // bit string and is rejected the same way.
                result = this.WarrantyStartDate.Year - 2000;
                bs += this.EncodetoBinaryString(in result, 6);

                result = this.WarrantyStartDate.DayOfYear;
                // DayOfYear runs from 1 to 366, which fits nine bits. Bits 30–44 hold the warranty
                // date.
                bs += this.EncodetoBinaryString(in result, 9);

                result = this.TestDate.Year - 2000;
                bs += this.EncodetoBinaryString(in result, 6);

                result = this.TestDate.DayOfYear;
                bs += this.EncodetoBinaryString(in result, 9);

                // Hour (0–23) uses five bits, and minute and second use six bits each. The test
                // date and time fill bits 45–76.
                result = this.TestDate.Hour;
                bs += this.EncodetoBinaryString(in result, 5);

                result = this.TestDate.Minute;
                bs += this.EncodetoBinaryString(in result, 6);

                result = this.TestDate.Second;
                bs += this.EncodetoBinaryString(in result, 6);

                // The four fail-code parts take 1, 2, 5 and 12 bits at bits 77–96. These widths
                // match what the regex in EncodeFailCode allows: 0–1, 0–3, a letter index 0–25,
                // and three hex digits up to 0xFFF.
                result = encodedFailCode[0];
                bs += this.EncodetoBinaryString(in result, 1);

                result = encodedFailCode[1];
                bs += this.EncodetoBinaryString(in result, 2);

                result = encodedFailCode[2];
                bs += this.EncodetoBinaryString(in result, 5);

                result = encodedFailCode[3];
                bs += this.EncodetoBinaryString(in result, 12);

                for (int i = 0; i < 5; i++)
                {
                    bs += this.EncodetoBinaryString(encodedSNVector[i], 6);
                }

                // Any field that overflowed its width, or that came back empty from
                // EncodetoBinaryString, changes the total length. The whole result is then
                // discarded as an empty string.
                if (bs.Length != 127)
                {
                    bs = string.Empty;
                }
            }

            return bs;
        }

        /// <summary>
        /// Returns 0 only for exactly ten characters that are all keys in Encoder, meaning digits
        /// or upper-case letters. A lower-case letter throws KeyNotFoundException, which is logged
        /// and reported as 1.
        /// </summary>
        private int EncodeSerialNumber(in string serialNumber,
                                            out List<int> encodedSerialVector)
        {
            CDXCmnData.GetInstance().LogOut.Dbg3(55701, $@"Entering {MethodBase.GetCurrentMethod().Name}...");
            int result = 1;//failed
            encodedSerialVector = new List<int>();

            if (serialNumber.Length == 10)
            {
                try
                {
                    for (int i = 0; i < serialNumber.Length; i++)
                    {
                        encodedSerialVector.Add(this.Encoder[serialNumber[i]]);
                    }

                    result = 0;//success
                }
                catch (Exception ex)
                {
                    result = 1;//failed
                    CDXCmnData.GetInstance().LogOut.Error(555702, "Exception Thrown in EncodeSerialNumber, " + ex.Message);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads six bits at a time and maps each value back through Decoder. A value that is not
        /// in the table throws, and any trailing bits short of six are ignored.
        /// </summary>
        private string DecodeSerialNumber(string encodedSerial)
        {
            string result = "";
            string bitstream = "";
            for (int i = 0; i < encodedSerial.Length; i++)
            {
                bitstream += encodedSerial[i].ToString();

                if ((i + 1) % 6 == 0)
                {
                    result += this.Decoder[Convert.ToInt32(bitstream,2)].ToString();
                    bitstream = "";
                }
            }

            return result;
        }

        /// <summary>
        /// Reverses EncodeFailCode. For example, "12C0AF" was packed as 1, 2, index 2 and 0x0AF.
        /// Decoding gives "1", "2", Lib[2] = "C", and 175 as hex "AF" padded to "0AF", so the
        /// result is "12C0AF" again. A lower-case letter in the original comes back upper case.
        /// </summary>
        private string DecodeFailCode(string encodedFailcode)
        {
            string Lib = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string FailCode1 = encodedFailcode.Substring(0, 1);
            FailCode1 = Convert.ToInt16(FailCode1, 2).ToString();

            string FailCode2 = encodedFailcode.Substring(1, 2);
            FailCode2 = Convert.ToInt16(FailCode2, 2).ToString();

            string FailCode3 = encodedFailcode.Substring(3, 5);
            FailCode3 = Lib[Convert.ToInt16(FailCode3, 2)].ToString().ToUpper();

            string FailCode4 = encodedFailcode.Substring(8, 12);
            FailCode4 = Convert.ToString(Convert.ToInt16(FailCode4,2),16).ToUpper().PadLeft(3, '0');

            return FailCode1 + FailCode2 + FailCode3 + FailCode4;
        }

        private DateTime DecodeWarrantyStartDate(string encodedWSD)
        {
            int year = Convert.ToInt32(
                encodedWSD.Substring(0, 6),
                2) + 2000;
            // The stored day is 1-based, so one is subtracted to get an offset from January 1. For
            // example, year bits 24 and day 60 give 2024-01-01 plus 59 days, which is February 29.
            int dayOfYear = Convert.ToInt32(
                encodedWSD.Substring(6, 9),
                2) - 1;

            return new DateTime(year, 1, 1).Add(
                new TimeSpan(dayOfYear, 0, 0, 0));
        }

        private DateTime DecodeTestDate(string encodedTD)
        {
            int year = Convert.ToInt32(
                encodedTD.Substring(0, 6),
                2) + 2000;
            int dayOfYear = Convert.ToInt32(
                encodedTD.Substring(6, 9),
                2) - 1;
            // Bits 15–19, 20–25 and 26–31 of this slice are the hour, minute and second, and they
            // are added together with the day offset.
            int hour = Convert.ToInt32(
                encodedTD.Substring(15, 5),
                2);
            int minute = Convert.ToInt32(
                encodedTD.Substring(20, 6),
                2);
            int second = Convert.ToInt32(
                encodedTD.Substring(26, 6),
                2);

            return new DateTime(year, 1, 1).Add(
                new TimeSpan(dayOfYear, hour, minute, second));
        }

        /// <summary>
        /// Converts to base 2 and left-pads to the given size but never truncates, so oversized
        /// values come back longer than size. Any exception is logged and yields an empty string.
        /// </summary>
        private string EncodetoBinaryString(
            in int element,
            in int size)
        {
            string result = "";

            try
            {
                if (size > 64)
                {
                    throw new Exception("Binary input string out of range!");
                }

                result = Convert.ToString(element, 2);

                BinaryEncoder.AddZeros(size, ref result);
            }
            catch (Exception ex)
            {
                result = "";
                CDXCmnData.GetInstance().LogOut.Error(555703, "Exception Thrown in EncodetoBinaryString, " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns 0 and appends four integers when the pattern matches: a digit 0–1, a digit 0–3,
        /// a letter, and three hex digits. Otherwise it returns 1 and leaves the list untouched.
        /// </summary>
        private int EncodeFailCode(in string failCode,
                                    ref List<int> encodedFailCode)
        {
            string regexFailCode = @"[0-1][0-3][a-zA-Z][0-9a-fA-F]{3}";
            int result = 0;
            if (!Regex.Match(failCode, regexFailCode).Success)
            {
                result = 1;
            }
            else
            {
                string Lib = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

                encodedFailCode.Add(Convert.ToInt32(failCode.Substring(0, 1)));
                encodedFailCode.Add(Convert.ToInt32(failCode.Substring(1, 1)));
                // The letter becomes its zero-based alphabet position after upper-casing, so 'c'
                // and 'C' both give 2.
                encodedFailCode.Add(Lib.IndexOf(failCode.Substring(2, 1).ToUpper()));
                encodedFailCode.Add(Convert.ToInt32(failCode.Substring(3, 3),16));
            }

            return result;
        }

        /// <summary>
        /// This method will add zero chars to input binary string data
        /// as per input desire length.
        /// e.g. 11 with de desire length of 5 equals 00111b
        /// size = 5-2=3
        /// after call this method, 11 will be "00011"
        /// </summary>
        /// <param name="desiredLength"></param>
        /// <param name="Input"></param>
        public static void AddZeros(int desiredLength, ref string Input)
        {
            // Input already at or beyond the desired length is returned unchanged; it is never
            // shortened.
            int size = desiredLength - Input.Length;

            if (size <= 0)
            {
                return;
            }

            for (int i = 0; i < size; i++)
            {
                Input = "0" + Input;
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// The length check is the only validation before the string constructor slices fixed
        /// offsets.
        /// </summary>
        public static BinaryEncoder DecodeSoftwareFailId(string binaryString)
        {
            if (binaryString.Length != 150)
            {
                throw new ArgumentException("Invalid binary string input, not 150 characters in length");
            }

            BinaryEncoder decodedString = new BinaryEncoder(binaryString);

            return decodedString;
        }

        private static string ExtractSerialNumber(string binary)
        {
            // Bits 97–126 hold serial characters 0–4 and bits 0–29 hold characters 5–9. Placing
            // the later slice first restores the original character order.
            string left = binary.Substring(97, 30);
            string right = binary.Substring(0, 30);
            return left + right;
        }

        private static string ExtractTestDate(string binary)
        {
            return binary.Substring(45, 32);
        }

        private static string ExtractWarrantyStartDate(string binary)
        {
            return binary.Substring(30, 15);
        }

        private static string ExtractFailCode(string binary)
        {
            return binary.Substring(77, 20);
        }

        #endregion
    }
}
