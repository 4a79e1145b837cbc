namespace ServiceTechnician
{
	/// <summary>
	/// Rows of the master tables in db_adonet.db, read by the call screen. SQLite-net maps each
	/// column of a query to the property of the same name.
	/// </summary>
	public class OfflineComplaint
	{
		/// <summary>
		/// The business unit code.
		/// </summary>
		public string FirstName { get; set; }

		/// <summary>
		/// The business unit name.
		/// </summary>
		public string LastName { get; set; }
	}

	public class cdProdGroup
	{
		public string DVSN_CD { get; set; }

		public string DIQ_PG_CD_EBS { get; set; }

		public string DIQ_PG_DESC { get; set; }
	}

	public class csPT_Model
	{
		public string DVSN_CD { get; set; }

		public string DIQ_PG_CD { get; set; }

		public string DIQ_PG_DESC { get; set; }

		public string SEGMENT4 { get; set; }

		public string TYPE { get; set; }

		public string ITM_CD { get; set; }

		public string ITM_NM { get; set; }
	}

	public class clsVendorNo
	{
		public string VENDOR_SITE_CODE_ALT { get; set; }
	}

	public class PRIMARY_DEFECT_MASTER
	{
		public string PRIMARY_DEFECT_ID { get; set; }

		public string DEFECT_NAME { get; set; }
	}

	public class SECONDARY_DEFECT_MASTER
	{
		public string SECONDARY_DEFECT_ID { get; set; }

		public string SECONDARY_DEFECT_NAME { get; set; }
	}

	public class TERTIARY_DEFECT_MASTER
	{
		public string TERTIARY_DEFECT_ID { get; set; }

		public string TERTIARY_DEFECT_NAME { get; set; }
	}
}
