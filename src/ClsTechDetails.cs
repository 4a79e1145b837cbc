/*
 * Holds one technician location record tied to a complaint code. It is stored as a row through
 * sqlite-net attributes, and every column except the key is text.
 */
namespace ServiceTechnician
{
	public class clsTechDetails
	{
		public clsTechDetails ()
		{
		}


		/// <summary>
		/// Because of AutoIncrement, sqlite-net assigns ID when the row is inserted.
		/// </summary>
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int ID { get; set; }
		
		public string COMPLAINTCODE { get; set; }
		
		public string TECHNICIANID { get; set; }
		
		public string IMEI { get; set; }
		
		public string PHONENO { get; set; }
		
		public string LATITUDE { get; set; }
		
		public string LONGITUDE { get; set; }
		
		public string UPDATEDATE { get; set; }

		public string MODE { get; set; }

		public override string ToString ()
		{
			return string.Format ("[Person: ID={0}, COMPLAINTCODE={1}, TECHNICIANID={2}," +
			" IMEI={3}, PHONENO={4}, LATITUDE={5}, LONGITUDE={6}, UPDATEDATE={7}, MODE={8}]", ID, COMPLAINTCODE, 
				TECHNICIANID, IMEI, PHONENO, LATITUDE, LONGITUDE, UPDATEDATE, MODE);
		}
	}
}
