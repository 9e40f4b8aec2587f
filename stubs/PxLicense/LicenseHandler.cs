// Stand-in for the maker's licence library (not served by any registry): no licence server is
// reachable, so every query is refused and the licence is always Demo. Nothing changes that.
namespace PxLicense
{
    public static class LicenseHandler
    {
        public static global::Util.OblatoLicenseType LicenseType => global::Util.OblatoLicenseType.Demo;
    }
}
