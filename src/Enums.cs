/*
 * Contains a single method that builds a DerivedDiagnosticPackage and reads its Name.
 */
namespace Ixvevo.Bridge.Client.BusinessLogic.CommonBL
{
    class Enums
    {
        internal void doSomething()
        {
            var p = new DerivedDiagnosticPackage();
            var s = p.Name;
        }
    }
}
