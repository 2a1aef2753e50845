// Stands in for the namespaces UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems (imported, never used).
namespace UnityEngine.UI
{
	internal class Placeholder { }
}

namespace UnityEngine.Events
{
	internal class Placeholder { }
}

namespace UnityEngine.EventSystems
{
	internal class Placeholder { }
}
