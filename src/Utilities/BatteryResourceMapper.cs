/*
 * Turns a battery return-code string into a ReturnCode. It looks up a JSON-encoded CDXReturnCode
 * through TranslationManager and prefixes that entry's code with a severity value and "08".
 * MapReturnCode passes the code stored at construction to GetTranslation. GetTranslation calls
 * Initialize to set the resource name, picks a lookup key by regex, deserializes the text it
 * finds, and builds the business-logic code. When the general path yields no usable entry, the
 * "000004" entry is used as a warning. GetAllStringsThatContainPrefix uses the same initialization
 * and falls back to default messages when the localized set is empty.
 */
using System;
using System.Text.RegularExpressions;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;
using HP.CDX.Utils.MgrTran;
using Newtonsoft.Json;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes;
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    /// <summary>
    /// Return code mapper for battery return codes.
    /// </summary>
    public class BatteryResourceMapper : IReturnCodeMapper
    {
        /// <summary>
        /// Becomes true only after the resource name is assigned without an exception; while it
        /// stays false, every call to Initialize tries the assignment again.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Initialize.
        /// </summary>
        private void Initialize()
        {
            if (!_isInitialized)
            {
                try
                {
                    // Any exception from this assignment is swallowed, so the flag stays false and
                    // the next GetTranslation or prefix lookup retries.
                    TranslationManager.LocalizedResource = "HP.CDX.Utils.MgrTran.Resources.CDX.CDXTRStrings";
                    _isInitialized = true;
                }
                catch (Exception)
                {
                }
            }
        }

        private string m_localcode = string.Empty;
        
        /// <summary>
        /// Constructor for Battery Resource Mapper.
        /// </summary>
        /// <param name="code"></param>
        public BatteryResourceMapper(string code)
        {
            m_localcode = code;
        }
        
        /// <summary>
        /// Get the translation of the return code and add Severity code as well.
        /// </summary>
        /// <param name="localCode"></param>
        /// <returns></returns>
        private CDXReturnCode GetTranslation(string localCode)
        {
            Initialize();

            CDXReturnCode cdxReturnCode = new CDXReturnCode();
            string strDecodedErrorText = string.Empty;
            // Matches a code that starts with 2 or 4, or one that contains six zeros anywhere. For
            // example, "4123" and "12000000" both take this pass branch. "000002" has only five
            // zeros, so it falls through to the next test.
            if (Regex.IsMatch(localCode, "^(2|4)|0{6}"))
            {
                strDecodedErrorText = TranslationManager.GetDisplayMessage("CDXReturnCode_000000");
                if (!String.IsNullOrEmpty(strDecodedErrorText))
                {
                    // When the display message is empty, cdxReturnCode keeps the fresh empty
                    // instance created above rather than becoming null.
                    cdxReturnCode = GetDeserializeMessage(strDecodedErrorText);
                }
                // Deserializing the JSON literal null yields null, which this check skips.
                if (cdxReturnCode != null)
                {
                    // 0 is considered a pass
                    cdxReturnCode.Code = BuildBusinessLogicCode(cdxReturnCode.Code, ReturnCodeSeverity.Pass);
                }

                // This early return bypasses the fallback at the end of the method, so a pass
                // result is returned even if its built code came out empty.
                return cdxReturnCode;

            }
            else if (Regex.IsMatch(localCode, "000002"))
            {
                // The match is unanchored, so any code containing "000002" takes this branch and
                // is reported with the "000005" entry's text.
                strDecodedErrorText = TranslationManager.GetDisplayMessage("CDXReturnCode_000005"); // 2 = 5
                if (!String.IsNullOrEmpty(strDecodedErrorText))
                {
                    cdxReturnCode = GetDeserializeMessage(strDecodedErrorText);
                }
                if (cdxReturnCode != null)
                {
                    // the return code is not considered a error, and therefore is always a warning
                    cdxReturnCode.Code = BuildBusinessLogicCode(cdxReturnCode.Code, ReturnCodeSeverity.Warning);
                }

                return cdxReturnCode;
            }
            else if (Regex.IsMatch(localCode, "000007"))
            {
                strDecodedErrorText = TranslationManager.GetDisplayMessage("CDXReturnCode_000007");
                if (!String.IsNullOrEmpty(strDecodedErrorText))
                {
                    cdxReturnCode = GetDeserializeMessage(strDecodedErrorText);
                }
                if (cdxReturnCode != null)
                {
                    // the return code is not considered a error, and therefore is always a warning
                    cdxReturnCode.Code = BuildBusinessLogicCode(cdxReturnCode.Code, ReturnCodeSeverity.Warning);
                }

                return cdxReturnCode;
            }
            else
            {
                // Get last 6 digits of return code..
                if (localCode.Length > 6)
                {
                    // Only the last six characters are looked up, for example "12345678" becomes
                    // "345678". Shorter codes keep their length, so "12" produces the key
                    // "CDXReturnCode_12".
                    localCode = localCode.Substring(localCode.Length - 6);
                }

                // int.Parse throws a FormatException on non-numeric text, and nothing in this
                // method catches it, so it reaches the MapReturnCode caller. A negative value,
                // such as "-5", is looked up under the "000004" key.
                if (int.Parse(localCode) < 0)
                {
                    strDecodedErrorText = TranslationManager.GetDisplayMessage("CDXReturnCode_000004");
                }
                else
                {
                    strDecodedErrorText = TranslationManager.GetDisplayMessage("CDXReturnCode_" + localCode);
                }
            }

            if (!String.IsNullOrEmpty(strDecodedErrorText))
            {
                cdxReturnCode = GetDeserializeMessage(strDecodedErrorText);
            }
            if (cdxReturnCode != null)
            {
                // Codes reaching the general path are marked as errors unless the fallback below
                // replaces them.
                cdxReturnCode.Code = this.BuildBusinessLogicCode(cdxReturnCode.Code, ReturnCodeSeverity.Error);
            }
            // BuildBusinessLogicCode returns an empty string whenever its result is not nine
            // characters long. This test therefore catches an entry that is missing, has no code,
            // or has a code of the wrong length.
            if (cdxReturnCode == null || cdxReturnCode.Code.Length == 0 || cdxReturnCode.Code == "-1")
            {
                strDecodedErrorText = TranslationManager.GetDisplayMessage("CDXReturnCode_000004");
                // The ?? covers the "000004" text being the JSON literal null. An empty message
                // already yields a fresh instance.
                cdxReturnCode = GetDeserializeMessage(strDecodedErrorText) ?? new CDXReturnCode();
                // Unlike the general path, this fallback is reported as a warning, not an error.
                cdxReturnCode.Code = BuildBusinessLogicCode(cdxReturnCode.Code, ReturnCodeSeverity.Warning);
            }

            //Return result .
            return cdxReturnCode;
        }

        /// <summary>
        /// Get deserialize message.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private CDXReturnCode GetDeserializeMessage(string message)
        {
            // A fresh instance is returned when the message is empty or a non-JSON exception
            // occurs. JSON parse errors are rethrown to GetTranslation's caller.
            CDXReturnCode cdxReturnCode = new CDXReturnCode();
            if (!String.IsNullOrEmpty(message))
            {
                try
                {
                    cdxReturnCode = JsonConvert.DeserializeObject<CDXReturnCode>(message);
                }
                catch (JsonException)
                {
                    throw;
                }
                catch (Exception)
                {
                }
            }
            return cdxReturnCode;
        }

        /// <summary>
        /// Build a code. 
        /// </summary>
        /// <param name="code"></param>
        /// <param name="severity"></param>
        /// <returns></returns>
        private string BuildBusinessLogicCode(string code, ReturnCodeSeverity severity)
        {
            string strBLCode = "";
            // The severity's integer value is followed by "08" and the code. For example, a
            // severity whose value is 1 with the code "000004" gives "108000004", which is nine
            // characters.
            strBLCode = ((int)severity).ToString() + "08" + code;
            // Any other length, such as a five-character code or a multi-digit severity, gives an
            // empty string. GetTranslation treats that empty string as having no usable code.
            if (strBLCode.Length != 9)
            {
                return string.Empty;
            }
            return strBLCode;
        }

        /// <summary>
        /// Get all strings by the containing prefix.
        /// </summary>
        /// <param name="prefix"></param>
        /// <returns></returns>
        public IDictionary<string, string> GetAllStringsThatContainPrefix(string prefix)
        {
            Initialize();

            // Default messages are consulted only when the localized lookup returns no entries at
            // all.
            IDictionary<string, string> items = TranslationManager.GetMessagesThatContainPrefix(prefix);
            if (items.Count == 0)
            {
                items = TranslationManager.GetDefaultMessagesThatContainPrefix(prefix);
            }
            return items;
        }

        /// <summary>
        /// Map the return code.
        /// </summary>
        /// <returns></returns>
        public ReturnCode MapReturnCode()
        {
            // Exceptions from int.Parse or from JSON deserialization inside GetTranslation pass
            // through to the caller here.
            return new ReturnCode(GetTranslation(m_localcode));
        }
    }
}
