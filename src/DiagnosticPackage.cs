/*
 * Package type that sets its Name to "Derived" when it is built.
 */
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
