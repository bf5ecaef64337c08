// The maker's logging: messages tagged with the object that logs them, written through UnityEngine.Debug.
using UnityEngine;

public static class LogE
{
	public static void Log(object context, params object[] messages)
	{
		Debug.Log(Format(context, messages));
	}

	public static void Error(object context, params object[] messages)
	{
		Debug.LogError(Format(context, messages));
	}

	/// <summary>
	/// The arguments are formatted into one string before logging, so they are not joined by
	/// spaces.
	/// </summary>
	public static void MessageFormat(object context, string format, params object[] args)
	{
		Log(context, string.Format(format, args));
	}

	public static void ErrorFormat(object context, string format, params object[] args)
	{
		Error(context, string.Format(format, args));
	}

	static string Format(object context, object[] messages)
	{
		// The tag is the runtime type name of the context, or empty for a null context.
		string name = context == null ? "" : context.GetType().Name;
		// For example, Error(this, "No prefab to spawn at", path) from PoolManager logs
		// "[PoolManager] No prefab to spawn at" followed by the path.
		return "[" + name + "] " + string.Join(" ", messages);
	}
}
