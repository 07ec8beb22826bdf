/*
 * Checks how return codes are looked up and turned into nine-digit codes. The parser reads
 * Return_Codes.xml, the mapper goes through per-module XML lists, and the battery mapper goes
 * through translated strings. A full code here is a severity digit, then 08, then the six-digit
 * code, so 708005002 is severity 7 with 005002. Module lists are written into the working
 * directory only for the test that needs them, since the mapper finds them by file name, and are
 * deleted in finally. Unknown codes give the no-return-code-found result.
 */
using System.Collections.Generic;
using System.IO;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes;
using Xunit;

// GetReturnCodeforTest is obsolete for new tests of a module, yet it is the mapper's own path.
#pragma warning disable CS0618

namespace CommonBL.Tests
{
    public class ReturnCodeTests
    {
        public ReturnCodeTests()
        {
            // Called only for its side effects: it runs Machine's setup on first use and gives
            // each test a fresh events file.
            Machine.NewEventsFile();
        }

        [Fact]
        public void GetReturnForCode_FindsTheCodeInReturnCodesXml()
        {
            var parser = new ReturnCodeParser("Return_Codes.xml");

            // This is the template that PackageTests sees filled in with the two Fusion versions.
            Assert.Equal("Fusion version {0} is older than the minimum version {1}.", parser.GetReturnForCode("000006").ErrorDescription);
            Assert.Equal("The Fusion service is not running.", parser.GetReturnForCode("1").ErrorDescription);
            // An unknown code gives -1, and a null code gives -1 as its integer value.
            Assert.Equal("-1", parser.GetReturnForCode("999999").Code);
            Assert.Equal(-1, parser.GetReturnForCode(null).CodeAsInt);
        }

        [Fact]
        public void GetReturnForCode_OfAMalformedFile_GivesTheXmlNotFoundCode()
        {
            string malformed = Path.Combine(Machine.Folder, "Malformed_Return_Codes.xml");
            // The opening tags are never closed, so loading the file fails.
            File.WriteAllText(malformed, "<Return_Codes><ReturnCodes>");

            ReturnCode returnCode = new ReturnCodeParser(malformed).GetReturnForCode("000006");

            // On a load failure, the requested code is kept with "XML not found" as its
            // description.
            Assert.Equal("000006", returnCode.Code);
            Assert.Equal("XML not found", returnCode.ErrorDescription);
        }

        [Fact]
        public void GetReturnCodeforTest_MapsPassingCodesToTheGenericPass()
        {
            // A passing nine-digit code needs no list file and maps to the generic pass text.
            ReturnCode code = new ReturnCodeMapper("208000000").GetReturnCodeforTest("Diagnostics.CpuSpeedTestDiagnostic");

            Assert.Equal("208000000", code.Code);
            Assert.Equal("No issues found.", code.ErrorDescription);
        }

