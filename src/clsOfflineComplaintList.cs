/*
 * Models one complaint kept in a local SQLite table. It holds customer, product, billing and
 * closure fields as strings and five images as byte arrays. ToString flattens every property into
 * one bracketed line for inspection.
 */
namespace ServiceTechnician
{
	public class clsOfflineComplaintList
	{
		public clsOfflineComplaintList ()
		{
		}


		/// <summary>
		/// Because of AutoIncrement, sqlite-net assigns ID on insert. This local key is separate
		/// from COMPLAINTID and COMPLAINTCODE, which are plain text columns.
		/// </summary>
		[SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int ID { get; set; }
		
		public string CUSTOMERID { get; set; }
		
		public string CUSTOMERNAME { get; set; }
		
		public string MOBILENUMBER { get; set; }
		
		public string COMPLAINTCODE { get; set; }
		
		public string AREA { get; set; }
		
		public string COMPLAINTID { get; set; }
		
		public string DIQ_PG_DESC { get; set; }
		
		public string PRODUCTTYPENAME { get; set; }
		
		public string ADDRESS { get; set; }
		
		/// <summary>
		/// Coordinates are text, so they must be parsed before any numeric or distance use.
		/// </summary>
		public string LATITUDE { get; set; }
		
		public string LONGITUDE { get; set; }
		
		public string HOMEPHONE { get; set; }
		
		/// <summary>
		/// Dates here and in ASSIGNEDDATE, BillDate and SOFTCLOSUREDATE are strings, so ordering or
		/// comparing them goes by characters, not by time.
		/// </summary>
		public string ACTIVEDATE { get; set; }
		
		public string TYPEOFCALL { get; set; }
		
		public string ASSIGNEDDATE { get; set; }
		
		public string PROBLEM { get; set; }
		
		public string BUSINESSUNITID { get; set; }
		
		public string PG_CD { get; set; }
		
		public string PRODUCTTYPEID { get; set; }
		
		public string ITM_CD { get; set; }
		
		public string PD_ID { get; set; }
		
		public string SD_ID { get; set; }
		
		public string TD_ID { get; set; }
		
		public string WarrantyNo { get; set; }
		
		public string BillNo { get; set; }
		
		public string BillDate { get; set; }

		public string TechRemark {get;set;}
		
		public string Amount {get;set;}

		/// <summary>
		/// These five byte arrays are stored inside the complaint row itself, so loading a full row
		/// brings all image bytes with it.
		/// </summary>
		public byte[] ProdImg { get; set; }
		
		public byte[] SRNoImg { get; set; }
		
		public byte[] BillImg { get; set; }
		
		public byte[] CallSlipImg { get; set; }
		
		public byte[] WarrantyImg { get; set; }

		public string Flag{ get; set; }
		
		public string CLOSUREID { get; set; }
		
		public string CLOSUREIDSTATUS { get; set; }

		public string SOFTCLOSUREDATE { get; set; }

		public string PRODUCTSRNO { get; set; }

		public string FAILURE_REASON { get; set; }

		public string QRCODE_FLAG { get; set; }

		public override string ToString ()
		{
			// Placeholders run from 0 to 40, matching the 41 arguments in order. A new property
			// needs both a placeholder and an argument, because an index past the argument count
			// throws FormatException. Image arrays print only their type name, not their bytes.
			return string.Format ("[Person: ID={0}, CUSTOMERID={1}, CUSTOMERNAME={2}, MOBILENUMBER={3}, COMPLAINTCODE={4}, AREA={5}, COMPLAINTID={6}, DIQ_PG_DESC={7}, PRODUCTTYPENAME={8}, ADDRESS={9}, LATITUDE={10}, LONGITUDE={11}, HOMEPHONE={12}, ACTIVEDATE={13}, TYPEOFCALL={14}, ASSIGNEDDATE={15}, PROBLEM={16}, BUSINESSUNITID={17}, PG_CD={18}, PRODUCTTYPEID={19}, ITM_CD={20},PD_ID={21},SD_ID={22}, TD_ID={23}, WarrantyNo={24}, BillNo={25}, BillDate={26},TechRemark={27},Amount={28},ProdImg={29},SRNoImg={30},BillImg={31},CallSlipImg={32}, WarrantyImg={33}, Flag={34}, CLOSUREID={35}, CLOSUREIDSTATUS={36}, SOFTCLOSUREDATE={37}, PRODUCTSRNO= {38}, FAILURE_REASON={39}, QRCODE_FLAG={40}]", ID, CUSTOMERID, CUSTOMERNAME, MOBILENUMBER, COMPLAINTCODE, AREA, COMPLAINTID,
				DIQ_PG_DESC, PRODUCTTYPENAME, ADDRESS, LATITUDE, LONGITUDE, HOMEPHONE, ACTIVEDATE, TYPEOFCALL, ASSIGNEDDATE, PROBLEM, BUSINESSUNITID,
				PG_CD, PRODUCTTYPEID, ITM_CD, PD_ID, SD_ID, TD_ID, WarrantyNo, BillNo, BillDate,TechRemark,Amount,ProdImg, SRNoImg, BillImg, CallSlipImg, WarrantyImg, Flag, CLOSUREID, CLOSUREIDSTATUS, SOFTCLOSUREDATE, PRODUCTSRNO, FAILURE_REASON, QRCODE_FLAG);
		}
	}
}
