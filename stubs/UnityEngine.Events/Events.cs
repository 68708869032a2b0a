// Part of the Unity engine stand-in: the UnityEngine.Events namespace, which the project names in a using and calls nothing from.
namespace UnityEngine.Events
{
	// An empty namespace is not written into the assembly; this keeps it there.
	static class Namespace
	{
	}
}
