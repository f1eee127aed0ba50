// Stand-in for DG.Tweening (DOTween) and UnityEngine.Rendering: imported by src/ but nothing in them is
// called; a namespace needs one type to exist in this assembly.
namespace DG.Tweening { internal static class TweeningPlaceholder { } }
namespace UnityEngine.Rendering { internal static class RenderingPlaceholder { } }
