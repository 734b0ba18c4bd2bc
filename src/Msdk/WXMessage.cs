/*
 * Defines WeChat message nodes in two families, type infos and buttons. Each base holds a type
 * string that every subclass constructor overwrites with its own class name. Two classes hold int
 * constants for notice display mode and content type. Constructors set string properties to empty
 * rather than null.
 */
namespace Msdk
{
	/// <summary>
	/// 微信MessageTypeInfo抽象节点
	/// </summary>
	public class WXMessageTypeInfo
	{
		public WXMessageTypeInfo ()
		{
			type = string.Empty;
		}
		
		public string type {
			get;
			set;
		}
	}
	/// <summary>
	/// 微信分享图片消息节点
	/// </summary>
	public class TypeInfoImage:WXMessageTypeInfo
	{
		public TypeInfoImage ()
		{
			// The type value matches the class name, so a node's kind can be read from it.
			type = "TypeInfoImage";
			pictureUrl = string.Empty;
		}
		
		public string pictureUrl {
			get;
			set;
		}

		/// <summary>
		/// The constructor leaves height and width unset, so both stay 0 until assigned.
		/// </summary>
		public int height {
			get;
			set;
		}
		public int width {
			get;
			set;
		}
	}
	/// <summary>
	/// 微信链接消息节点
	/// </summary>
	public class TypeInfoLink: WXMessageTypeInfo
	{
		public TypeInfoLink ()
		{
			type = "TypeInfoLink";
			pictureUrl = string.Empty;
			targetUrl = string.Empty;
		}
		
		public string pictureUrl {
			get;
			set;
		}

		public string targetUrl {
			get;
			set;
		}
	}
	/// <summary>
	/// 微信文本消息节点
	/// </summary>
	public class TypeInfoText: WXMessageTypeInfo
	{
		public TypeInfoText ()
		{
			// Adds no fields; only its type value sets it apart from the base node.
			type = "TypeInfoText";
		}
	}
	
	/// <summary>
	/// 微信查询分享结果Button抽象类
	/// </summary>
	public class WXMessageButton
	{
		public WXMessageButton ()
		{
			type = string.Empty;
		}
		
		public string type {
			get;
			set;
		}
	}
	/// <summary>
	/// 指向游戏的Button
	/// </summary>
	public class ButtonApp: WXMessageButton
	{
		public ButtonApp ()
		{
			// Same pattern as the type-info nodes: the class name goes in type, and the strings
			// start empty.
			type = "ButtonApp";
			name = string.Empty;
			messageExt = string.Empty;
		}
		
		public string name {
			get;
			set;
		}

		public string messageExt {
			get;
			set;
		}
	}
	/// <summary>
	/// 微信点击查询分享结果后跳转的页面节点
	/// </summary>
	public class ButtonWebview: WXMessageButton
	{
		public ButtonWebview ()
		{
			// Same pattern as ButtonApp, with webViewUrl in place of messageExt.
			type = "ButtonWebview";
			name = string.Empty;
			webViewUrl = string.Empty;
		}
		
		public string name {
			get;
			set;
		}

		public string webViewUrl {
			get;
			set;
		}
	}

	/// <summary>
	/// 微信通知展示方式
	/// </summary>
	public class eMSG_NOTICETYPE
	{
		///Alert消息
		public const int eMSG_NOTICETYPE_ALERT = 0;
		///滚动消息
		public const int eMSG_NOTICETYPE_SCROLL = 1;
		/// /Alert和滚动都会展示
		public const int eMSG_NOTICETYPE_ALL = 2;
		
		/// <summary>
		/// Holds only constants; an instance carries nothing extra.
		/// </summary>
		public eMSG_NOTICETYPE ()
		{
		}
	}

	/// <summary>
	/// 微信推送消息类型说明
	/// </summary>
	public class eMSG_CONTENTTYPE
	{
		///文本Alert/滚动消息
		public const int eMSG_CONTENTTYPE_TEXT = 0;
		///图文Alert消息
		public const int eMSG_CONTENTTYPE_IMAGE = 1;
		///图文滚动消息
		public const int eMSG_CONTENTTYPE_WEB = 2;
		
		/// <summary>
		/// Holds only constants, like eMSG_NOTICETYPE, and the two classes' values overlap (0 to
		/// 2).
		/// </summary>
		public eMSG_CONTENTTYPE ()
		{
		}
	}

}
