namespace StockPC.Models.Request
{
	/// <summary>
	/// Request login model.登录请求数据基类
	/// </summary>
	public class RequestLoginModel
	{
		/// <summary>
		/// Gets or sets the code.请求接口
		/// </summary>
		public int code { get; set; }

		/// <summary>
		/// Gets or sets the data.请求数据
		/// </summary>
		public LoginDataModel data { get; set; }

		/// <summary>
		/// Gets or sets the serial number, 包系列.
		/// </summary>
		public string serialNum { get; set; }
	}

	/// <summary>
	/// Login data model.请求登录数据信息实体
	/// </summary>
	public class LoginDataModel
	{
		/// <summary>
		/// Gets or sets the mac address.请求时必须固定才能唯一标识的客户唯一mac字符串
		/// </summary>
		public string macAddress { get; set; }

		/// <summary>
		/// Gets or sets the password.登录密码
		/// </summary>
		public string password { get; set; }

		/// <summary>
		/// Gets or sets the resource.客户来源 ，pc,android,ios,h5
		/// </summary>
		public int resource { get; set; }

		/// <summary>
		/// Gets or sets the name of the user.登录名
		/// </summary>
		public string userName { get; set; }
	}
}
