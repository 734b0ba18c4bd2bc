using System;

using UnityEngine;
using LitJson;

namespace Msdk
{
	class MsdkUtil
	{
		public static readonly string UnityTag = "MSDK Unity";
		
		public static AndroidJavaClass androidLog = new AndroidJavaClass("com.tencent.msdk.tools.Logger");
		
//		Android的日志分为5种Log级别: 
//		a) Log.v (显示VERBOSE及以上级别的Log,最低级别) 
//		b) Log.d (显示DEBUG及以上级别的Log,调试信息) 
//		c) Log.i (显示INFO及以上级别的Log,普通信息) 
//		d) Log.w (显示WARN及以上级别的Log,警告信息) 
//		e) Log.e (显示ERROR及以上级别的Log)
            
		public static void Log (string msg)
		{
			// Logs at debug level under UnityTag. Any failure in the Java call is caught and
			// written to the Unity console, so logging does not throw to the caller.
			try{
				if (androidLog != null) {
					androidLog.CallStatic("d", UnityTag, msg);
				} else {
					Debug.LogError("Android Logger is null!");
				}

			}catch(Exception e){
				Debug.LogError(e.Message);
			}
		}
	}
}
