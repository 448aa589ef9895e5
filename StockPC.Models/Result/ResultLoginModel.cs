namespace StockPC.Models.Result
{
	/// <summary>
	/// 登录返回结果
	/// </summary>
	public class ResultLoginModel
	{
		/// <summary>
		/// 登录返回码
		/// </summary>
		public int code { get; set; }
		/// <summary>
		/// 登录返回数据
		/// </summary>
		public LoginModel data { get; set; }
		/// <summary>
		/// 剩余请求次数(超过次数冻结账户)
		/// </summary>
		public int errorCode { get; set; }
		/// <summary>
		/// 登录返回信息
		/// </summary>
		public string message { get; set; }
		/// <summary>
		/// 包体序列
		/// </summary>
		public string serialNum { get; set; }
	}

	/// <summary>
	/// 登录返回的数据结果
	/// </summary>
	public class LoginModel
	{
		/// <summary>
		/// 登录返回唯一标注客户端mac地址字符串
		/// </summary>
		public string macAddress { get; set; }
		/// <summary>
		/// 客户手机号
		/// </summary>
		public string mobile { get; set; }
		/// <summary>
		/// 客户昵称
		/// </summary>
		public string nickName { get; set; }
		/// <summary>
		/// 客户归属
		/// </summary>
		public string parentId { get; set; }
		/// <summary>
		/// 登录来源，来自于哪个客户端，pc/h5/ios/android
		/// </summary>
		public int resource { get; set; }
		/// <summary>
		/// TOKEN字符串
		/// </summary>
		public string token { get; set; }
		/// <summary>
		/// 用户UUID
		/// </summary>
		public string userId { get; set; }
		/// <summary>
		/// 登录名
		/// </summary>
		public string userName { get; set; }
	}
}
