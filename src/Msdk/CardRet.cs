/*
 * Holds a card-authorization callback result as a CallbackRet plus an open id, a card list string
 * and key-value extras. ParseJson maps JSON onto it with LitJson. If mapping throws, it logs the
 * error and returns a new instance with empty fields. ToString appends these fields after the base
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using LitJson;

namespace Msdk
{
	/// <summary>
	/// 微信授权卡券返回结果
	/// </summary>
	public class CardRet:CallbackRet
	{
		public string open_id = System.String.Empty;
		public string wx_card_list = System.String.Empty;
		/// <summary>
		/// Starts as an empty list, so ToString adds no extra lines when no pairs were mapped.
		/// </summary>
		public List<KVPair> extInfo = new List<KVPair>();
		
		public CardRet ()
		{
		}
		
		/// <summary>
		/// Each underscore property reads and writes its same-named field directly, with no checks.
		/// </summary>
		public string _open_id{
			get{ return open_id;}
			set{ open_id = value;}
		}
		
		public string _wx_card_list{
			get{ return wx_card_list;}
			set{ wx_card_list = value;}
		}
		
		public List<KVPair> _extInfo{
			get{ return extInfo;}
			set{ extInfo = value;}
		}
		
		public static CardRet ParseJson (string json)
		{
			try {
				return JsonMapper.ToObject<CardRet> (json);
			} catch (Exception e) {
				// The error is only logged, so callers get an empty result they cannot tell apart
				// from a real one.
				Debug.Log ("errro:" + e.Message+"\n"+e.StackTrace);
			}
			return new CardRet ();
		}
		
		public override string ToString ()
		{
			StringBuilder str = new StringBuilder (base.ToString ());
			str.AppendLine ("openid:" + open_id);
			str.AppendLine ("wxCardList:" + wx_card_list);
			// One line per pair, in list order.
			foreach (KVPair item in extInfo) {
				str.AppendLine (item.ToString ());
			}
			return str.ToString ();
		}
	}
}
