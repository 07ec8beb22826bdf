/*
 * Computes an eight-bit checksum of a '0'/'1' string. It appends one '0', splits the result into
 * eight-bit bytes, XORs them together and with a key (175 by default), and returns the checksum as
 * eight '0'/'1' characters. Empty input yields an empty string.
 */
using HP.CDX.Utils.MgrTran;
using System;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    internal class ChecksumGenerator
    {
        internal string CalculateCheckSum(in string binaryString)
        {
            List<int> binaryIntegerVector = new List<int>();
            string blocks = "";
            string CalculatedCheckSumInBase2 = "";

            string input = binaryString;
            // The extra bit completes the last byte only for lengths one short of a multiple of
            // eight, such as 127 becoming 128. For other lengths, the leftover bits are dropped.
            input += "0"; // Adding padding to make length multiple of 8

            if (binaryString.Length > 0)
            {
                for (int i = 0; i < input.Length; i++)
                {
                    blocks += input[i].ToString();

                    if ((i + 1) % 8 == 0)
                    {
                        binaryIntegerVector.Add(Convert.ToInt32(blocks, 2));
                        blocks = "";
                    }
                }

                string binaryChecksumData = Convert.ToString(
                    this.CalculateCheckSum(in binaryIntegerVector), 2);

                // Every byte and the key are below 256, so the checksum fits eight bits and
                // padding always yields exactly eight characters.
                BinaryEncoder.AddZeros(8, ref binaryChecksumData);

                CalculatedCheckSumInBase2 = binaryChecksumData;
            }

            return CalculatedCheckSumInBase2;
        }

        /// <summary>
        /// For example, bytes 0x0F and 0xF0 XOR to 0xFF, and 0xFF XOR 175 (0xAF) is 0x50 = 80. The
        /// string overload then renders 80 as "01010000".
        /// </summary>
        internal int CalculateCheckSum(in List<int> binaryIntegerVector,
                                        int key = 175)
        {
            int checksum = 0;

            try
            {
                foreach (int element in binaryIntegerVector)
                {
                    checksum ^= element;
                }

                checksum ^= key;
            }
            catch (Exception ex)
            {
                checksum = 0;
                CDXCmnData.GetInstance().LogOut.Error(555705, "Exception Thrown in CalculateCheckSum, " + ex.Message);
            }

            return checksum;
        }
    }
}
