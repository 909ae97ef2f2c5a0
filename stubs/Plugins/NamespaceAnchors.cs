// Stand-in for namespaces the scripts import but take nothing from: UnityEngine.UI (Unity UI),
// DG.Tweening (DOTween) and jsonspace. Each holds one internal class so that the `using` compiles.

namespace UnityEngine.UI
{
	internal static class NamespaceAnchor {}
}

namespace DG.Tweening
{
	internal static class NamespaceAnchor {}
}

namespace jsonspace
{
	internal static class NamespaceAnchor {}
}
