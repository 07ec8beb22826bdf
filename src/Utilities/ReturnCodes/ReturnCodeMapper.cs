/*
 * Turns a diagnostic's internal result code into a ReturnCode whose Code is a nine-character
 * string: a severity digit, the team code "08" and a six-digit code looked up in XML tables. Three
 * ReturnCodeParser instances share the work: a per-module table, a per-module internal table and a
 * generic Return_Codes.xml that supplies pass, warning and fallback entries. GetReturnCode
 * translates through a caller-supplied internal-to-external map, while GetReturnCodeforTest picks
 * a per-test helper from the test name and matches the stored internal code with regular
 * expressions. Lookups that end as "-1", empty or null fall back to generic entry 000004 as a
 * Warning.
 */
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using HP.CDX.Utils.MgrTran;
    using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Interfaces;

    public class ReturnCodeMapper : IReturnCodeMapper
    {
        #region Protected Variables
        /// <summary>
        /// Raw internal code, set only by the string constructor; the map constructor leaves it
        /// null, and Regex.IsMatch throws on null, so GetReturnCodeforTest needs an instance built
        /// with a code.
        /// </summary>
        protected string m_internalCode;

        /// <summary>
        /// m_componentList and m_internalComponentList are created only for a module other than
        /// Undefined and stay null otherwise, so GetReturnCode and the per-test helpers need a
        /// module whenever they reach a component lookup.
        /// </summary>
        protected ReturnCodeParser m_componentList;
        /// <summary>
        /// Created by both constructors; entries 000000, 000004, 000005 and 000007 are read from
        /// it.
        /// </summary>
        protected ReturnCodeParser m_genericList;
        protected ReturnCodeParser m_internalComponentList;

        /// <summary>
        /// Used only by GetReturnCode; set only by the map constructor, and null with the string
        /// constructor, in which case GetReturnCode returns the "-1" default.
        /// </summary>
        protected Dictionary<string, string> m_internalExternalMap;
        #endregion

        #region Private constants
        /// <summary>
        /// Placed between the severity digit and the six-digit code by BuildBusinessLogicCode.
        /// </summary>
        private const string CDX_SDK_TEAM_CODE = "08";

        /// <summary>
        /// Appended to the DiagnosticModule member's name, so each module has its own public and
        /// internal table file.
        /// </summary>
        private const string CDX_RETURN_CODE_XML_NAME = "_Return_Codes.xml";
        private const string CDX_INTERNAL_RETURN_CODE_XML_NAME = "_Internal_Return_Codes.xml";
        #endregion

        #region Constructors

        /// <summary>
        /// Parsers are only constructed here; no file is read until the first lookup on each of
        /// them.
        /// </summary>
        public ReturnCodeMapper(string internalCode, DiagnosticModule module = DiagnosticModule.Undefined)
        {
            m_internalCode = internalCode;
            if (module != DiagnosticModule.Undefined)
            {
                // Concatenation uses the enum member's name, e.g. a member named M gives
                // "M_Return_Codes.xml".
                var componentFileName = module + CDX_RETURN_CODE_XML_NAME;
                m_componentList = new ReturnCodeParser(componentFileName);
                var internalComponentFileName = module + CDX_INTERNAL_RETURN_CODE_XML_NAME;
                m_internalComponentList = new ReturnCodeParser(internalComponentFileName);
            }
            m_genericList = new ReturnCodeParser("Return_Codes.xml");
        }

        /// <summary>
        /// Builds a mapper for GetReturnCode; m_internalCode is not assigned here.
        /// </summary>
        public ReturnCodeMapper(Dictionary<string, string> internalExternalMap, DiagnosticModule module = DiagnosticModule.Undefined)
        {
            if (module != DiagnosticModule.Undefined)
            {
                var componentFileName = module + CDX_RETURN_CODE_XML_NAME;
                m_componentList = new ReturnCodeParser(componentFileName);
                var internalComponentFileName = module + CDX_INTERNAL_RETURN_CODE_XML_NAME;
                m_internalComponentList = new ReturnCodeParser(internalComponentFileName);
            }
            m_genericList = new ReturnCodeParser("Return_Codes.xml");
            m_internalExternalMap = internalExternalMap;
        }
        #endregion

        /// <summary>
        /// Gives -1 for an empty string or text that is not a valid Int32 (format and overflow
        /// errors are caught). Leading zeros are dropped, so "004001" gives 4001, and a null code
        /// converts to 0 because Convert.ToInt32 treats a null string as zero.
        /// </summary>
        protected int InternalCodeAsInt
        {
            get
            {
                var code = -1;

                if (m_internalCode != string.Empty)
                {
                    try
                    {
                        code = Convert.ToInt32(m_internalCode);
                    }
                    catch
                    {
                        code = -1;
                    }
                }

                return code;
            }
        }

        /// <summary>
        /// Maps an internal code in three steps: read its Severity from the internal table,
        /// translate it through m_internalExternalMap, then look up the external code in the module
        /// table and, failing that, the generic one. The result carries the internal entry's
        /// severity, e.g. Severity "1" with external code "004001" gives "108004001".
        /// </summary>
        public virtual ReturnCode GetReturnCode(string internalcode)
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            // Read before the map check so its Severity is ready for the rebuild below; that
            // attribute must hold a number for Convert.ToInt16.
            var internalReturnCode = m_internalComponentList.GetReturnForCode(internalcode);

            // Without a map the "-1" default is returned directly, skipping the 000004 fallback
            // below.
            if (m_internalExternalMap == null)
            {
                return retValue;
            }
            // An internal code absent from the map leaves retValue at "-1", which the fallback
            // below replaces.
            if (m_internalExternalMap.ContainsKey(internalcode))
            {
                retValue = m_componentList.GetReturnForCode(m_internalExternalMap[internalcode]);
                // The parser returns Code "-1" when its table has no such entry, so shared codes
                // are then taken from the generic table.
                if (retValue.Code == "-1")
                {
                    retValue = m_genericList.GetReturnForCode(m_internalExternalMap[internalcode]);
                }
                // If the looked-up code is "-1" or not six characters, BuildBusinessLogicCode
                // returns an empty string, which the check below treats as not found.
                retValue.Code = BuildBusinessLogicCode(retValue.Code, (ReturnCodeSeverity)Convert.ToInt16(internalReturnCode.Severity));
            }

            // Covers missing map keys, unknown codes and failed rebuilds alike.
            if (retValue == null || retValue.Code.Length == 0 || retValue.Code == "-1")
            {
                retValue = m_genericList.GetReturnForCode("000004");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Warning);
            }

            return retValue;
        }

        /// <summary>
        /// Resolves m_internalCode for one test: shared pass and warning codes are checked first,
        /// then a helper is chosen by test name, then any not-found result becomes 000004 and the
        /// texts are translated.
        /// </summary>
        [Obsolete("Do not further extend the switch case conditions in this.  Instead create a specialized mapper that inherits from this. See HDDCodeMapper.cs in the storageBL as an example")]
        public ReturnCode GetReturnCodeforTest(string testName)
        {
            var retValue = new ReturnCode("-1", "", "Unable to find return code for specified test.", "Return code not found for test.", "Please contact central diagnostics team.", "");

            // Keeps only the text after the last dot, e.g. "A.B.BatteryTestDiagnostic" becomes
            // "BatteryTestDiagnostic"; without a dot LastIndexOf gives -1 and the whole name is
            // kept.
            var cutPosition = testName.LastIndexOf('.');
            testName = testName.Substring(cutPosition + 1, testName.Length - cutPosition - 1);

            // The anchor applies only to the first alternative: codes starting with 2 or 4, or
            // containing six zeros anywhere, pass at once, so the helpers below never receive
            // them. These early returns skip the translation at the end.
            if (Regex.IsMatch(m_internalCode, @"^(2|4)|0{6}"))
            {
                retValue = m_genericList.GetReturnForCode("000000");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
                return retValue;
            }
            else if (Regex.IsMatch(m_internalCode, @"000002"))
            {
                // Any code containing 000002 becomes generic entry 000005 with Warning severity.
                retValue = m_genericList.GetReturnForCode("000005");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Warning);
                return retValue;
            }

            // Cases must match the trimmed name exactly; an unlisted name leaves retValue at "-1"
            // for the fallback below.
            switch (testName)
            {
                case "ACAdapterDiagnostic":
                    retValue = GetReturnCodeforACAdapterTest();
                    break;
                case "BatteryTestDiagnostic":
                    retValue = GetReturnCodeforBatteryTest();
                    break;
                case "ATAFirmwareShortTestDiagnostic":
                    retValue = GetReturnCodeforDSTShortTest();
                    break;
                case "DiskReadVerifyTestDiagnostic":
                    retValue = GetReturnCodeforDRVTest();
                    break;
                case "SATASmartTestDiagnostic":
                    retValue = GetReturnCodeforSmartAttributeTest();
                    break;
                case "SmartHealthStatusTestDiagnostic":
                    retValue = GetReturnCodeforSmartHealthCheckTest();
                    break;
                case "PerfTuneUpSFCTestDiagnostic":
                    retValue = GetReturnCodeforSFCTest();
                    break;
                // All these tune-up solutions share one helper, which looks up m_internalCode
                // itself.
                case "PerfTuneUpRecycleBinSolution":
                case "PerfTuneupPrefetchFilesSolution":
                case "PerfTuneupTempFilesSolution":
                case "PerfTuneUpStorageSenseSolution":
                case "PerfTuneUpSFCSolution":
                case "PerfTuneUpSearchIndexingSolution":
                case "PerfTuneupWebBrowsersSolution":
                    retValue = GetReturnCodeforPerfTuneUpSolution();
                    break;
                case "CpuSpeedTestDiagnostic":
                    retValue = GetReturnCodeforCpuSpeedTest();
                    break;
                case "CpuStressTaskDiagnostic":
                    retValue = GetReturnCodeforCpuStressTask();
                    break;
                case "CameraConnectivityTestDiagnostic":
                    retValue = GetReturnCodeforCameraConnTest();
                    break;
                case "WmiCpuTempReadDiagnostic":
                    retValue = GetReturnCodeforWmiCpuTempReadTask();
                    break;
                case "WmiFanSpeedReadDiagnostic":
                    retValue = GetReturnCodeforWmiFanSpeedReadTask();
                    break;
                case "SensorHealthCheckDiagnostic":
                    retValue = GetReturnCodeforSensorHealthCheckTask();
                    break;
                // These tests share a helper that receives the name, because each has its own pass
                // and error codes.
                case "IRQTestDiagnostic":
                case "PingTestDiagnostic":
                case "ROMTestDiagnostic":
                case "WirelessIRQTestDiagnostic":
                case "WirelessModuleTestDiagnostic":
                case "WirelessROMTestDiagnostic":
                case "WirelessStressTestDiagnostic":
                    retValue = GetReturnCodeforNetworkTestTask(testName);
                    break;
                case "ConnectivityIncidentDiagnostic":
                case "WebIncidentDiagnostic":
                case "DNSIncidentDiagnostic":
                case "SharingIncidentDiagnostic":
                    retValue = GetReturnCodeforNetworkNDFIncidentTest();
                    break;
                case "VideoMemoryTestDiagnostic":
                    retValue = GetReturnCodeforVideoMemoryTest();
                    break;
                default:
                    break;
            }
            // Helpers can return null (SFC and tune-up paths), a "-1" code, or an empty code from
            // a failed rebuild; all three become 000004 as a Warning.
            if (retValue == null || retValue.Code.Length == 0 || retValue.Code == "-1")
            {
                retValue = m_genericList.GetReturnForCode("000004");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Warning);
            }

            // Translation runs only on this path, after the final entry is chosen.
            retValue.ErrorDescription = TranslationManager.GetDisplayMessage(retValue.ErrorDescription);
            retValue.ErrorAction = TranslationManager.GetDisplayMessage(retValue.ErrorAction);
            retValue.ErrorReason = TranslationManager.GetDisplayMessage(retValue.ErrorReason);

            return retValue;
        }

        /// <summary>
        /// Concatenates the severity's numeric value, "08" and the code, e.g. value 1 with "004001"
        /// gives "108004001". Any result not exactly nine characters returns an empty string: a
        /// "-1" code gives five characters, and a severity value of two digits gives ten.
        /// </summary>
        public string BuildBusinessLogicCode(string code, ReturnCodeSeverity severity)
        {
            string finalCode = "";
            finalCode = ((int)severity) + CDX_SDK_TEAM_CODE + code;
            if (finalCode.Length != 9)
            {
                    return string.Empty;
            }

            return finalCode;
        }

        #region CPU Speed Test
        /// <summary>
        /// Codes starting with 7, 8 or 9 map to module entry 004001 as an Error; other codes keep
        /// "-1".
        /// </summary>
        private ReturnCode GetReturnCodeforCpuSpeedTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");
            if (Regex.IsMatch(m_internalCode, @"^(7|8|9)"))
            {
                retValue = m_componentList.GetReturnForCode("004001");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
            }

            // An entry's WinDiagsCode, when present, replaces the built code; GetAttribute yields
            // an empty string for a missing attribute, so entries without it keep the
            // nine-character code.
            if (retValue.WinDiagsCode != string.Empty)
                retValue.Code = retValue.WinDiagsCode;

            return retValue;
        }

        /// <summary>
        /// Unanchored patterns here and below match anywhere in the string, so 995711 inside a
        /// longer code also passes. Pass uses entry 000000 from the module table, and every other
        /// code is reported as an Error with entry 004001.
        /// </summary>
        private ReturnCode GetReturnCodeforCpuStressTask()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");


            if (Regex.IsMatch(m_internalCode, @"995711"))
            {
                retValue = m_componentList.GetReturnForCode("000000");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
            }
            else
            {
                retValue = m_componentList.GetReturnForCode("004001");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
            }

            return retValue;
        }


        #endregion

        #region Camera Test

        /// <summary>
        /// Handles codes containing 012 plus three digits by looking up m_internalCode itself; of
        /// the listed codes, odd endings 007 to 013 pass and even endings 008 to 014 are Errors.
        /// Other 012 codes keep the six-digit table code without a severity prefix, and codes
        /// without 012 stay "-1".
        /// </summary>
        private ReturnCode GetReturnCodeforNetworkNDFIncidentTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            if (Regex.IsMatch(m_internalCode, @"012[0-9][0-9][0-9]"))
            {
                retValue = m_componentList.GetReturnForCode(m_internalCode);
                switch (m_internalCode)
                {
                    case "012007":
                    case "012009":
                    case "012011":
                    case "012013":
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
                        break;
                    case "012008":
                    case "012010":
                    case "012012":
                    case "012014":
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                        break;
                    default:
                        break;
                }
            }

            if (retValue.WinDiagsCode != string.Empty)
                retValue.Code = retValue.WinDiagsCode;

            return retValue;
        }

        /// <summary>
        /// Exact-match table: two codes map to 005001 as an Error, the listed warning codes to
        /// 005002, 995065 to generic 000005 and 995779 to generic 000000 as Pass. Any other code
        /// keeps "-1" for the caller's fallback, and WinDiagsCode is not applied here.
        /// </summary>
        private ReturnCode GetReturnCodeforCameraConnTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            switch (m_internalCode)
            {
                #region // Error

                case "995241":
                case "990656":
                    retValue = m_componentList.GetReturnForCode("005001");
                    retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                    break;

                #endregion

                #region // Warning
                case "995769":
                case "995623":
                case "995220":
                case "995770":
                case "995771":
                case "995772":
                case "995666":
                case "990803":
                case "995773":
                case "995774":
                case "995775":
                case "995776":
                case "995777":
                case "995778":
                    retValue = m_componentList.GetReturnForCode("005002");
                    retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Warning);
                    break;
                case "995065":
                    retValue = m_genericList.GetReturnForCode("000005");
                    retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Warning);
                    break;
                #endregion

                #region // Pass
                case "995779":
                    retValue = m_genericList.GetReturnForCode("000000");
                    retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
                    break;
                    #endregion
            }

            return retValue;
        }
        #endregion

        #region DRV Test
        /// <summary>
        /// The 17735x codes select a per-device entry: 18024 plus
        /// BaseDiagnosticPackage.DeviceNumber with a leading zero, so device 2 looks up "018026".
        /// Only the exact code 995689 passes, from the generic table.
        /// </summary>
        private ReturnCode GetReturnCodeforDRVTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");
            if (Regex.IsMatch(m_internalCode, @"17735(6|7|8)"))
            {
                var code = 18024 + BaseDiagnosticPackage.DeviceNumber;
                retValue = m_componentList.GetReturnForCode("0" + code.ToString());
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
            }
            else if (Regex.IsMatch(m_internalCode, @"^995689$"))
            {
                retValue = m_genericList.GetReturnForCode("000000");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
            }

            if (retValue.WinDiagsCode != string.Empty)
                retValue.Code = retValue.WinDiagsCode;

            return retValue;
        }

        #endregion
        #region SFC Test
        /// <summary>
        /// Returns null unless the code contains 022 plus three digits, which the caller turns into
        /// 000004. A match looks up entry 022001 and returns its code without a severity prefix.
        /// </summary>
        private ReturnCode GetReturnCodeforSFCTest()
        {
            ReturnCode retValue = null;

            if (Regex.IsMatch(m_internalCode, @"022[0-9][0-9][0-9]"))
            {
                retValue = m_componentList.GetReturnForCode("022001");
            }

            return retValue;
        }
        #endregion
        #region PerfTuneUp Test
        /// <summary>
        /// Returns null unless the code contains 022 plus three digits; on a match the full
        /// internal code is the lookup key and the table code is returned without a severity
        /// prefix.
        /// </summary>
        private ReturnCode GetReturnCodeforPerfTuneUpSolution()
        {
            ReturnCode retValue = null;

            if (Regex.IsMatch(m_internalCode, @"022[0-9][0-9][0-9]"))
            {
                retValue = m_componentList.GetReturnForCode(m_internalCode);
            }

            return retValue;
        }
        #endregion

        #region DST Extended Test
        private ReturnCode GetReturnCodeforDSTExtendedTest()
        {
            ReturnCode retValue = null;

            if (Regex.IsMatch(m_internalCode, @"17735(6|7|8)"))
            {
                retValue = m_componentList.GetReturnForCode("019001");
            }

            return retValue;
        }
        #endregion

        #region AC Adapter Test

        /// <summary>
        /// Any six-character code is looked up as-is and reported as an Error; an unlisted code
        /// comes back "-1", BuildBusinessLogicCode empties it and the caller falls back to 000004.
        /// </summary>
        private ReturnCode GetReturnCodeforACAdapterTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            if (m_internalCode.Length == 6)
            {
                retValue = m_componentList.GetReturnForCode(m_internalCode);
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
            }

            return retValue;
        }
        #endregion

        #region Battery Test

        /// <summary>
        /// 000007 reaches this helper because it neither starts with 2 or 4 nor contains 000000 or
        /// 000002, and it passes from the generic table. Other six-character codes are Errors from
        /// the module table.
        /// </summary>
        private ReturnCode GetReturnCodeforBatteryTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            if (m_internalCode == "000007")
            {
                retValue = m_genericList.GetReturnForCode(m_internalCode);
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
            }
            else if (m_internalCode.Length == 6)
            {
                retValue = m_componentList.GetReturnForCode(m_internalCode);
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
            }

            return retValue;
        }
        #endregion

        #region DST Short Test

        /// <summary>
        /// The listed 1737xx codes select entry 18008 plus DeviceNumber with a leading zero, e.g.
        /// device 1 gives "018009", returned without a severity prefix.
        /// </summary>
        private ReturnCode GetReturnCodeforDSTShortTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");
            if (Regex.IsMatch(m_internalCode, @"173718|17373[3-9]|173788"))
            {
                var code = 18008 + BaseDiagnosticPackage.DeviceNumber;
                retValue = m_componentList.GetReturnForCode("0" + code.ToString());
            }
            else if (!Regex.IsMatch(m_internalCode, @"173723") && Regex.IsMatch(m_internalCode, @"995691"))
            {
                // Reached only when the code contains 995691 but not 173723; the pass entry comes
                // from the module table.
                retValue = m_componentList.GetReturnForCode("000000");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
            }
            return retValue;
        }
        #endregion

        #region DST Smart Attribute Test

        /// <summary>
        /// Codes containing 995149, 995150 or 995685 select entry 18000 plus DeviceNumber with a
        /// leading zero as a Warning, e.g. device 0 gives "018000"; only the exact code 995690
        /// passes.
        /// </summary>
        private ReturnCode GetReturnCodeforSmartAttributeTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            if (Regex.IsMatch(m_internalCode, @"995149|995150|995685"))
            {
                var code = 18000 + BaseDiagnosticPackage.DeviceNumber;
                retValue = m_componentList.GetReturnForCode("0" + code.ToString());
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Warning);
            }
            else if (Regex.IsMatch(m_internalCode, @"^995690$"))
            {
                retValue = m_genericList.GetReturnForCode("000000");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
            }
            return retValue;
        }
        #endregion

        #region SMART Health Test

        /// <summary>
        /// Same rule as the AC adapter helper: any six-character code is an Error entry looked up
        /// as-is.
        /// </summary>
        private ReturnCode GetReturnCodeforSmartHealthCheckTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            if (m_internalCode.Length == 6)
            {
                retValue = m_componentList.GetReturnForCode(m_internalCode);
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
            }

            return retValue;
        }
        #endregion

        #region SystemFiler
        private ReturnCode GetReturnCodeforSystemFilerChecker()
        {
            if (Regex.IsMatch(m_internalCode, @"17735(6|7|8)"))
            {
                m_componentList.GetReturnForCode("019001");
            }

            return null;
        }


        #endregion

        #region WMI CPU Temp Test
        /// <summary>
        /// Same six-character lookup as the SMART health helper, with Error severity.
        /// </summary>
        private ReturnCode GetReturnCodeforWmiCpuTempReadTask()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            if (m_internalCode.Length == 6)
            {
                retValue = m_componentList.GetReturnForCode(m_internalCode);
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
            }

            return retValue;
        }
        #endregion

        #region WMI Fan Speed Test

        /// <summary>
        /// Same six-character lookup as the SMART health helper, with Error severity.
        /// </summary>
        private ReturnCode GetReturnCodeforWmiFanSpeedReadTask()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            if (m_internalCode.Length == 6)
            {
                retValue = m_componentList.GetReturnForCode(m_internalCode);
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
            }

            return retValue;
        }

        #endregion

        #region Sensor Health Check Test
        /// <summary>
        /// Checks run in order: exact 995709 is an Error (023003), a code containing 995712 a
        /// Warning (023004), and exact 995704 a Pass; anything else stays "-1".
        /// </summary>
        private ReturnCode GetReturnCodeforSensorHealthCheckTask()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            if (Regex.IsMatch(m_internalCode, @"^995709$"))
            {
                retValue = m_componentList.GetReturnForCode("023003");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
            }
            else if (Regex.IsMatch(m_internalCode, @"995712"))
            {
                retValue = m_componentList.GetReturnForCode("023004");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Warning);
            }
            else if (Regex.IsMatch(m_internalCode, @"^995704$"))
            {
                retValue = m_componentList.GetReturnForCode("000000");
                retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
            }

            return retValue;
        }
        #endregion

        #region Network Test

        /// <summary>
        /// Each test has a pass code and a fallback error, so an unrecognised code becomes an Error
        /// rather than "-1". Wired and wireless IRQ and ROM tests share their codes, and the module
        /// and stress tests share pass codes 995720 and 995726.
        /// </summary>
        private ReturnCode GetReturnCodeforNetworkTestTask(string testName )
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");

            switch (testName)
            {
                case "IRQTestDiagnostic":
                case "WirelessIRQTestDiagnostic":
                    if (Regex.IsMatch(m_internalCode, @"995713"))
                    {
                        retValue = m_componentList.GetReturnForCode("000000");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
                    }
                    else if (Regex.IsMatch(m_internalCode, @"609604"))
                    {
                        // 609604 selects the more specific entry 012002; all other non-pass codes
                        // get 012001.
                        retValue = m_componentList.GetReturnForCode("012002");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                    }
                    else
                    {
                        retValue = m_componentList.GetReturnForCode("012001");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                    }
                    break;
                case "ROMTestDiagnostic":
                case "WirelessROMTestDiagnostic":
                    if (Regex.IsMatch(m_internalCode, @"995714"))
                    {
                        retValue = m_componentList.GetReturnForCode("000000");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
                    }
                    else if (Regex.IsMatch(m_internalCode, @"609603|609614"))
                    {
                        // 609603 and 609614 select 012004; other non-pass codes get 012003.
                        retValue = m_componentList.GetReturnForCode("012004");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                    }
                    else
                    {
                        retValue = m_componentList.GetReturnForCode("012003");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                    }
                    break;
                case "PingTestDiagnostic":
                    if (Regex.IsMatch(m_internalCode, @"995715"))
                    {
                        retValue = m_componentList.GetReturnForCode("000000");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
                    }
                    else
                    {
                        retValue = m_componentList.GetReturnForCode("012006");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                    }
                    break;
                case "WirelessModuleTestDiagnostic":
                    if (Regex.IsMatch(m_internalCode, @"995720|995726"))
                    {
                        retValue = m_componentList.GetReturnForCode("000000");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
                    }
                    else
                    {
                        retValue = m_componentList.GetReturnForCode("012005");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                    }
                    break;
                case "WirelessStressTestDiagnostic":
                    if (Regex.IsMatch(m_internalCode, @"995720|995726"))
                    {
                        retValue = m_componentList.GetReturnForCode("000000");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
                    }
                    else
                    {
                        retValue = m_componentList.GetReturnForCode("012015");
                        retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                    }
                    break;
                default:
                    break;
            }

            return retValue;
        }
        #endregion

        #region VideoMemory Test
        /// <summary>
        /// Seven exact codes map to 021002 as an Error and 995798 passes from the generic table;
        /// other codes stay "-1" for the caller's fallback.
        /// </summary>
        private ReturnCode GetReturnCodeforVideoMemoryTest()
        {
            var retValue = new ReturnCode("-1", "", "", "", "", "");
            switch (m_internalCode)
            {
                case "990210":
                case "990810":
                case "990363":
                case "990364":
                case "990365":
                case "990366":
                case "990367":
                    retValue = m_componentList.GetReturnForCode("021002");
                    retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Error);
                    break;
                case "995798":
                    retValue = m_genericList.GetReturnForCode("000000");
                    retValue.Code = BuildBusinessLogicCode(retValue.Code, ReturnCodeSeverity.Pass);
                    break;
            }
            return retValue;
        }
        #endregion

        private bool IsValidInternalCode(string code)
        {
            var ds = new Regex(@"\d{6,9}");
            if (ds.IsMatch(code)) return true;
            return false;
        }

        /// <summary>
        /// Virtual hook; this base version returns the not-found code "-1" with empty texts, and
        /// derived mappers can override it.
        /// </summary>
        public virtual ReturnCode MapReturnCode()
        {
            return new ReturnCode("-1", "", "", "", "", "");
        }
    }
}
