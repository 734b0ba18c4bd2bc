/*
 * Carries a real-name authentication result: a CallbackRet plus an integer errorCode, built from
 * JSON by ParseJson. A failed mapping is logged and replaced by a new instance. Its errorCode
 * defaults to 0, which the code list above reads as unknown.
 */
using System;
using System.Text;

using UnityEngine;
using LitJson;

namespace Msdk
{
	/// <summary>
	/// 实名认证返回结果
	/// </summary>
	public class RealNameAuthRet:CallbackRet
	{
		public RealNameAuthRet ()
		{
		}
		
		///实名认证错误码（0:未知;1:参数错误;2:系统错误;3:无对应渠道的实名认证;4:走ios实名认证的逻辑;5:当前渠道正在实名认证,请稍后重试;6:账号验证未通过;7:未实名;8:已经实名过;9:取消）
		public int errorCode;
		
		public int _errorCode{
			get{ return errorCode;}
			set{ errorCode = value;}
		}
		
		public static RealNameAuthRet ParseJson (string json)
		{
			try {
				return JsonMapper.ToObject<RealNameAuthRet> (json);
			} catch (Exception e) {
				Debug.Log ("errro:" + e.Message+"\n"+e.StackTrace);
			}
			return new RealNameAuthRet ();
		}
		
		public override string ToString ()
		{
			StringBuilder str = new StringBuilder (base.ToString ());
			str.AppendLine ("errorCode:" + errorCode);
			return str.ToString ();
		}
	}
}
