/*
 * Holds the decoded fields of a pass ID and normalizes the diagnostic version to exactly four
 * dot-separated parts. The string form and the array form are kept in step both when the value is
 * set in the constructor and when it is set through the DiagsVersion setter.
 */
using System;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    /// <summary>
    /// Structure to store Pass ID information.
    /// </summary>
    public struct PassIDDecodedInformation
    {
        public int TestID;
        public int TestType;
        private string diagVersion;
        private string[] diagVersionArray;                       //diag version   
        public string DiagsType;
        public int Year;
        public int Month;
        public int Day;
        public string Description;


        /// <summary>
        /// Every field is assigned before SetDiagVersionArray runs, because a struct constructor
        /// cannot call an instance method until all fields are definitely assigned.
        /// </summary>
        public PassIDDecodedInformation(int year, int month, int day, int testID, int testType, string diagsVersion, string diagsType)
        {
            TestID = testID;
            TestType = testType;
            diagVersion = diagsVersion;
            diagVersionArray = new string[4];
            DiagsType = diagsType;
            Year = year;
            Month = month;
            Day = day;
            Description = "";
            SetDiagVersionArray();
        }

        /// <summary>
        /// Sets the diag version array in case of missing digits
        /// </summary>
        private void SetDiagVersionArray()
        {
            if (diagVersion == string.Empty)
            {
                diagVersion = "1.0.0.0";
            }
            string[] diagVersionSplitArr = diagVersion.Split('.');
            string diagVersionTemp = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                if (i < diagVersionSplitArr.Length)
                {
                    diagVersionArray[i] = diagVersionSplitArr[i];
                }
                else
                {
                    diagVersionArray[i] = "0";         //initializing missing test versions
                }
                diagVersionTemp += diagVersionArray[i];   //formatting to proper order for PassID construction
                if (i < 3)
                {
                    diagVersionTemp += ".";
                }
            }

            // The loop always adds three dots, so this branch is always taken and the stored
            // version is replaced by its four-part form.
            if (diagVersionTemp != string.Empty)
            {
                diagVersion = diagVersionTemp;
                CDXCmnData.GetInstance().LogOut.Dbg2(55999, "PassID version number:" + diagVersion.ToString());
            }

        }

        public string DiagsVersion
        {
            get { return diagVersion; }
            set
            {
                diagVersion = value;
                // A fresh array is created, so an array obtained earlier from DiagsVersionArray
                // keeps the old parts.
                diagVersionArray = new string[4];
                SetDiagVersionArray();
            }
        }

        public string[] DiagsVersionArray
        {
            get { return diagVersionArray; }
        }

    }
}
