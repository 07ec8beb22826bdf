/*
 * Keeps one shared object per app domain, reached through GetInstance, that holds a logger, a
 * session GUID, request-history storage, two device lists and a language setting for BL classes.
 * The static field initializer builds the object once, so every caller gets the same logger and
 * lists. FamilyID and BIOSVendor are read through SMBiosHelper on first access and then cached. An
 * empty string marks a value as not yet read. The index helpers search DeviceCollection without
 * regard to case, and DefaultDataContract builds a fallback contract marked as a warning.
 */
using System;
using System.Collections.Generic;
using HP.Vision.HW.Devices;
using HP.Vision.Models.CDX;
using Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities;
using HP.Vision.Utils.Logging;
using HP.CDX.Utils.MgrTran;
using Ixvevo.Bridge.Client.SDKs.SmbiosSDK;
using System.Threading.Tasks;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL
{
    /// <summary>
    /// Facilitate sharing data between BL classes..in the same App Domain
    /// </summary>
    public class CDXCmnData
    {
        #region Statics

        /// <summary>
        /// INSTANCE is used to implement Singleton pattern
        /// </summary>
        private static CDXCmnData moduleData = new CDXCmnData();
        #endregion

        #region Fields
        /// <summary>
        /// Defaults to false and is only read or written through SkipFusionVersionCheck.
        /// </summary>
        private bool skipFusionVersionCheck;
        /// <summary>
        /// Set once in the constructor from a new GUID and exposed read-only, so it stays fixed for
        /// this instance and differs each time the app starts.
        /// </summary>
        private string sessionID;
        private string familyID;
        private string biosVendor;
        public ILogger LogOut;
        public LogItem ResultItem;
        /// <summary>
        /// Set to 1000 in the constructor. This class only stores the value and does not compare it
        /// with HistorySequencerRequests.
        /// </summary>
        public int HistorySequencerRequestsMaxCount;
        public IList<CDXDataContract> HistorySequencerRequests;
        private IDeviceList deviceScanList;
        private IDeviceList deviceCollection;
        /// <summary>
        /// Captured from TranslationManager.ActiveLanguage when the singleton is built, before the
        /// constructor body runs. Later changes to ActiveLanguage are not seen here unless Language
        /// is set.
        /// </summary>
        private string language = TranslationManager.ActiveLanguage;
        #endregion

        #region Constructors
        /// <summary>
        /// Private so that the instance in the static field is the only one. Everything set here
        /// stays fixed for the run unless a setter or log helper changes it.
        /// </summary>
        private CDXCmnData()
        {
            // Init values as they won't change while this instance of the app is running
            LogOut = new LoggerEngine("Ixvevo.Bridge.Client.BusinessLogic.CommonBL", UtilitiesHelper.LogFileNamePath(), RtnCdCDXBLCmn.Code);
            LogOut.SetLogSeverity(-1);
            ResultItem = new LogItem();
            HistorySequencerRequests = new List<CDXDataContract>();
            deviceScanList = new DeviceList();
            deviceCollection = new DeviceList();
            HistorySequencerRequestsMaxCount = 1000;
            sessionID = Guid.NewGuid().ToString();
            // These empty strings make FamilyID and BIOSVendor do their first SMBIOS read.
            familyID = string.Empty;
            biosVendor = string.Empty;   
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Always returns the same instance, which is created when the class is first initialized.
        /// </summary>
        public static CDXCmnData GetInstance()
        {
            return moduleData;
        }
        #endregion

        #region Properties

        public string SessionID
        {
            get { return sessionID; }
        }

        public string FamilyID
        {
            get
            {
                // Lazy read: the first access calls GetFamilyID and caches the result. If that
                // read throws or finds no strings, the field stays empty and the next access tries
                // again.
                if (familyID == string.Empty)
                {
                    familyID = GetFamilyID();
                }
                return familyID;
            }
        }

        public string BIOSVendor
        {
            get
            {
                // Same lazy pattern as FamilyID: an empty string means the vendor has not been
                // read yet, or the last read gave nothing.
                if (biosVendor == string.Empty)
                {
                    biosVendor = GetBIOSVendor();
                }
                return biosVendor;
            }
        }

        public string Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }

        public bool SkipFusionVersionCheck
        {
            get
            {
                return skipFusionVersionCheck;
            }
            set
            {
                skipFusionVersionCheck = value;
            }
        }

        public IDeviceList DeviceScanList
        {
            get { return deviceScanList; }
            // A null can be assigned here; the index helpers treat a null DeviceCollection as
            // having no matches.
            set { deviceScanList = value; }
        }

        public IDeviceList DeviceCollection
        {
            get { return deviceCollection; }
            // The Find helpers below search this list. Replacing it changes which indices they
            // return, and a null gives -1 or a null array.
            set { deviceCollection = value; }
        }

        #endregion

        #region Log Helper Methods

        public string GetLogFileName()
        {
            return LogOut.GetLogFileName();
        }
        public int SystemSeverityLevel()
        {
            return (int)LogOut.SystemSeverityLevel();
        }
        public void SetLogFileName(string inComing)
        {
            LogOut.SetLogFileName(inComing);
        }
        public void SetLogSeverity(int inComing)
        {
            LogOut.SetLogSeverity(inComing);
        }

        #endregion

        /// <summary>
        /// Turns a numeric return-code string into an int and returns -1 when the text is empty,
        /// not numeric or out of range. For example "123" gives 123, "abc" throws FormatException
        /// and gives -1, and "99999999999" throws OverflowException and gives -1.
        /// </summary>
        public int ConvertLogReturnCodeToInt(string incoming)
        {
            int hold = -1;
            // A null input passes this check, and Convert.ToInt32 turns a null string into 0
            // rather than -1.
            if (incoming != string.Empty)
            {
                try
                {
                    hold = Convert.ToInt32(incoming);
                }
                catch
                {
                    hold = -1;
                }
            }

            return hold;
        }
        /// <summary>
        /// Looks up by the device's DeviceInstanceID, so it follows the rules of
        /// FindIndexInDeviceCollection, including the empty-ID case.
        /// </summary>
        internal int FindIndexInDeviceCollectionByDevice(IDeviceItem device)
        {
            return FindIndexInDeviceCollection(device.DeviceInstanceID);
        }
        /// <summary>
        /// Returns every index whose DeviceID matches deviceID without regard to case, in ascending
        /// order. It returns null, not an empty array, when nothing matches or the collection is
        /// null. For example, DeviceIDs [A, b, A] searched with "a" give [0, 2].
        /// </summary>
        internal int[] FindIndicesInDeviceCollection(string deviceID)
        {
            int counter = 0;
            int[] hold = null;
            int[] foldUp = null;
            int newCounter = 0;
            if (deviceCollection != null)
            {
                while (counter < deviceCollection.Count)
                {
                    if (deviceCollection[counter].DeviceID.ToLower() == deviceID.ToLower())
                    {
                        newCounter++;
                        // Each match allocates an array one slot longer. The loop copies the
                        // earlier indices from hold into every slot but the last (newCounter - i >
                        // 1) and writes the current index into the last slot. On the second match
                        // in the example, foldUp[0] = hold[0] = 0 and foldUp[1] = 2.
                        foldUp = new int[newCounter];
                        for(int i = 0; i<newCounter;i++)
                        {
                            if (newCounter - i > 1)
                            {
                                foldUp[i] = hold[i];
                            }
                            else
                            {
                                foldUp[i] = counter;
                            }
                        }
                        hold = foldUp;
                        counter++;
                    }
                    else
                    {
                        counter++;
                    }
                }         
            }

            return hold;
        }

        /// <summary>
        /// Returns the first index whose DeviceInstanceID matches without regard to case, or -1
        /// when the collection is null or has no match.
        /// </summary>
        internal int FindIndexInDeviceCollection(string deviceInstanceID)
        {
            int hold = -1;
            if (deviceCollection != null)
            {
                hold = 0;
                bool found = false;
                while (!found && hold < deviceCollection.Count)
                {
                    // An empty deviceInstanceID matches the first entry, so it returns 0 for a
                    // non-empty collection and -1 for an empty one.
                    if (deviceInstanceID == string.Empty || deviceCollection[hold].DeviceInstanceID.ToLower() == deviceInstanceID.ToLower())
                    {
                        found = true;
                    }
                    else
                    {
                        hold++;
                    }
                }
                // The loop leaves hold equal to Count when nothing matched, so it is reset to the
                // not-found value.
                if (!found)
                {
                    hold = -1;
                }
            }

            return hold;
        }

        /// <summary>
        /// Reads the family name through SMBiosHelper.ReadString and returns its first string, or
        /// an empty string when the list is empty or any exception is thrown. Static, but it logs
        /// through GetInstance(), which already exists because only the FamilyID getter calls it.
        /// </summary>
        private static string GetFamilyID()
        {
            string hold = string.Empty;
            try
            {
                GetInstance().LogOut.Dbg2(0, "Calling SMBiosHelper Readstring in GetFamilyID()", 0);
                List<string> FamilyIDResult = new List<string>();
                // Task.Run puts the async read on a thread-pool thread, and
                // GetAwaiter().GetResult() blocks the caller until it finishes, so the property
                // getter stays synchronous. Exceptions from the read come out here unwrapped and
                // reach the catch below.
                Task.Run(async () =>
                {
                    FamilyIDResult = await SMBiosHelper.ReadString(1, Constants.FAMILY_NAME_INDEX);
                })
                .GetAwaiter()
                .GetResult();
                GetInstance().LogOut.Dbg2(0, "SMBiosHelper Readstring Complete in GetFamilyID()", 0);
                // Only the first string in the result is used; any further strings are ignored.
                if ((FamilyIDResult.Count) != 0)
                {
                    GetInstance().LogOut.Dbg2(0, "FamilyIDResult = " + FamilyIDResult[0], 0);
                    hold = (FamilyIDResult[0]);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the method returns an empty string, so the FamilyID
                // getter will call this method again on its next access.
                GetInstance().LogOut.Error(0, "Exception found attempting to GetFamilyID: " + ex.Message, 0);
                hold = string.Empty;
            }
            return hold;
        }

        /// <summary>
        /// Same steps as GetFamilyID but with the vendor index and a different first argument. On
        /// any exception it logs and returns an empty string.
        /// </summary>
        private static string GetBIOSVendor()
        {
            string hold = string.Empty;
            try
            {
                GetInstance().LogOut.Dbg2(0, "Calling SMBiosHelper Readstring in GetBIOSVendor()", 0);
                List<string> BIOSVendorNameResult = new List<string>();
                Task.Run(async () =>
                {
                    BIOSVendorNameResult = await SMBiosHelper.ReadString(0, Constants.BIOS_VENDOR_INDEX);
                })
                .GetAwaiter()
                .GetResult();
                GetInstance().LogOut.Dbg2(0, "SMBiosHelper Readstring Complete in GetBIOSVendor()", 0);
                if ((BIOSVendorNameResult.Count) != 0)
                {
                    GetInstance().LogOut.Dbg2(0, "BIOSVendorNameResult = " + BIOSVendorNameResult[0], 0);
                    hold = (BIOSVendorNameResult[0]);
                }
            }
            catch (Exception ex)
            {
                GetInstance().LogOut.Error(0, "Exception found attempting to GetBIOSVendor: " + ex.Message, 0);
                hold = string.Empty;
            }
            return hold;
        }

        /// <summary>
        /// Builds a fresh placeholder contract each time it is called, with warning severity,
        /// Fail/Cancel outcome, a fixed task ID and name, and the current UTC timestamp. The full
        /// ReturnCode comes from the logger combining Warn with the local code.
        /// </summary>
        public CDXDataContract DefaultDataContract()
        {
            int tmpRtnCd = 0x088B76;
            return new CDXDataContract
            {
                CoreData =
                {
                    ReturnCode = LogOut.ConvertSeverityAndRtnCodeToFullReturnCode(LogSeverity.Warn, tmpRtnCd),
                    ReturnMessage = "Data EMPTY! Default contract returned.",
                    TaskID = "{C22463F8-682F-4699-91C4-52E238BF9C8F}",
                    TaskName = "DEFAULT",
                    TaskVersion = "0.1.1.1",
                    Result = "Fail",
                    Status = "Cancel",
                    TimeStamp = UtilitiesHelper.GetUTCNowTimeString()
                }
            };
        }
    }
}
