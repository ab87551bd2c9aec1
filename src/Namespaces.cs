// Namespaces that the game's files import and that hold nothing those files use: declared so that the imports
// resolve.
namespace SharedCore.Util
{
}

namespace SharedCore.Attributes
{
}

namespace Extensions
{
}
