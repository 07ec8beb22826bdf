/*
 * Converts between strings of '0'/'1' characters and a 32-symbol alphabet of digits and letters
 * without I, O, Y and Z. Each symbol stands for the five-bit value of its index. Encode groups
 * bits in fives, and Decode expands each symbol back to five bits after removing hyphens, so the
 * two are inverses for whole groups.
 */
using System;
using Debug = System.Diagnostics.Debug;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    internal class CharacterEncoder
    {
        internal CharacterEncoder()
        { }

        /// <summary>
        /// Encodes a base-2 string into base-32 characters.
        /// It takes every 5 base-2 bits and convert them into one
        ///  base-32 character. Eg. 10110,00011,11100 ===> RHV
        ///  Trailing bits that do not fill a group of 5 are dropped.
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        internal string Encode(in string inputString)
        {
            string result = "";
            string input = inputString;
            // The index in Lib is the group value. For example, "01010" is 10, which encodes as
            // 'A', and "11111" is 31, which encodes as 'X'.
            string Lib = "0123456789ABCDEFGHJKLMNPQRSTUVWX";
            string bitstream = "";

            for(int i = 0; i < input.Length; i++)
            {
                bitstream += input[i].ToString();

                if((i+1) % 5 == 0)
                {
                    result += Lib[Convert.ToInt32(bitstream, 2)].ToString();
                    bitstream = "";
                }
            }

            return result;
        }

        internal string Decode(in string encodedString)
        {
            string result = "";
            string input = encodedString;
            string Lib = "0123456789ABCDEFGHJKLMNPQRSTUVWX";
            string bitstream = "";

            try
            {
                // Hyphens are stripped first, so grouped input such as "AB-CD" decodes the same as
                // "ABCD".
                if (input.Contains("-"))
                {
                    input = "";
                    foreach(var character in encodedString)
                    {
                        if(character != '-')
                        {
                            input += character.ToString();
                        }
                    }
                }

                string binaryString = "";
                foreach(var character in input)
                {
                    // The match is case-sensitive, so lower-case letters count as invalid. One
                    // invalid character throws, is logged, and leaves bitstream empty, so the
                    // whole partial result is discarded.
                    if(Lib.Contains(character.ToString()))
                    {
                        binaryString = Convert.ToString(Lib.IndexOf(character), 2);
                        // Pads each index to five bits, for example 'A' (10) becomes "1010" and
                        // then "01010".
                        this.AddZeros(5, ref binaryString);
                        result += binaryString;
                    }
                    else
                    {
                        throw new Exception("Invalid input characters detected!");
                    }
                }

                bitstream = result;
            }
            catch(Exception ex)
            {
                CDXCmnData.GetInstance().LogOut.Error(555704, "Exception Thrown in Decode, " + ex.Message);
            }

            return bitstream;
        }

        private void AddZeros(int desiredLength, ref string Input)
        {
            int size = desiredLength - Input.Length;

            if (size < 0)
            {
                return;
            }

            for (int i = 0; i < size; i++)
            {
                Input = "0" + Input;
            }
        }
    }
}
