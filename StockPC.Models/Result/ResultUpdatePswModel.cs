namespace StockPC.Models.Result
{
	/// <summary>
	/// 修改密码返回结果
	/// </summary>
	public class ResultUpdatePswModel
	{
		/// <summary>
		/// 返回码
		/// </summary>
		public int code { get; set; }
		/// <summary>
		/// 返回数据
		/// </summary>
		public PassWordModel data { get; set; }
		/// <summary>
		/// Has no description, unlike ResultLoginModel. Its meaning here is not defined by this
		/// class.
		/// </summary>
		public int errorCode { get; set; }
		/// <summary>
		/// 返回信息
		/// </summary>
		public string message { get; set; }
		/// <summary>
		/// 包体序列
		/// </summary>
		public string serialNum { get; set; }
	}

	/// <summary>
	/// 密码返回的数据结果
	/// </summary>
	public class PassWordModel
	{
		/// <summary>
		/// 新密码
		/// </summary>
		public string newPassword { get; set; }
		/// <summary>
		/// 旧密码
		/// </summary>
		public string oldPassword { get; set; }
		/// <summary>
		/// 用户唯一编号
		/// </summary>
		public string userId { get; set; }
	}
}
