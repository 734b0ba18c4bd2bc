// Stand-in for the Bugly crash-report agent: takes its settings and reports nothing.

public enum LogSeverity
{
	Log,
	LogDebug,
	LogInfo,
	LogWarning,
	LogAssert,
	LogError,
	LogException,
}

public static class BuglyAgent
{
	public static void ConfigDebugMode(bool enable)
	{
	}

	public static void ConfigAutoReportLogLevel(LogSeverity level)
	{
	}

	public static void EnableExceptionHandler()
	{
	}
}
