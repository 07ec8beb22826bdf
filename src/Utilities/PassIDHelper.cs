using System;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    /// <summary>
    /// Builds pass IDs with the same checksum, character encoding and dash format used for software
    /// fail IDs.
    /// </summary>
    public class PassIDHelper
    {
        /// <summary>
        /// Encodes a pass ID the way a software fail ID is built:
        /// 1. Year (6 bits), day of year (9), test type (4), test ID (14), diags version major (4), minor (8), build (14), revision (4).
        /// 2. The 8-bit checksum of those 63 bits; the 71 bits padded with zeros to 75 and encoded into 15 characters.
        /// 3. The two digits of the diags type, then a dash every 6 characters.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string EncodePassID(PassIDDecodedInformation info)
        {
            // DiagsVersionArray must hold at least four numeric parts. A shorter array or a
            // non-numeric part throws.
            string[] version = info.DiagsVersionArray;
            // Fields are packed first to last in 63 bits: 6+9+4+14+4+8+14+4. The year is stored as
            // an offset from 2000, so 2024 is stored as 24 and the 6 bits wrap from 2064 on.
            string bits = ToBits(info.Year - 2000, 6)
                + ToBits(new DateTime(info.Year, info.Month, info.Day).DayOfYear, 9)
                + ToBits(info.TestType, 4)
                + ToBits(info.TestID, 14)
                + ToBits(Convert.ToInt32(version[0]), 4)
                + ToBits(Convert.ToInt32(version[1]), 8)
                + ToBits(Convert.ToInt32(version[2]), 14)
                + ToBits(Convert.ToInt32(version[3]), 4);
            bits += new ChecksumGenerator().CalculateCheckSum(bits);
            // DiagsType is appended after encoding, so the checksum does not cover it.
            string passId = new CharacterEncoder().Encode(bits.PadRight(75, '0')) + info.DiagsType;
            return FailIdHelper.FormatSoftwareFailId(passId);
        }

        /// <summary>
        /// A value masked to its width, as a base-2 string of that width.
        /// </summary>
        private static string ToBits(int value, int width)
        {
            // Masking keeps only the low bits; for example, 20 at width 4 becomes 4 ("100").
            // AddZeros then brings the string up to the full width.
            string hold = Convert.ToString(value & ((1 << width) - 1), 2);
            BinaryEncoder.AddZeros(width, ref hold);
            return hold;
        }
    }
}
