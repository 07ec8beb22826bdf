/*
 * Holds a decoded warranty (failure) ID as plain fields: a serial number, a failure code, two
 * dates split into year, month and day, a version and a checksum.
 */
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL.Utilities
{
  /// <summary>
  /// Structure to store warranty (failure) ID information.
  /// </summary>
  public struct WarrantyIDDecodedInformation
  {
    public string SerialNumberString;
    public int FailureCode;
    public int WSDYear;
    public int WSDMonth;
    public int WSDDay;
    public int TDYear;
    public int TDMonth;
    public int TDDay;
    public int Ver;
    public int Checksum;

    public WarrantyIDDecodedInformation(string serialNumber, int failureCode, int wsdYear, int wsdMonth, int wsdDay, int tdYear, int tdMonth, int tdDay, int ver)
    {
      SerialNumberString = serialNumber;
      FailureCode = failureCode;
      WSDYear = wsdYear;
      WSDMonth = wsdMonth;
      WSDDay = wsdDay;
      TDYear = tdYear;
      TDMonth = tdMonth;
      TDDay = tdDay;
      Ver = ver;
      // A struct constructor must assign every field, so Checksum, which has no parameter, is set
      // to 0 here.
      Checksum = 0;
    }
  }
}