        [Fact]
        public void GetReturnCodeforTest_MapsACameraWarningFromTheCameraModulesCodes()
        {
            File.WriteAllText("Camera_Return_Codes.xml", @"<Return_Codes><ReturnCodes>
  <ReturnCode Code=""005002"" WinDiagsCode="""" Description=""The camera is busy."" Reason=""Another application uses the camera."" Action=""Close the other application."" Severity=""7"" />
</ReturnCodes></Return_Codes>");
            try
            {
                // 995769 comes out as the camera list's 005002, and that entry's severity 7 leads
                // the result: 7, then 08, then 005002.
                ReturnCode code = new ReturnCodeMapper("995769", DiagnosticModule.Camera).GetReturnCodeforTest("CameraConnectivityTestDiagnostic");

                Assert.Equal("708005002", code.Code);
                Assert.Equal("The camera is busy.", code.ErrorDescription);
                Assert.Equal("Close the other application.", code.ErrorAction);
            }
            finally
            {
                // Deleted so later tests do not find a camera list.
                File.Delete("Camera_Return_Codes.xml");
            }
        }

        [Fact]
        public void GetReturnCodeforTest_OfAFailingCpuStressTask_IsAProcessorError()
        {
            File.WriteAllText("CPU_Return_Codes.xml", @"<Return_Codes><ReturnCodes>
  <ReturnCode Code=""000000"" WinDiagsCode="""" Description=""The processor passed."" Reason="""" Action="""" Severity=""2"" />
  <ReturnCode Code=""004001"" WinDiagsCode="""" Description=""The processor failed."" Reason="""" Action="""" Severity=""8"" />
</ReturnCodes></Return_Codes>");
            try
            {
                // With the CPU list present, 995711 still maps to the generic pass, while 995700
                // maps to 004001 with severity 8.
                Assert.Equal("208000000", new ReturnCodeMapper("995711", DiagnosticModule.CPU).GetReturnCodeforTest("CpuStressTaskDiagnostic").Code);
                ReturnCode code = new ReturnCodeMapper("995700", DiagnosticModule.CPU).GetReturnCodeforTest("CpuStressTaskDiagnostic");

                Assert.Equal("808004001", code.Code);
                Assert.Equal("The processor failed.", code.ErrorDescription);
            }
            finally
            {
                File.Delete("CPU_Return_Codes.xml");
            }
        }

        [Fact]
        public void GetReturnCode_OfAnExternalCodeInNoList_GivesNoReturnCodeFound()
        {
            File.WriteAllText("Camera_Return_Codes.xml", @"<Return_Codes><ReturnCodes>
  <ReturnCode Code=""005002"" WinDiagsCode="""" Description=""The camera is busy."" Reason="""" Action="""" Severity=""7"" />
</ReturnCodes></Return_Codes>");
            File.WriteAllText("Camera_Internal_Return_Codes.xml", @"<Return_Codes><ReturnCodes>
  <ReturnCode Code=""995700"" WinDiagsCode="""" Description=""The camera failed."" Reason="""" Action="""" Severity=""8"" />
</ReturnCodes></Return_Codes>");
            try
            {
                // The map sends 995700 to 005009, which the camera list lacks, so nothing is found
                // even though the internal list has 995700.
                var map = new Dictionary<string, string> { { "995700", "005009" } };

                ReturnCode code = new ReturnCodeMapper(map, DiagnosticModule.Camera).GetReturnCode("995700");

                Assert.Equal("708000004", code.Code);
                Assert.Equal("No return code was found for the test.", code.ErrorDescription);
            }
            finally
            {
                File.Delete("Camera_Return_Codes.xml");
                File.Delete("Camera_Internal_Return_Codes.xml");
            }
        }

        [Fact]
        public void GetReturnCodeforTest_OfAnUnknownTest_GivesNoReturnCodeFound()
        {
            // With no list and no module, the unknown test gives severity 7 and code 000004.
            ReturnCode code = new ReturnCodeMapper("995000").GetReturnCodeforTest("UnknownDiagnostic");

            Assert.Equal("708000004", code.Code);
            Assert.Equal("No return code was found for the test.", code.ErrorDescription);
        }

        [Fact]
        public void BuildBusinessLogicCode_RefusesACodeThatDoesNotMakeNineDigits()
        {
            var mapper = new ReturnCodeMapper("000000");

            // 8, plus 08, plus 001001 makes nine digits. A five-digit code would make only eight,
            // so the second call returns empty.
            Assert.Equal("808001001", mapper.BuildBusinessLogicCode("001001", ReturnCodeSeverity.Error));
            Assert.Equal("", mapper.BuildBusinessLogicCode("01001", ReturnCodeSeverity.Error));
        }

        [Fact]
        public void ParseInternalReturnCode_KeepsTheSeverityAndTheSixDigitCode()
        {
            // Drops the two middle digits, keeping the severity and the six-digit code.
            Assert.Equal("7005002", ReturnCodeParser.ParseInternalReturnCode("708005002"));
        }

        [Theory]
        [InlineData("000000", "208000000", "No issues found.")]
        [InlineData("000002", "708000005", "The test finished with a warning.")]
        [InlineData("000007", "708000007", "The battery is not failing.")]
        [InlineData("001001", "808001001", "The battery failed the test.")]
        [InlineData("-1", "808000004", "No return code was found for the test.")]
        public void BatteryResourceMapper_MapsTheCodeThroughTheTranslatedStrings(string localCode, string code, string description)
        {
            // 000002 comes out as 708000005, 000007 keeps its number as 708000007, and -1 gives
            // 808000004 rather than the mapper's 708000004.
            ReturnCode mapped = new BatteryResourceMapper(localCode).MapReturnCode();

            Assert.Equal(code, mapped.Code);
            Assert.Equal(description, mapped.ErrorDescription);
        }

        [Fact]
        public void GetAllStringsThatContainPrefix_ListsTheTranslatedReturnCodes()
        {
            // Five translated strings carry the prefix, each keyed by its full name with text that
            // includes its Code field.
            var strings = new BatteryResourceMapper("000000").GetAllStringsThatContainPrefix("CDXReturnCode_");

            Assert.Equal(5, strings.Count);
            Assert.Contains("\"Code\": \"001001\"", strings["CDXReturnCode_001001"]);
        }
    }
}
