/*
 * Holds the details of one store purchase, assembled through a nested builder whose setters return
 * the builder itself so calls can be chained before Build.
 */
namespace MelriLor.Store
{
	public class Transaction
	{
		/// <summary>
		/// Copies the builder's public fields, so later setter calls on the builder do not reach
		/// this transaction; fields never set stay null.
		/// </summary>
		public Transaction(Builder builder)
		{
			Product = builder.Product;
			Receipt = builder.Receipt;
			TransactionId = builder.TransactionIdentifier;
			ProductIdentifier = builder.ProductIdentifier;
		}

		public StoreProduct Product { get; private set; }

		public string Receipt { get; private set; }

		public string TransactionId { get; private set; }

		public string ProductIdentifier { get; private set; }

		public class Builder
		{
			public StoreProduct Product;
			public string Receipt;
			public string TransactionIdentifier;
			public string ProductIdentifier;

			private StoreProduct m_product;
			private string m_receipt;
			private string m_transactionId;
			private string m_productIdentifier;

			public Builder()
			{
			}

			public Builder SetProduct(StoreProduct product)
			{
				Product = product;

				return this;
			}

			public Builder SetReceipt(string receipt)
			{
				Receipt = receipt;

				return this;
			}

			public Builder SetTransactionId(string transactionId)
			{
				TransactionIdentifier = transactionId;

				return this;
			}

			public Builder SetProductIdentifier(string productIdentifier)
			{
				ProductIdentifier = productIdentifier;

				return this;
			}

			public Transaction Build()
            {
				// Each call creates a new transaction from the builder's current values.
				return new Transaction(this);
			}
		}
	}
}
