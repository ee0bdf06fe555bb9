// Stand-ins for libraries that src/ only names in `using` lines and never calls (they can't be had here):
// DOTween, I2 Localization, BestHTTP, Anti-Cheat Toolkit, ootii Messages, MiniJSON, the in-house
// IDHighScoreSystem, and the UnityEngine.Events/Audio/Assertions namespaces. A namespace exists for another
// assembly only through a type in it, so each holds one internal placeholder type that nothing uses.

namespace DG.Tweening
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace I2.Loc
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace BestHTTP
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace BestHTTP.JSON
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace com.ootii.Messages
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace MiniJSON
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace IDHighScoreSystem
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.Events
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.Audio
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.Assertions
{
	internal static class NamespacePlaceholder
	{
	}
}
