/*
 * Contract entry results: ResultContractBllModel lists ContractBllModel items, each holding
 * contract, entry and user ids as strings.
 */
using System.Collections.Generic;

namespace StockPC.Models.Result
{
	public class ResultContractBllModel
	{
		public int code { get; set; }

		public List<ContractBllModel> data { get; set; }

		public int errorCode { get; set; }

		public string message { get; set; }

		public string serialNum { get; set; }
	}
	public class ContractBllModel
	{
		public string contractId { get; set; }

		public string id { get; set; }

		public string userId { get; set; }
	}

	/// <summary>
	/// Differs only in that data holds one ContractBllModel instead of a list.
	/// </summary>
	public class ResultContractBllModel1
	{
		public int code { get; set; }

		public ContractBllModel data { get; set; }

		public int errorCode { get; set; }

		public string message { get; set; }

		public string serialNum { get; set; }
	}

}
