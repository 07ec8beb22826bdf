/*
 * A plain holder for return-code details kept as strings, with CodeAsInt converting Code to a
 * number.
 */
using System;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
    public class CDXReturnCode
    {
        #region Properties
        public string Code { get; set; }

        public string Severity { get; set; }

        public string WinDiagsCode { get; set; }

        public string Description { get; set; }

        public string Reason { get; set; }

        public string Action { get; set; }
        #endregion Properties

        /// <summary>
        /// Returns -1 when Code is null, empty, not numeric or out of int range; for example "42"
        /// gives 42 and "x1" gives -1.
        /// </summary>
        public int CodeAsInt
        {
            get
            {
                int hold = -1;
                if (!string.IsNullOrEmpty(Code))
                {
                    try
                    {
                        hold = Convert.ToInt32(Code);
                    }
                    catch
                    {
                        hold = -1;
                    }
                }
                return hold;
            }
        }
    }
}
