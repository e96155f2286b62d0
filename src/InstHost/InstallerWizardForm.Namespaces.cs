// Namespaces the wizard's files import (using lines) but take nothing from.
namespace InstClasses
{
}

namespace InstallerForms.BuiltInControls
{
}

namespace InstGlobal.InstSoft
{
}

namespace GlobalUtils
{
}
