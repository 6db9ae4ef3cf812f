namespace Kanga.ServerExpressions
{
}

namespace Kanga.UnityExpressions
{
}
