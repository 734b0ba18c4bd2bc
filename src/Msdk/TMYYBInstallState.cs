namespace Msdk
{
	/// <summary>
	/// 应用宝支付安装状态码
	/// </summary>
	public class TMYYBInstallState
	{
		///已安装并且低于支付组件需要的最低版本
		public const int LOWWER_VERSION_INSTALLED = 2;
		///未安装应用宝
		public const int UN_INSTALLED = 1;
		///已安装最新版本
		public const int ALREADY_INSTALLED = 0;

		/// <summary>
		/// 0 means installed and current; 1 and 2 need an install or update.
		/// </summary>
		public TMYYBInstallState ()
		{
		}
	}
}
