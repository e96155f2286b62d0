// Stand-in for the maker's licence provider (LicenseHost): it grants no licence, so LicenseManager.Validate throws LicenseException.
using System;
using System.ComponentModel;

namespace Launcher
{
    public class LicenseHost : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return null;
        }
    }
}
