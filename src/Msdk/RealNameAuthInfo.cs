using UnityEngine;
using LitJson;

namespace Msdk
{
	/// <summary>
	/// 实名认证信息
	/// </summary>
	public class RealNameAuthInfo
	{
		/// <summary>
		/// Properties start at their defaults until set: the strings are null and provinceID is
		/// zero.
		/// </summary>
		public RealNameAuthInfo ()
		{
		}
		
		/// <summary>
		/// 姓名
		/// </summary>
		/// <value>The name.</value>
		public string name{
			get;
			set;
		}
		/// <summary>
		/// 识别码类型
		/// </summary>
		/// <value>The type of the identity.</value>
		public eIDType identityType{
			get;
			set;
		}
		/// <summary>
		/// 识别号码
		/// </summary>
		/// <value>The identity number.</value>
		public string identityNum{
			get;
			set;
		}
		/// <summary>
		/// 省份Id
		/// </summary>
		/// <value>The province I.</value>
		public int provinceID{
			get;
			set;
		}
		/// <summary>
		/// 城市名称
		/// </summary>
		/// <value>The city.</value>
		public string city{
			get;
			set;
		}
	}
}
