namespace ServiceTechnician
{
	/// <summary>
	/// The signed-in technician, stored as JSON in Identity.txt; strFuture1 holds the checked app version.
	/// </summary>
	public class clsUserDetails
	{
		public string strTechID { get; set; }

		public string strTechName { get; set; }

		public string strPELROTRAName { get; set; }

		public string strFuture1 { get; set; }

		public string strFuture2 { get; set; }

		public string strFuture3 { get; set; }

		public string strFuture4 { get; set; }

		public string strFuture5 { get; set; }
	}
}
