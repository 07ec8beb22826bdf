using TempConsts = Ixvevo.Bridge.Client.BusinessLogic.CommonBL.TempConsts;

namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL
{
    class DerivedDiagnosticPackage : BaseDiagnosticPackage
    {
        internal DerivedDiagnosticPackage()
        {
            this.Name = "Derived";
        }
    }
}
