/*
 * Holds one return code record: a code string plus its diagnostics code, description, severity,
 * reason and action text. It can be built from loose strings, copied from another ReturnCode, or
 * converted from a CDXReturnCode.
 */
using System;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities.ReturnCodes
{
  public class ReturnCode
  {
    public string Code { get; set; }
    /// <summary>
    /// Parses Code on every read. It yields -1 when Code is null, empty, not numeric or outside the
    /// Int32 range, so a stored "-1" cannot be told apart from a parse failure.
    /// </summary>
    public int CodeAsInt
    {
      get
      {
        int retVal = -1;

        if (!string.IsNullOrEmpty(Code))
        {
          try
          {
            retVal = Convert.ToInt32(Code);
          }
          catch
          {
            retVal = -1;
          }
        }
        return retVal;
      }
    }
    public string WinDiagsCode { get; set; }
    public string ErrorDescription { get; set; }
    public string Severity { get; set; }
    public string ErrorReason { get; set; }
    public string ErrorAction { get; set; }

    /// <summary>
    /// If the source is null, nothing is copied and every property stays null.
    /// </summary>
    public ReturnCode(ReturnCode inComing)
    {
      if (inComing != null)
      {
        Code = inComing.Code;
        ErrorDescription = inComing.ErrorDescription;
        ErrorReason = inComing.ErrorReason;
        ErrorAction = inComing.ErrorAction;
        WinDiagsCode = inComing.WinDiagsCode;
        Severity = inComing.Severity;
      }
    }

    /// <summary>
    /// Only errorCode is required; any text that is left out becomes an empty string rather than
    /// null.
    /// </summary>
    public ReturnCode (string errorCode, string winDiagsCode="", string errorDescription="", string errorReason="", string errorAction="", string severity="")
    {
      Code = errorCode;
      ErrorDescription = errorDescription;
      ErrorReason = errorReason;
      ErrorAction = errorAction;
      WinDiagsCode = winDiagsCode;
      Severity = severity;
    }

    /// <summary>
    /// Maps the CDX field names onto this class's names; cdxCode is dereferenced directly, so it
    /// must not be null.
    /// </summary>
    public ReturnCode (CDXReturnCode cdxCode)
    {
      Code = cdxCode.Code;
      ErrorDescription = cdxCode.Description;
      ErrorReason = cdxCode.Reason;
      ErrorAction = cdxCode.Action;
      WinDiagsCode = cdxCode.WinDiagsCode;
      Severity = cdxCode.Severity;
    }
  }
}
