/*
 * Loads one return-code XML file on demand and finds entries by code. GetReturnForCode calls
 * LoadXmls while the list is empty; LoadXmls asks XmlExists to locate the file, which rewrites
 * ReturnCodesPath to the first location found, then turns each ReturnCode element's attributes
 * into a ReturnCode. A lookup returns the first matching entry, a "-1" entry when none matches, or
 * a placeholder carrying the requested code when no file could be loaded.
 */
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    public class ReturnCodeParser
    {
        /// <summary>
        /// Starts as the bare file name and is replaced by the located path once XmlExists
        /// succeeds.
        /// </summary>
        private string ReturnCodesPath { get; set; }

        #region Public Variables
        public List<ReturnCode> ReturnCodesList { get; set; }
        public XmlDocument ReturnCodeXmlDocument { get; set; }

        #endregion
        /// <summary>
        /// Only stores the name; nothing is read until the first lookup.
        /// </summary>
        public ReturnCodeParser(string returncodeCodeFilePath)
        {
            ReturnCodesPath = returncodeCodeFilePath;

            ReturnCodesList = new List<ReturnCode>();
            ReturnCodeXmlDocument = new XmlDocument();

            new BaseDiagnosticPackage();
        }



        /// <summary>
        /// Folder of the executing assembly, taken from its CodeBase URI with escaped characters
        /// restored; on an exception it logs and returns an empty string.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = string.Empty;
                try
                {

                    UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                    codeBase = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
                }
                catch (Exception ex)
                {
                    CDXCmnData.GetInstance().LogOut.Error(55599, "Exception in finding Return Code files! " + ex.Message, 0);
                }

                return codeBase;
            }
        }

        private void LoadXmls()
        {
            // A missing file leaves the list empty, so the next lookup tries to load again.
            if (!XmlExists())
            {
                CDXCmnData.GetInstance().LogOut.Error(1, "Invalid xml path passed as argument " + Directory.GetCurrentDirectory() + "\\" + ReturnCodesPath + " ", 0);
                return;
            }

            var settings = new XmlReaderSettings { IgnoreComments = true };

            using (var codesReader = XmlReader.Create(ReturnCodesPath, settings))
            {
                ReturnCodeXmlDocument.Load(codesReader);
            }

            if (ReturnCodeXmlDocument.DocumentElement != null)
            {
                // The leading // searches from the document root, so only ReturnCode elements
                // under Return_Codes/ReturnCodes are read; absent attributes become empty strings.
                foreach (XmlNode node in ReturnCodeXmlDocument.DocumentElement.SelectNodes("//Return_Codes/ReturnCodes/ReturnCode"))
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        var element = node as XmlElement;
                        if (element != null)
                        {
                            string code = element.GetAttribute("Code");
                            string winDiagsCode = element.GetAttribute("WinDiagsCode");
                            string description = element.GetAttribute("Description");
                            string reason = element.GetAttribute("Reason");
                            string action = element.GetAttribute("Action");
                            string severity = element.GetAttribute("Severity");
                            ReturnCodesList.Add(new ReturnCode(code, winDiagsCode, description, reason, action, severity));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first location holding the file wins, and ReturnCodesPath is rewritten so
        /// XmlReader.Create opens that copy; the current-directory check keeps the relative path as
        /// it is.
        /// </summary>
        private bool XmlExists()
        {
            // 1st try where this assembly is...
            if (File.Exists(AssemblyDirectory + "\\" + ReturnCodesPath))
            {
                CDXCmnData.GetInstance().LogOut.Dbg1(0, "Found " + AssemblyDirectory + "\\" + ReturnCodesPath, 0);
                ReturnCodesPath = AssemblyDirectory + "\\" + ReturnCodesPath;
                return true;
            }

            // 2nd try current directory...
            if (File.Exists(ReturnCodesPath))
            {
                CDXCmnData.GetInstance().LogOut.Dbg1(0, "Found " + ReturnCodesPath, 0);
                return true;
            }

            // 3rd try the parent of the current directory...
            if (File.Exists(string.Format(@"..\{0}", ReturnCodesPath)))
            {
                CDXCmnData.GetInstance().LogOut.Dbg1(0, @"Found ..\" + ReturnCodesPath, 0);
                ReturnCodesPath = string.Format(@"..\{0}", ReturnCodesPath);
                return true;
            }

            // 4th try the ReturnCodes folder at the drive root...
            if (File.Exists(string.Format(@"\ReturnCodes\{0}", ReturnCodesPath)))
            {
                CDXCmnData.GetInstance().LogOut.Dbg1(0, @"Found: \ReturnCodes\" + ReturnCodesPath, 0);
                ReturnCodesPath = string.Format(@"\ReturnCodes\{0}", ReturnCodesPath);
                return true;
            }

            CDXCmnData.GetInstance().LogOut.Error(0, "Unable to find: " + ReturnCodesPath, 0);
            return false;
        }



        /// <summary>
        /// The placeholder built here, whose Code equals the requested code, is returned when the
        /// file cannot be loaded, errorCode is null or an exception is caught, so callers checking
        /// for "-1" do not see those cases as a miss.
        /// </summary>
        public ReturnCode GetReturnForCode(string errorCode)
        {
            var returnCode = new ReturnCode(errorCode, string.Empty, "XML not found", "Cannot load xml with codes", "Fix file path", "");

            try
            {
                if (ReturnCodesList.Count == 0)
                    LoadXmls();
                if (ReturnCodesList.Count > 0 && errorCode != null)
                {
                    // If a code appears twice, the first entry in file order wins.
                    returnCode = ReturnCodesList.FirstOrDefault((codes => string.Compare(codes.Code, errorCode) == 0));

                    if (returnCode == null)
                        returnCode = new ReturnCode("-1", "", "", "", "", "");

                    CDXCmnData.GetInstance().LogOut.Dbg1(55710, string.Format("Return code found in xml: {0}", returnCode.Code), 0);
                }
            }
            catch (Exception ex)
            {
                CDXCmnData.GetInstance().LogOut.Error(555710, string.Format("Exception in {0}: {1}", MethodInfo.GetCurrentMethod().Name, ex.Message), 0);
            }

            return returnCode;
        }

        /// <summary>
        /// Reverses BuildBusinessLogicCode's layout: keeps the severity digit and the six digits
        /// after the two-character team code, e.g. "108004001" gives "1004001". Input shorter than
        /// nine characters makes Substring throw.
        /// </summary>
        public static string ParseInternalReturnCode(string returnCode)
        {
            var finalCode = "";
            var severity = returnCode.Substring(0, 1);
            finalCode = returnCode.Substring(3, 6);
            return severity + finalCode;
        }
    }
}
