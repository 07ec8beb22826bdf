using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.DataTypes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    /// <summary>
    /// Structure to store software fail id information.
    /// </summary>
    public struct DecodedInformation
    {
        /// <summary>
        /// Json.NET serializes these public fields in DecodeSoftwareFailIdAsync, so renaming one
        /// changes the JSON keys it returns.
        /// </summary>
        public string Failcode;
        public string SerialNumber;
        public DateTime TestDate;
        public DateTime WarrantyStartDate;

        public DecodedInformation(string failcode, string serialNum, DateTime testDate, DateTime wsd)
        {
            Failcode = failcode;
            SerialNumber = serialNum;
            TestDate = testDate;
            WarrantyStartDate = wsd;
        }
    }

    /// <summary>
    /// Builds, formats, validates and decodes software fail IDs.
    /// </summary>
    public class FailIdHelper
    {
        #region Constant declarations
        /// <summary>
        /// Appended after the character-encoded body, so it lies outside the checksum.
        /// </summary>
        private const string diagSource = "530";
        #endregion
        /// <summary>
        /// Constructor to get software fail id from given parameters.
        /// </summary>
        /// <param name="failcode"></param>
        /// <param name="warrantyStartDate"></param>
        /// <param name="testTime"></param>
        /// <param name="serialNumber"></param>
        public FailIdHelper(string failcode, DateTime warrantyStartDate, DateTime testTime, string serialNumber = "")
        {
        }
        /// <summary>
        /// Constructor to decode the software fail id.
        /// </summary>
        /// <param name="softwareFailid"></param>
        public FailIdHelper(string softwareFailid)
        {
        }

        /// <summary>
        /// Constructor to generate software fail ids from taskresponse list
        /// </summary>
        /// <param name="taskResponse"></param>
        public FailIdHelper(TaskResponse taskResponse)
        {
        }

        /// <summary>
        /// Generate FSF list from diagnostic result
        /// </summary>
        /// <param name="diagnosticResult"></param>
        public FailIdHelper(BaseDiagnosticResult diagnosticResult)
        {
            var serialNumber = UtilitiesHelper.GetSerialNumberAsync().Result;
            var warrantyStartDate = UtilitiesHelper.GetBornOnDateAsync().Result;

            foreach (var thisTaskRsp in diagnosticResult.TaskResponses.Keys)
            {
            }
        }

        /// <summary>
        /// Generates a software fail ID for each task response of the result.
        /// </summary>
        public List<string> GenerateSoftwareFailIds(BaseDiagnosticResult result)
        {
            List<string> lstFSF = new List<string>();
            foreach (var thisTaskRsp in result.TaskResponses.Keys)
            {
                // One ID per task response, in key order. A response that fails yields an empty
                // string rather than being dropped, so the list length always matches
                // TaskResponses.
                lstFSF.Add(FailIdHelper.GenerateSoftwareFailId(thisTaskRsp));
            }
            return lstFSF;
        }

        /// <summary>
        /// Generate softwarefailid from given taskresponse
        /// </summary>
        /// <param name="TaskResponse"></param>
        public static string GenerateSoftwareFailId(TaskResponse task)
        {
            // Any failure, including a serial number or born-on date lookup that throws, is
            // logged, and an empty string is returned.
            string softwareFailId = string.Empty;
            try
            {
                string serialNumber = UtilitiesHelper.GetSerialNumberAsync().Result;
                // Always encoded as Software with module Undefined, so the code starts "01Z". For
                // example, result code 5 gives "01Z005".
                string failCode = FailIdHelper.ConvertResultCodetoErrorCode(task.ResultCode, DiagnosticType.Software, DiagnosticModule.Undefined);
                DateTime warrantyStartDate = UtilitiesHelper.GetBornOnDateAsync().Result;
                DateTime testTime = task.EndTime;
                softwareFailId = FailIdHelper.GenerateSoftwareFailId(serialNumber, failCode, testTime, warrantyStartDate);
            }
            catch (Exception ex)
            {
                CDXCmnData.GetInstance().LogOut.Error(555706, "Exception Thrown in GenerateSoftwareFailId, " + ex.Message);
            }
            return softwareFailId;
        }



        /// <summary>
        /// To generate software fail id.
        /// Steps for SWFID generation:
        /// 1. First binary encoder will be used to encode to 16 bit encoded string.
        /// 2. Then we will use checksum generator to encode, checksum will be calculated to binary string.
        /// 3. Then we append data source to encoded string.
        /// 4. Finally we need to split the final string by 6 text.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="failCode"></param>
        /// <param name="testDate"></param>
        /// <param name="warrantyStartDate"></param>
        /// <returns></returns>
        public static string GenerateSoftwareFailId(string serialNumber, string failCode, DateTime testDate, DateTime warrantyStartDate)
        {
            string bitEncodedSwFaild = "";
            string softwareFailId = "";
            ChecksumGenerator cs = new ChecksumGenerator();
            BinaryEncoder binaryEncoder = new BinaryEncoder(serialNumber, failCode, testDate, warrantyStartDate);
            CharacterEncoder charEncoder = new CharacterEncoder();
            bitEncodedSwFaild = binaryEncoder.BuildEncodedBinaryString();
            // If the binary encoder yields nothing, the result is empty and no checksum, source
            // digits or dashes are added.
            if (bitEncodedSwFaild != String.Empty)
            {
                string csumStr = cs.CalculateCheckSum(bitEncodedSwFaild);
                // The checksum follows the data bits. IsValidSoftwareFailId reads it back from
                // fixed positions in the decoded string.
                string bitsWithChecksum = bitEncodedSwFaild + csumStr;
                softwareFailId = charEncoder.Encode(bitsWithChecksum);
                softwareFailId += diagSource;
                softwareFailId = FormatSoftwareFailId(softwareFailId);
            }

            return softwareFailId;
        }

        /// <summary>
        /// Formatting to have - separate show every 6 characters
        /// </summary>
        /// <param name="softwareFailId"></param>
        /// <returns></returns>
        static internal string FormatSoftwareFailId(in string softwareFailId)
        {
            int count = 0;
            string formattedSwFailId = "";
            foreach (char ch in softwareFailId)
            {
                if ((count + 1) % 6 == 0 && count + 1 != softwareFailId.Length)
                {
                    formattedSwFailId += ch.ToString();
                    formattedSwFailId += '-';
                }
                else
                {
                    formattedSwFailId += ch.ToString();
                }

                count++;
            }

            return formattedSwFailId;
        }

        /// <summary>
        /// Gets the checksum from decoded binary string
        /// </summary>
        /// <param name="binaryString"></param>
        /// <returns></returns>
        public string GetChecksumFromDecodedBinaryString(in string binaryString)
        {
            string strChecksum = "";
            // Only a 150-bit decode yields a checksum. Any other length returns an empty string.
            if (binaryString.Length == 150)
            {
                // 150 - 23 = 127: these are the 8 bits right after the 127 data bits, with 15 bits
                // left after them.
                strChecksum = binaryString.Substring(binaryString.Length - 23, 8);
            }
            return strChecksum;
        }

        /// <summary>
        /// To Decode a software fail ID
        /// 1. First we need to decode the basic character encoded string.
        /// 2. Next, we need to strip the values of BinaryEncoder object.
        /// 3. Finally, we need to get JSON string from the strip values.
        /// </summary>
        /// <param name="softwareFailId"></param>
        /// <returns></returns>
        public async Task<string> DecodeSoftwareFailIdAsync(string softwareFailId)
        {
            string decodedSWFID = "";
            CharacterEncoder charEncoder = new CharacterEncoder();
            // Runs on the thread pool. Every failure, including an invalid ID, is logged and gives
            // an empty string instead of an exception.
            return await Task.Run(() =>
            {
                string swFailIDJson = string.Empty;
                try
                {
                    if (IsValidSoftwareFailId(softwareFailId))                              // To avoid "Character not found" exception when SFID is invalid, check the validity of SFID first
                        decodedSWFID = charEncoder.Decode(softwareFailId);
                    else
                        throw new System.Exception("Invalid software failId");             // This exception will be logged and discarded.

                    BinaryEncoder beobj = BinaryEncoder.DecodeSoftwareFailId(decodedSWFID);
                    swFailIDJson = JsonConvert.SerializeObject(new DecodedInformation(beobj.FailCode, beobj.SerialNumber, beobj.TestDate, beobj.WarrantyStartDate));
                }
                catch (Exception e)
                {
                    CDXCmnData.GetInstance().LogOut.Error(555707, "Exception Thrown in DecodeSoftwareFailIdAsync, " + e.Message);
                }
                return swFailIDJson;
            });
        }

        /// <summary>
        /// Validate the given SFID with checksum
        /// </summary>
        /// <param name="softwareFailId"></param>
        /// <returns></returns>
        internal bool IsValidSoftwareFailId(in string softwareFailId)
        {
            bool isValidSFID = false;
            string decodedSWFID = "";
            CharacterEncoder charEncoder = new CharacterEncoder();
            try
            {
                if (softwareFailId != String.Empty)
                {
                    decodedSWFID = charEncoder.Decode(softwareFailId);
                    // The checksum is recomputed over the first 127 decoded bits only. A decode
                    // shorter than that throws here and counts as invalid.
                    string swfid = decodedSWFID.Substring(0, 127);

                    if (decodedSWFID != String.Empty)
                    {
                        ChecksumGenerator cs = new ChecksumGenerator();
                        string csumGeneratedFromSFID = cs.CalculateCheckSum(swfid);
                        string csumFromSFID = GetChecksumFromDecodedBinaryString(decodedSWFID);
                        // A mismatch or any exception leaves the result false.
                        if (csumGeneratedFromSFID == csumFromSFID)
                        {
                            isValidSFID = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CDXCmnData.GetInstance().LogOut.Error(555708, "Exception Thrown in IsValidSoftwareFailId, " + e.Message);
            }

            return isValidSFID;
        }

        /// <summary>
        /// Convert the int resultCode to diagnostic error code:
        /// 
        /// XY0ZZZZ
        /// 
        /// X - DiagnosticType (00 - FactoryOnly, 01 - SelfService)
        /// Y - DiagnosticModule(A - Audio, B - Battery, C - CPU, P - Performance, V - Video, W - Camera,  S - Storage, Z - Unidentified)
        /// 0 - placeholder (0)
        /// ZZZZ - Result code (hex representation of int resultCode)
        /// 
        /// </summary>
        /// <param name="resultCode"></param>
        /// <param name="diagType"></param>
        /// <param name="diagModule"></param>
        /// <returns></returns>
        public static string ConvertResultCodetoErrorCode(int resultCode, DiagnosticType diagType, DiagnosticModule diagModule)
        {
            // In practice the hex part is padded to three digits. With Software and Undefined,
            // 0x2A gives "01Z02A", 0x1FF gives "01Z1FF", and values above 0xFFF return an empty
            // string.
            System.Text.StringBuilder mStrBuilder = new System.Text.StringBuilder();

            string errorCode = "00";
            if (diagType == DiagnosticType.Software)
            {
                errorCode = "01";
            }

            errorCode += MapDiagnosticModuletoChar(diagModule);
            string hexErrorCode = String.Empty;
            try
            {
                // Values up to 0xFF get one leading zero, and values up to 0x0F get a second one,
                // so the hex part is always three digits wide.
                if (resultCode <= 0xFF)
                {
                    errorCode += "0";                         //just add placeholder zero for checksome
                                                              //4-byte   
                   
                    if (resultCode <= 0x0F)
                    {
                        errorCode += "0";
                    }
                }
                else if (resultCode > 0xFFF)
                {
                    // This is caught just below, so callers get an empty string, not an exception.
                    throw new Exception("Diag error code format is invalid!");
                }

                mStrBuilder.Append(errorCode);
                mStrBuilder.Append(Convert.ToString(resultCode, 16));

                hexErrorCode = mStrBuilder.ToString().ToUpper();
            }
            catch (Exception e)
            {
                CDXCmnData.GetInstance().LogOut.Error(555709, "Exception Thrown in ConvertResultCodetoErrorCode, " + e.Message);
            }
            return hexErrorCode;
        }

        /// <summary>
        /// Map a diagnostic module to a single character
        /// </summary>
        /// <param name="diagModule"></param>
        /// <returns></returns>
        internal static string MapDiagnosticModuletoChar(DiagnosticModule diagModule)
        {
            // Modules not listed, Undefined included, map to "Z".
            string diagModuleChar = "";
            switch (diagModule)
            {
                case DiagnosticModule.Audio:
                    diagModuleChar = "A"; break;
                case DiagnosticModule.Battery:
                    diagModuleChar = "B"; break;
                case DiagnosticModule.Performance:
                    diagModuleChar = "P"; break;
                case DiagnosticModule.Video:
                    diagModuleChar = "V"; break;
                case DiagnosticModule.Camera:
                    diagModuleChar = "W"; break;
                case DiagnosticModule.CPU:
                    diagModuleChar = "C"; break;
                case DiagnosticModule.Storage:
                    diagModuleChar = "S"; break;
                default:
                    diagModuleChar = "Z"; break;
            }
            return diagModuleChar;
        }

    }
}
