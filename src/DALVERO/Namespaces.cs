// Namespaces of the framework that files import and that hold nothing those files use: declared so that the
// imports resolve.
namespace DALVERO.Analytics
{
}

namespace DALVERO.SharedCore.Screens
{
}

namespace DALVERO.Core.Attributes
{
}

namespace DALVERO.Log
{
}
