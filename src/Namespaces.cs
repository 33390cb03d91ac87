// Namespaces that files of src/ import with `using` and that hold nothing src/ uses.
namespace Normetix
{
}

namespace MessageInfo.Send
{
}

namespace GameDataNamespace
{
}

namespace IFactory
{
}
