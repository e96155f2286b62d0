// Namespaces the files import (using lines) but take nothing from.
namespace InstGlobal
{
}

namespace Instructions.Global
{
}

namespace ProductInformation
{
}
