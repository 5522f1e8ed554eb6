// Namespaces that src/ names in usings but that hold no other type.
namespace ACE.Monetization { internal static class NamespaceMarker { } }
namespace ACE.Storage { internal static class NamespaceMarker { } }
namespace ACE.Utilities { internal static class NamespaceMarker { } }
namespace ACE.UI.Animation { internal static class NamespaceMarker { } }

namespace ACE.Application
{
	public delegate void OnPress(bool isPressed);
	public delegate void OnDrag(UnityEngine.Vector2 delta);
}
