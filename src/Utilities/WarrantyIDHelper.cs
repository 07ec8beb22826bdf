/*
 * Converts between warranty details (a serial number, two dates, a failure code and a version) and
 * a 27-character ID string, in both directions. Encoding packs the fields into a WarrantyIDBinary,
 * computes an XOR checksum over the packed bits, and splits everything into 5-bit groups. Each
 * group becomes a character, the groups form three dash-separated segments, and two version digits
 * close the string. Decoding reverses each step, then checks the checksum, both dates, the serial
 * characters and the version number, stopping at the first failure. The lookup tables and bit
 * layouts are shared by both directions, so a change to one side must be mirrored in the other.
 */
using System;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
  public class WarrantyIDHelper
  {

    /// <summary>
    /// Narrows the caller's date fields into DateStruct values before encoding; the year is cast to
    /// ushort and month and day to byte, so out-of-range values are truncated first. Any exception
    /// from CalculateWarrantyID, such as an empty serial number, reaches the caller.
    /// </summary>
    public static string EncodeWarrantyID(WarrantyIDDecodedInformation warrantyIDInfo)
    {
      BaseDiagnosticPackage diag = new BaseDiagnosticPackage();

      DateStruct sWSD, sTD;
      string warrantyIDString = String.Empty;
      byte CheckSum = 0;

      sWSD.Year = (ushort)warrantyIDInfo.WSDYear;
      sWSD.Month = (byte)warrantyIDInfo.WSDMonth;
      sWSD.Day = (byte)warrantyIDInfo.WSDDay;

      sTD.Year = (ushort)warrantyIDInfo.TDYear;
      sTD.Month = (byte)warrantyIDInfo.TDMonth;
      sTD.Day = (byte)warrantyIDInfo.TDDay;

      CDXCmnData.GetInstance().LogOut.Normal(1, "Calculating warrranty ID...");
      if (CalculateWarrantyID(ref sWSD, (byte)warrantyIDInfo.Ver, ref sTD, warrantyIDInfo.FailureCode, ref warrantyIDInfo.SerialNumberString, ref warrantyIDString, ref CheckSum) != SUCCESS)
      {
        warrantyIDString = "N/A";
      }

      return warrantyIDString;
    } // End EncodeWarrantyID

    /// <summary>
    /// Returns a record whose fields are all zero or empty when parsing fails for any reason; the
    /// specific error code from ParseWarrantyID is not passed on.
    /// </summary>
    public static WarrantyIDDecodedInformation DecodeWarrantyID(String warrantyIDString)
    {
      WarrantyIDData sWarrantyIDData;
      sWarrantyIDData = new WarrantyIDData();

      WarrantyIDBinary sWarrantyIDBinary = new WarrantyIDBinary();
      // The struct's array fields start out null, so both buffers must be allocated before parsing
      // writes into them.
      sWarrantyIDBinary.SN = new byte[SERIAL_NUMBER_SIZE];
      sWarrantyIDBinary.Bit5Array = new byte[WARRANTY_ID_SIZE];

      WarrantyIDDecodedInformation warrantyIDData = new WarrantyIDDecodedInformation("", 0, 0, 0, 0, 0, 0, 0, 0);

      if (ParseWarrantyID(warrantyIDString, ref sWarrantyIDData, ref sWarrantyIDBinary) != SUCCESS)
      {
        warrantyIDData.SerialNumberString = "";
        warrantyIDData.FailureCode = 0;
        warrantyIDData.WSDYear = 0;
        warrantyIDData.WSDMonth = 0;
        warrantyIDData.WSDDay = 0;
        warrantyIDData.TDYear = 0;
        warrantyIDData.TDMonth = 0;
        warrantyIDData.TDDay = 0;
        warrantyIDData.Ver = 0;
        warrantyIDData.Checksum = 0;
      }
      else
      {
        warrantyIDData.SerialNumberString = sWarrantyIDData.SerialNumber;
        warrantyIDData.FailureCode = sWarrantyIDData.FailureCode;
        warrantyIDData.WSDYear = sWarrantyIDData.WarrantyStartDate.Year;
        warrantyIDData.WSDMonth = sWarrantyIDData.WarrantyStartDate.Month;
        warrantyIDData.WSDDay = sWarrantyIDData.WarrantyStartDate.Day;
        warrantyIDData.TDYear = sWarrantyIDData.TestDate.Year;
        warrantyIDData.TDMonth = sWarrantyIDData.TestDate.Month;
        warrantyIDData.TDDay = sWarrantyIDData.TestDate.Day;
        warrantyIDData.Ver = sWarrantyIDData.Version;
        warrantyIDData.Checksum = sWarrantyIDData.CheckSum;
      }
      return warrantyIDData;
    } // End DecodeWarrantyID

    /// <summary>
    /// Builds the ID in a fixed order: serial mapping, date packing, date sanity check, checksum,
    /// version digits, 5-bit grouping, then character mapping. The checksum has to come after all
    /// data fields are set and before grouping, because the last group carries its low bits. Only
    /// the first ten serial characters are read, so a shorter non-empty string throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static int CalculateWarrantyID(ref DateStruct pWSD, byte Ver, ref DateStruct pTD, int FailureCode, ref String pSerialNumberString, ref String pWarrantyIDString, ref byte pCheckSum)
    {
      if (string.IsNullOrEmpty(pSerialNumberString))
      {
        throw new System.ArgumentException("'pSerialNumberString' cannot be null or empty.", "pSerialNumberString");
      }

      WarrantyIDBinary sWarrantyIDBinary = new WarrantyIDBinary();
      sWarrantyIDBinary.SN = new byte[SERIAL_NUMBER_SIZE];
      sWarrantyIDBinary.Bit5Array = new byte[WARRANTY_ID_SIZE];
      ushort Year, Index;

      byte i;

      DateStruct sDateStruct;

      // Digits use table indexes 0-9 and uppercase letters use 10-35; each mapped value is stored
      // in SN and later packed into 6 bits.
      for (i = 0; i < SERIAL_NUMBER_SIZE; i++)
      {
        if (pSerialNumberString[i] >= '0' && pSerialNumberString[i] <= '9')
        {
          sWarrantyIDBinary.SN[i] = SN_RANDOM_MAP_TABLE[pSerialNumberString[i] - 48];
        }
        else if (pSerialNumberString[i] >= 'A' && pSerialNumberString[i] <= 'Z')
        {
          sWarrantyIDBinary.SN[i] = SN_RANDOM_MAP_TABLE[pSerialNumberString[i] - 65 + 10];
        }
        else
        {
          // A single character outside 0-9 and A-Z replaces all ten serial entries with the value
          // for '0'. Reusing i leaves it at 10, which ends the outer loop as well.
          for (i = 0; i < SERIAL_NUMBER_SIZE; i++)
          {
            sWarrantyIDBinary.SN[i] = SN_RANDOM_MAP_TABLE[0];
          }
          break;
        }
      }

      sDateStruct.Day = pWSD.Day;
      sDateStruct.Month = pWSD.Month;
      sDateStruct.Year = pWSD.Year;

      // Only years 2000-2063 are encoded, because the year offset must fit in 6 bits. Any year
      // outside that range, or any invalid date, is stored as 0.
      if (sDateStruct.Year < 2064 && sDateStruct.Year >= 2000)
      {
        Year = (ushort)(sDateStruct.Year - 2000); // subtract the year of 2000

        Index = ConvertDateToIndex(sDateStruct); // convert the date to day of year

        if (Index == ERROR_WRONG_YEAR || Index == ERROR_WRONG_MONTH || Index == ERROR_WRONG_DAY)
        {
          Year = 0;
          Index = 0;
        }
      }
      else
      {
        Year = 0;
        Index = 0;
      }

      // Layout is year offset in bits 9-14 and day-of-year in bits 0-8. Example: 2023-03-01 gives
      // Year 23 and Index 31+28+1 = 60, so WSD = 23*512 + 60 = 11836.
      sWarrantyIDBinary.WSD = (ushort)((((ushort)(Year << 9)) & 0x7E00) + (Index & 0x01FF));

      sDateStruct.Day = pTD.Day;
      sDateStruct.Month = pTD.Month;
      sDateStruct.Year = pTD.Year;

      if (sDateStruct.Year < 2064 && sDateStruct.Year >= 2000)
      {
        Year = (ushort)(sDateStruct.Year - 2000); // subtract the year of 2000

        Index = ConvertDateToIndex(sDateStruct); // convert the date to day of year

        if (Index == ERROR_WRONG_YEAR || Index == ERROR_WRONG_MONTH || Index == ERROR_WRONG_DAY)
        {
          Year = 0;
          Index = 0;
        }
      }
      else
      {
        Year = 0;
        Index = 0;
      }

      sWarrantyIDBinary.TD = (ushort)((((ushort)(Year << 9)) & 0x7E00) + (Index & 0x01FF));

      // Because the year sits above the day index, a numeric comparison orders dates correctly. If
      // the test date falls before the start date, or either date is unset, both are cleared
      // together.
      if (sWarrantyIDBinary.TD < sWarrantyIDBinary.WSD || sWarrantyIDBinary.WSD == 0 || sWarrantyIDBinary.TD == 0)
      {
        sWarrantyIDBinary.TD = 0;
        sWarrantyIDBinary.WSD = 0;
      }

      // Only the low 12 bits of the failure code reach the packed groups and the checksum; any
      // higher bits are dropped.
      sWarrantyIDBinary.FC = (ushort)FailureCode;

      CDXCmnData.GetInstance().LogOut.Normal(3, "Calculating checksum...");
      // The version digits are set after this call and are not part of the checksum.
      sWarrantyIDBinary.CK = CalculateCheckSum(ref sWarrantyIDBinary);
      pCheckSum = sWarrantyIDBinary.CK;

      // Version 13 becomes the digits 1 and 3. Only two decimal digits survive the round trip.
      sWarrantyIDBinary.VERHI = (byte)(Ver / 10);
      sWarrantyIDBinary.VERLO = (byte)(Ver % 10);

      CDXCmnData.GetInstance().LogOut.Normal(4, "Map Warranty ID to Character in 5 bits group...");
      // Map Warranty ID to Character in 5 bits group
      ConvertWarrantyIDTo5BitGroup(ref sWarrantyIDBinary);

      // Map each 5 bit group to its character, leaving a dash after every segment
      int DashCount = 0;
      char[] WarrantyIDChars = new char[28];
      // Positions 0-24 hold 22 data groups, with slots left at positions 6, 13 and 20 where
      // Position % 7 == 6; DashCount shifts the Bit5Array index back past those slots.
      for (int Position = 0; Position < 25; Position++)
      {
        if (Position % (WARRANTY_ID_SEGMENT_SIZE + 1) == WARRANTY_ID_SEGMENT_SIZE)
        {
          DashCount++;
          WarrantyIDChars[Position] = '\0';
        }
        else
        {
          WarrantyIDChars[Position] = (char)sWarrantyIDBinary.Bit5Array[Position - DashCount];
        }
        // Every slot, including a dash slot holding '\0', is mapped through the 32-character
        // table. Dash slots are overwritten below.
        WarrantyIDChars[Position] = (char)Char16EncodingTable[WarrantyIDChars[Position]];
      }

      // The version digits are written as plain ASCII digits (value + 48) and are not
      // table-encoded.
      WarrantyIDChars[26] = (char)(sWarrantyIDBinary.VERLO + 48);
      WarrantyIDChars[25] = (char)(sWarrantyIDBinary.VERHI + 48);
      // Gives the form XXXXXX-XXXXXX-XXXXXX-XXXXVV.
      WarrantyIDChars[6] = '-';
      WarrantyIDChars[13] = '-';
      WarrantyIDChars[20] = '-';
      WarrantyIDChars[27] = '\0';

      // Exactly 27 characters are kept; the '\0' at index 27 is excluded.
      pWarrantyIDString = new String(WarrantyIDChars, 0, 27);

      return SUCCESS;
    }

    /// <summary>
    /// Returns SUCCESS or the first error found, checking in this order: length and character set,
    /// checksum, start date, test date, serial characters, then version. pWarrantyIDData is filled
    /// only as far as the checks pass.
    /// </summary>
    private static int ParseWarrantyID(String pWarrantyIDString, ref WarrantyIDData pWarrantyIDData, ref WarrantyIDBinary pWarrantyIDBinary)
    {
      byte CheckSum;
      ushort Year, Index, Remainder;
      ushort rtnVal = SUCCESS;
      ushort Bit5Count = 0;

      DateStruct sWSD;
      sWSD.Day = 0;
      sWSD.Month = 0;
      sWSD.Year = 0;

      DateStruct sTD;
      sTD.Day = 0;
      sTD.Month = 0;
      sTD.Year = 0;

      // Characters past the 27th are ignored.
      if (pWarrantyIDString == null || pWarrantyIDString.Length < 27)
      {
        return ERROR_BAD_WID;
      }

      // Collect Bit5 Characters
      for (Remainder = 0; Remainder < 27; Remainder++)
      {
        // Skips positions 6, 13 and 20 without checking that they hold a dash. The two version
        // digits at 25 and 26 are collected as well, since digits appear in the encoding table,
        // which makes 24 groups in a valid ID.
        if (Remainder % (WarrantyIDHelper.WARRANTY_ID_SEGMENT_SIZE + 1) != WarrantyIDHelper.WARRANTY_ID_SEGMENT_SIZE)
        {
          for (Index = 0; Index < Char16EncodingTable.Length; Index++)
          {
            if (pWarrantyIDString[Remainder] == Char16EncodingTable[Index])
            {
              pWarrantyIDBinary.Bit5Array[Bit5Count++] = (byte)Index;
              break;
            }
          }

        }
      }

      // A character missing from the encoding table is silently skipped, so any such character
      // leaves Bit5Count under 24.
      if (Bit5Count < WarrantyIDHelper.WARRANTY_ID_SIZE)
      {
        rtnVal = ERROR_BAD_WID;
      }
      else
      {
        // Revert Warranty ID to 5 bit group
        Revert5BitGroupToWarrantyID(ref pWarrantyIDBinary);

        // Check Sum
        CheckSum = CalculateCheckSum(ref pWarrantyIDBinary);
        // The checksum is recomputed from the reassembled fields and compared with the 8 bits
        // stored in groups 20 and 21.
        if (CheckSum != pWarrantyIDBinary.CK)
        {
          rtnVal = ERROR_BAD_CHECK_SUM;
        }
        else
        {
          pWarrantyIDData.CheckSum = CheckSum;

          // Example: WSD 11836 gives Index 11836 & 511 = 60 and Year 11836 >> 9 = 23, so the year
          // becomes 2023.
          Index = (ushort)(pWarrantyIDBinary.WSD & 0x01FF);
          Year = (ushort)((pWarrantyIDBinary.WSD >> 9) & 0x003F);

          if (Year > 64)
          {
            Year = 0;
          }
          else
          {
            Year += 2000;
          }

          // An index of 0 (a cleared date) comes back as an all-zero date with SUCCESS.
          rtnVal = RevertIndexToDate(Year, Index, ref sWSD);

          if (rtnVal == SUCCESS)
          {
            // TD
            Index = (ushort)(pWarrantyIDBinary.TD & 0x01FF);
            // A packed year of 0 stays 0 instead of becoming 2000; with a nonzero day index,
            // RevertIndexToDate then reports ERROR_WRONG_YEAR.
            Year = (ushort)((pWarrantyIDBinary.TD >> 9) & 0x003F);

            if (Year == 0)
            {
              Year = 0;
            }
            else
            {
              Year += 2000;
            }

            // Both dates must decode before any field is written to the output.
            rtnVal = RevertIndexToDate(Year, Index, ref sTD);

            if (rtnVal == SUCCESS)
            {
              pWarrantyIDData.WarrantyStartDate = sWSD;
              pWarrantyIDData.TestDate = sTD;
              pWarrantyIDData.FailureCode = pWarrantyIDBinary.FC;

              // Map SN Character
              char[] snStr = new char[SERIAL_NUMBER_SIZE];
              // Reverse lookup over the 36-entry table: a matching index below 10 gives a digit,
              // and 10-35 gives a letter. Year is reused here as the table index.
              for (Index = 0; Index < SERIAL_NUMBER_SIZE; Index++)
              {
                for (Year = 0; Year < SN_RANDOM_MAP_TABLE.Length; Year++)
                {
                  if (pWarrantyIDBinary.SN[Index] == SN_RANDOM_MAP_TABLE[Year])
                  {
                    if (Year < 10)
                    {
                      snStr[Index] = (char)(Year + 48);
                    }
                    else
                    {
                      snStr[Index] = (char)(Year - 10 + 65);
                    }
                    break;
                  }
                }

                // The inner loop ran to the end without a match, so the 6-bit value has no serial
                // character.
                if (Year >= SN_RANDOM_MAP_TABLE.Length)
                {
                  rtnVal = ERROR_BAD_SN;
                  break;
                }
              }
              // End Map SN Character

              if (rtnVal == SUCCESS)
              {
                pWarrantyIDData.SerialNumber = new String(snStr);
                // Read directly from the last two characters as ASCII digits; "13" gives (1*10)+3
                // = 13.
                pWarrantyIDData.Version = (ushort)((pWarrantyIDString[25] - 48) * 10 + (pWarrantyIDString[26] - 48));

                // Only the six version numbers 3, 13, 23, 33, 43 and 53 are accepted.
                switch (pWarrantyIDData.Version)
                {
                  case LATEST_WARRANTY_ID_VERSION:
                  case WINDOWS_WARRANTY_ID_VERSION:
                  case HP_SUPPORT_ASSISTANCE:
                  case HP_PC_DISPLAYS_DOCKS_DIAG_WIN:
                  case HP_CHROME_OS_DIAGS:
                  case HP_DEVICE_CHECK:
                    break;
                  default:
                    rtnVal = ERROR_BAD_WARRANTY_VERSION;
                    break;
                }

              }
            }
          }
        }
      }

      return rtnVal;
    }

    /// <summary>
    /// Packs 110 bits into 22 five-bit groups. Groups 0-5 hold SN[5..9] at 6 bits each (30 bits),
    /// 6-8 hold WSD, 9-11 hold TD, 12-17 hold SN[0..4], and 18-21 hold the 12-bit FC followed by
    /// the 8-bit CK.
    /// </summary>
    private static void ConvertWarrantyIDTo5BitGroup(ref WarrantyIDBinary pWarrantyIDBinary)
    {
      // Warranty ID
      pWarrantyIDBinary.Bit5Array[21] = (byte)(pWarrantyIDBinary.CK & 0x1F);
      // Group 20 is split: its top 2 bits are FC bits 0-1 and its low 3 bits are CK bits 5-7.
      pWarrantyIDBinary.Bit5Array[20] = (byte)(((pWarrantyIDBinary.FC & 0x0003) << 3) + ((pWarrantyIDBinary.CK >> 5) & 0x07));
      pWarrantyIDBinary.Bit5Array[19] = (byte)((pWarrantyIDBinary.FC >> 2) & 0x001F);
      pWarrantyIDBinary.Bit5Array[18] = (byte)((pWarrantyIDBinary.FC >> 7) & 0x001F);

      // Each serial value spans two groups. For example, SN[4] bit 5 lands in group 16 and bits
      // 0-4 in group 17.
      pWarrantyIDBinary.Bit5Array[17] = (byte)(pWarrantyIDBinary.SN[4] & 0x1F);
      pWarrantyIDBinary.Bit5Array[16] = (byte)(((pWarrantyIDBinary.SN[3] & 0x0F) << 1) + ((pWarrantyIDBinary.SN[4] >> 5) & 0x01));
      pWarrantyIDBinary.Bit5Array[15] = (byte)(((pWarrantyIDBinary.SN[2] & 0x07) << 2) + ((pWarrantyIDBinary.SN[3] >> 4) & 0x03));
      pWarrantyIDBinary.Bit5Array[14] = (byte)(((pWarrantyIDBinary.SN[1] & 0x03) << 3) + ((pWarrantyIDBinary.SN[2] >> 3) & 0x07));
      pWarrantyIDBinary.Bit5Array[13] = (byte)(((pWarrantyIDBinary.SN[0] & 0x01) << 4) + ((pWarrantyIDBinary.SN[1] >> 2) & 0x0F));

      pWarrantyIDBinary.Bit5Array[12] = (byte)((pWarrantyIDBinary.SN[0] >> 1) & 0x1F);

      pWarrantyIDBinary.Bit5Array[11] = (byte)(pWarrantyIDBinary.TD & 0x1F);
      pWarrantyIDBinary.Bit5Array[10] = (byte)((pWarrantyIDBinary.TD >> 5) & 0x1F);
      pWarrantyIDBinary.Bit5Array[9] = (byte)((pWarrantyIDBinary.TD >> 10) & 0x1F);

      pWarrantyIDBinary.Bit5Array[8] = (byte)(pWarrantyIDBinary.WSD & 0x1F);
      pWarrantyIDBinary.Bit5Array[7] = (byte)((pWarrantyIDBinary.WSD >> 5) & 0x1F);
      // Example: WSD 11836 splits into groups 11, 17 and 28, which the table turns into B, H and
      // U.
      pWarrantyIDBinary.Bit5Array[6] = (byte)((pWarrantyIDBinary.WSD >> 10) & 0x1F);

      pWarrantyIDBinary.Bit5Array[5] = (byte)(pWarrantyIDBinary.SN[9] & 0x1F);
      pWarrantyIDBinary.Bit5Array[4] = (byte)(((pWarrantyIDBinary.SN[8] & 0x0F) << 1) + ((pWarrantyIDBinary.SN[9] >> 5) & 0x01));
      pWarrantyIDBinary.Bit5Array[3] = (byte)(((pWarrantyIDBinary.SN[7] & 0x07) << 2) + ((pWarrantyIDBinary.SN[8] >> 4) & 0x03));
      pWarrantyIDBinary.Bit5Array[2] = (byte)(((pWarrantyIDBinary.SN[6] & 0x03) << 3) + ((pWarrantyIDBinary.SN[7] >> 3) & 0x07));
      pWarrantyIDBinary.Bit5Array[1] = (byte)(((pWarrantyIDBinary.SN[5] & 0x01) << 4) + ((pWarrantyIDBinary.SN[6] >> 2) & 0x0F));

      pWarrantyIDBinary.Bit5Array[0] = (byte)((pWarrantyIDBinary.SN[5] >> 1) & 0x1F);
    }

    /// <summary>
    /// Exact inverse of ConvertWarrantyIDTo5BitGroup; it reads only groups 0-21 and ignores the
    /// version-digit groups 22 and 23.
    /// </summary>
    private static void Revert5BitGroupToWarrantyID(ref WarrantyIDBinary pWarrantyIDBinary)
    {
      // Warranty ID
      pWarrantyIDBinary.CK = (byte)(((pWarrantyIDBinary.Bit5Array[20] & 0x07) << 5) + pWarrantyIDBinary.Bit5Array[21]);
      // Group 18 holds FC bits 7-11, group 19 bits 2-6, and bits 3-4 of group 20 hold FC bits 0-1.
      pWarrantyIDBinary.FC = (ushort)((pWarrantyIDBinary.Bit5Array[18] << 7) + (pWarrantyIDBinary.Bit5Array[19] << 2) + ((pWarrantyIDBinary.Bit5Array[20] & 0x18) >> 3));

      pWarrantyIDBinary.SN[4] = (byte)(((pWarrantyIDBinary.Bit5Array[16] & 0x01) << 5) + pWarrantyIDBinary.Bit5Array[17]);
      pWarrantyIDBinary.SN[3] = (byte)(((pWarrantyIDBinary.Bit5Array[15] & 0x03) << 4) + ((pWarrantyIDBinary.Bit5Array[16] & 0x1E) >> 1));
      pWarrantyIDBinary.SN[2] = (byte)(((pWarrantyIDBinary.Bit5Array[14] & 0x07) << 3) + ((pWarrantyIDBinary.Bit5Array[15] & 0x1C) >> 2));
      pWarrantyIDBinary.SN[1] = (byte)(((pWarrantyIDBinary.Bit5Array[13] & 0x0F) << 2) + ((pWarrantyIDBinary.Bit5Array[14] & 0x18) >> 3));
      pWarrantyIDBinary.SN[0] = (byte)(((pWarrantyIDBinary.Bit5Array[12] & 0x1F) << 1) + ((pWarrantyIDBinary.Bit5Array[13] & 0x10) >> 4));

      pWarrantyIDBinary.TD = (ushort)((pWarrantyIDBinary.Bit5Array[9] << 10) + (pWarrantyIDBinary.Bit5Array[10] << 5) + pWarrantyIDBinary.Bit5Array[11]);

      pWarrantyIDBinary.WSD = (ushort)((pWarrantyIDBinary.Bit5Array[6] << 10) + (pWarrantyIDBinary.Bit5Array[7] << 5) + pWarrantyIDBinary.Bit5Array[8]);


      pWarrantyIDBinary.SN[9] = (byte)(((pWarrantyIDBinary.Bit5Array[4] & 0x01) << 5) + pWarrantyIDBinary.Bit5Array[5]);
      pWarrantyIDBinary.SN[8] = (byte)(((pWarrantyIDBinary.Bit5Array[3] & 0x03) << 4) + ((pWarrantyIDBinary.Bit5Array[4] & 0x1E) >> 1));
      pWarrantyIDBinary.SN[7] = (byte)(((pWarrantyIDBinary.Bit5Array[2] & 0x07) << 3) + ((pWarrantyIDBinary.Bit5Array[3] & 0x1C) >> 2));
      pWarrantyIDBinary.SN[6] = (byte)(((pWarrantyIDBinary.Bit5Array[1] & 0x0F) << 2) + ((pWarrantyIDBinary.Bit5Array[2] & 0x18) >> 3));
      pWarrantyIDBinary.SN[5] = (byte)(((pWarrantyIDBinary.Bit5Array[0] & 0x1F) << 1) + ((pWarrantyIDBinary.Bit5Array[1] & 0x10) >> 4));

    }

    /// <summary>
    /// Packs 6 bits from each serial value, 15 each from WSD and TD, and 12 from FC into 13 bytes,
    /// then XORs them onto a fixed starting value. Version digits are not included. Both encode and
    /// decode must see identical field values for the results to match.
    /// </summary>
    private static byte CalculateCheckSum(ref WarrantyIDBinary pWarrantyIDBinary)
    {
      byte[] Element = new byte[13];
      byte CheckSum = 0x66;
      byte i;

      // Bytes run from Element[12] down to Element[0] in the order SN[5..9], WSD, TD, SN[0..4],
      // FC, mirroring the group layout.
      Element[12] = (byte)(((pWarrantyIDBinary.SN[5] & 0x3F) << 2) + ((pWarrantyIDBinary.SN[6] >> 4) & 0x03));
      Element[11] = (byte)(((pWarrantyIDBinary.SN[6] & 0x0F) << 4) + ((pWarrantyIDBinary.SN[7] >> 2) & 0x0F));
      Element[10] = (byte)(((pWarrantyIDBinary.SN[7] & 0x03) << 6) + ((pWarrantyIDBinary.SN[8] >> 0) & 0x3F));
      Element[9] = (byte)(((pWarrantyIDBinary.SN[9] & 0x3F) << 2) + ((pWarrantyIDBinary.WSD >> 13) & 0x03));
      Element[8] = (byte)((pWarrantyIDBinary.WSD >> 5) & 0xFF);
      Element[7] = (byte)(((pWarrantyIDBinary.WSD & 0x1F) << 3) + ((pWarrantyIDBinary.TD >> 12) & 0x07));
      Element[6] = (byte)((pWarrantyIDBinary.TD >> 4) & 0xFF);
      Element[5] = (byte)(((pWarrantyIDBinary.TD & 0x0F) << 4) + ((pWarrantyIDBinary.SN[0] >> 2) & 0x0F));
      Element[4] = (byte)(((pWarrantyIDBinary.SN[0] & 0x03) << 6) + ((pWarrantyIDBinary.SN[1] >> 0) & 0x3F));
      Element[3] = (byte)(((pWarrantyIDBinary.SN[2] & 0x3F) << 2) + ((pWarrantyIDBinary.SN[3] >> 4) & 0x03));
      Element[2] = (byte)(((pWarrantyIDBinary.SN[3] & 0x0F) << 4) + ((pWarrantyIDBinary.SN[4] >> 2) & 0x0F));
      Element[1] = (byte)(((pWarrantyIDBinary.SN[4] & 0x03) << 6) + ((pWarrantyIDBinary.FC >> 6) & 0x3F));
      Element[0] = (byte)((pWarrantyIDBinary.FC << 2) & 0xFF);

      for (i = 0; i < Element.Length; i++)
      {
        CheckSum ^= Element[i];
      }

      return CheckSum;
    }

    /// <summary>
    /// Returns the 1-based day of the year, from 1 to 366. On failure it returns 0xFFFF, 0xFFFE or
    /// 0xFFFD; these values lie far above any valid index, so callers can compare the result
    /// against them.
    /// </summary>
    private static ushort ConvertDateToIndex(DateStruct pDateStruct)
    {
      ushort rtnVal;
      byte LeapYear;
      ushort DateIndex = 0;

      CDXCmnData.GetInstance().LogOut.Normal(2, "Converting date to index...");
      if (pDateStruct.Year < 2000 || pDateStruct.Year > 2064)
      {
        rtnVal = ERROR_WRONG_YEAR;
      }
      else
      {
        // Gregorian rule: a year divisible by 4 is a leap year unless it is divisible by 100 but
        // not by 400. The flag selects the row of MonthDayMappingTable.
        if ((pDateStruct.Year % 4) == 0)
        {
          if ((pDateStruct.Year % 100) == 0)
          {
            if ((pDateStruct.Year % 400) == 0)
            {
              LeapYear = 1;
            }
            else
            {
              LeapYear = 0;
            }
          }
          else
          {
            LeapYear = 1;
          }
        }
        else
        {
          LeapYear = 0;
        }

        // Day validity uses that month's length, so February 29 passes only in a leap year.
        if (pDateStruct.Month < 1 || pDateStruct.Month > 12)
        {
          rtnVal = ERROR_WRONG_MONTH;
        }
        else if (pDateStruct.Day < 1 || pDateStruct.Day > MonthDayMappingTable[LeapYear, pDateStruct.Month - 1])
        {
          rtnVal = ERROR_WRONG_DAY;
        }
        else
        {
          // Adds the lengths of the months before this one. For 2024-03-01, 31+29 = 60, then plus
          // day 1 gives 61.
          for (int i = 0; i < pDateStruct.Month - 1; i++)
          {
            DateIndex += MonthDayMappingTable[LeapYear, i];
          }

          DateIndex += pDateStruct.Day;
          rtnVal = DateIndex;
        }
      }

      return rtnVal;
    }

    /// <summary>
    /// Inverse of ConvertDateToIndex. It fills pDateStruct only on success and leaves it untouched
    /// on an error.
    /// </summary>
    private static ushort RevertIndexToDate(ushort Year, ushort DateIndex, ref DateStruct pDateStruct)
    {
      ushort rtnVal = SUCCESS;
      byte LeapYear;
      byte Month = 0;

      if ((Year % 4) == 0)
      {
        if ((Year % 100) == 0)
        {
          if ((Year % 400) == 0)
          {
            LeapYear = 1;
          }
          else
          {
            LeapYear = 0;
          }
        }
        else
        {
          LeapYear = 1;
        }
      }
      else
      {
        LeapYear = 0;
      }

      // DateIndex == 0, if TD has no value
      if (DateIndex == 0)
      {
        // Index 0 stands for a cleared date, so it succeeds without checking the year.
        pDateStruct.Day = 0;
        pDateStruct.Month = 0;
        pDateStruct.Year = 0;
        rtnVal = SUCCESS;
      }
      else if (Year < 2000 || Year > 2064)
      {
        // Any other year must already be absolute (2000-2064), so callers add 2000 before calling.
        rtnVal = ERROR_WRONG_YEAR;
      }
      else
      {

        if (DateIndex < 0)
        {
          rtnVal = ERROR_WRONG_DAY;
        }
        else if (LeapYear == 1)
        {
          if (DateIndex > 366)
          {
            rtnVal = ERROR_WRONG_DAY;
          }
        }
        else
        {
          if (DateIndex > 365)
          {
            rtnVal = ERROR_WRONG_DAY;
          }
        }

        if (rtnVal == SUCCESS)
        {
          // Subtracts month lengths until the remainder fits the current month. Example: 60 in
          // 2023 becomes 29 after January and 1 after February, giving March 1.
          for (int i = 0; i < 12; i++)
          {
            if (DateIndex <= MonthDayMappingTable[LeapYear, i])
            {
              break;
            }
            DateIndex -= MonthDayMappingTable[LeapYear, i];
            Month++;
          }

          pDateStruct.Day = (byte)DateIndex;
          pDateStruct.Month = (byte)(Month + 1);
          pDateStruct.Year = Year;
        }
      }

      return rtnVal;
    }

    private struct DateStruct
    {
      public ushort Year;
      public byte Month;
      public byte Day;
    } // End struct DateStruct

    /// <summary>
    /// Intermediate form shared by encode and decode; SN and Bit5Array must be allocated with
    /// SERIAL_NUMBER_SIZE and WARRANTY_ID_SIZE entries before use.
    /// </summary>
    private struct WarrantyIDBinary
    {
      /// <summary>
      /// Each entry holds a 6-bit mapped value, not a character.
      /// </summary>
      public byte[] SN;
      public ushort WSD;                  // 15-bit
      public ushort TD;                   // 15-bit
      public ushort FC;                   // 12-bit
      public byte CK;                     // 8-bit
      public byte VERHI;
      public byte VERLO;
      public byte[] Bit5Array;
    } // End struct WarrantyIDBinary

    private struct WarrantyIDData
    {
      public String SerialNumber;
      public DateStruct WarrantyStartDate;
      public DateStruct TestDate;
      public ushort FailureCode;
      public byte CheckSum;
      public ushort Version;
    } // End struct  WarrantyIDData

    /// <summary>
    /// The only version numbers ParseWarrantyID accepts; each one needs two decimal digits.
    /// </summary>
    private const int LATEST_WARRANTY_ID_VERSION = 3;
    private const int WINDOWS_WARRANTY_ID_VERSION = 13;
    private const int HP_SUPPORT_ASSISTANCE = 23;
    private const int HP_PC_DISPLAYS_DOCKS_DIAG_WIN = 33;
    private const int HP_CHROME_OS_DIAGS = 43;
    private const int HP_DEVICE_CHECK = 53; 
    /// <summary>
    /// Serial length read during encoding, and the count of 5-bit characters expected when parsing
    /// (22 data plus 2 version).
    /// </summary>
    private const int SERIAL_NUMBER_SIZE = 10;
    private const int WARRANTY_ID_SIZE = 24;
    private const int WARRANTY_ID_SEGMENT_SIZE = 6;
    private const int WARRANTY_ID_DASH_SIZE = 3;
    private const int WARRANTY_ID_VERSIOIN_SIZE = 2;

    /// <summary>
    /// Indexed by character position, 0-9 for digits and 10-35 for A-Z. Encoding and decoding
    /// depend on every entry being distinct and fitting in 6 bits.
    /// </summary>
    private static readonly byte[] SN_RANDOM_MAP_TABLE = {
                      0x01,0x12,0x30,0x2F,0x13,0x2A,0x33,0x0C,0x21,0x38,0x27,0x1E,0x3E,0x3F,0x3C,0x00,
                      0x04,0x08,0x10,0x0F,0x15,0x03,0x3D,0x34,0x07,0x39,0x31,0x3A,0x2D,0x29,0x37,0x23,
                      0x3B,0x1F,0x02,0x20
                                                         };

    /// <summary>
    /// 32 characters, one for each 5-bit value; the letters I, O, Y and Z are left out. A
    /// character's index in this table is its 5-bit value.
    /// </summary>
    private static readonly ushort[] Char16EncodingTable ={
                      (ushort) '0',(ushort) '1',(ushort) '2',(ushort) '3',(ushort) '4',(ushort) '5',(ushort) '6',(ushort) '7',(ushort) '8',(ushort) '9',
                      (ushort) 'A',(ushort) 'B',(ushort) 'C',(ushort) 'D',(ushort) 'E',(ushort) 'F',(ushort) 'G',(ushort) 'H',(ushort) 'J',(ushort) 'K',
                      (ushort) 'L',(ushort) 'M',(ushort) 'N',(ushort) 'P',(ushort) 'Q',(ushort) 'R',(ushort) 'S',(ushort) 'T',(ushort) 'U',(ushort) 'V',
                      (ushort) 'W',(ushort) 'X'
                                                          };

    /// <summary>
    /// Row 0 holds month lengths for common years and row 1 for leap years.
    /// </summary>
    private static readonly byte[,] MonthDayMappingTable = {{31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31}, 
                                                            {31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31} };

    /// <summary>
    /// The date errors share a range with ushort day indexes but sit far above 366; the parse
    /// errors use a separate 0xF0xx range.
    /// </summary>
    public const int ERROR_WRONG_YEAR = 0xFFFF;
    public const int ERROR_WRONG_MONTH = 0xFFFE;
    public const int ERROR_WRONG_DAY = 0xFFFD;
    public const int ERROR_BAD_WID = 0xF001;
    public const int ERROR_BAD_CHECK_SUM = 0xF002;
    public const int ERROR_BAD_WARRANTY_VERSION = 0xF003;
    public const int ERROR_BAD_SN = 0xF008;

    public const int SUCCESS = 0;
  }
}
