/*
 * Keeps a user's VIP transaction logs and lets callers split them by IsProcessed, mark them all
 * processed, and total their Value.
 */
using System;
using System.Collections.Generic;

namespace XiuZhen.Data
{
	[Serializable]
	public class VipPlayer
	{
		[Savable]
		public string UserName;
		[Savable]
		public bool IsProcessed;
		[Savable]
		public List<VipTransactionLog> TransactionLogs;

		public VipPlayer() : this(string.Empty) { }

		public VipPlayer(string userName)
		{
			UserName = userName;
			TransactionLogs = new List<VipTransactionLog>();
		}

		public List<VipTransactionLog> GetProcessedTransactionLogs()
		{
			// Returns a new list holding the logs already marked processed; changing that list
			// does not change TransactionLogs.
			var unProcessedTransaction = new List<VipTransactionLog>();
			foreach (var item in TransactionLogs)
			{
				if (item.IsProcessed)
					unProcessedTransaction.Add(item);
			}

			return unProcessedTransaction;
		}

		public List<VipTransactionLog> GetUnprocessedTransactionLogs()
		{
			var unProcessedTransaction = new List<VipTransactionLog>();
			foreach (var item in TransactionLogs)
			{
				if (!item.IsProcessed)
					unProcessedTransaction.Add(item);
			}

			return unProcessedTransaction;
		}

		public void ProcessAllTransactionLogs()
		{
			foreach (var item in TransactionLogs)
			{
				// Marks the logs in place, so lists returned earlier hold the same log objects and
				// see the change.
				if (!item.IsProcessed) item.IsProcessed = true;
			}
		}

		public int GetTotalYuanLi()
		{
			// Sums Value over all logs whether processed or not; an empty list gives 0.
			var totalValue = 0;
			foreach (var item in TransactionLogs)
			{
				totalValue += item.Value;
			}
			return totalValue;
		}
	}
}
