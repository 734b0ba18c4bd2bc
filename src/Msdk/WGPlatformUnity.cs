/*
 * Init logs the platform version to the Android logger and to Bugly. It then initializes
 * MessageCenter and passes a permission mask to the platform.
 */
using System;

using UnityEngine;
using LitJson;

namespace Msdk
{
	public class WGPlatformUnity
	{
		public WGPlatformUnity ()
		{
		}

		public void Init()
		{
			string msg = "MSDK Unity Version : " + WGPlatform.Version;

            MsdkUtil.Log(msg);
            WGPlatform.Instance.WGBuglyLog(eBuglyLogLevel.eBuglyLogLevel_D, msg);

            MessageCenter.Instance.Init();
            WGPlatform.Instance.WGSetPermission(0xFFFFFF);
            
            // Bugly setup comes last: debug mode off, log threshold set, then the exception
            // handler enabled.
            BuglyAgent.ConfigDebugMode(false);
            BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogException);
            BuglyAgent.EnableExceptionHandler();
		}
	}
}
