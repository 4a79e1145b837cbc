// Stand-in for the company's PELROTRAService web service, over its own SQLite database PELROTRA.db (seeded from seed.sql).
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Services;
using Mono.Data.Sqlite;

[WebService(Namespace = "http://tempuri.org/")]
public class PELROTRAService : WebService
{
    // Values are SqliteParameters (named) or plain values (bound to ? in order).
    static DataSet Q(string sql, params object[] values)
    {
        string db = Path.Combine(Host.Data, "PELROTRA.db");
        bool seed = !File.Exists(db);
        using (var c = new SqliteConnection("Data Source=" + db))
        {
            c.Open();
            if (seed) new SqliteCommand(File.ReadAllText(Path.Combine(HttpRuntime.AppDomainAppPath, "seed.sql")), c).ExecuteNonQuery();
            var cmd = new SqliteCommand(sql, c);
            foreach (var v in values) cmd.Parameters.Add(v as SqliteParameter ?? new SqliteParameter { Value = v });
            var ds = new DataSet();
            new SqliteDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }

    static string Change(string sql, params object[] values) => Q(sql + ";SELECT changes()", values).Tables[0].Rows[0][0].ToString() == "0" ? "Failed" : "Success";

    [WebMethod]
    public DataSet AuthenticateMobile(string UserName, string Password) => Q("SELECT TECHNAME,PELROTRANAME FROM pelrotra_technician WHERE TECHID=? AND PASSWORD=?", UserName, Password);

    [WebMethod]
    public DataSet GetVersionDetails() => Q("SELECT * FROM pelrotra_version");

    [WebMethod]
    public DataSet GetComplaintList(string TechID) => Q("SELECT CUSTOMERID,CUSTOMERNAME,MOBILENUMBER,COMPLAINTCODE,AREA,COMPLAINTID,DIQ_PG_DESC,PRODUCTTYPENAME,ADDRESS,LATITUDE,LONGITUDE,HOMEPHONE,ACTIVEDATE,TYPEOFCALL,ASSIGNEDDATE,PROBLEM,BUSINESSUNITID,PG_CD,PRODUCTTYPEID,ITM_CD,CLOSUREID FROM pelrotra_complaints WHERE TECHID=? AND CLOSED=0 ORDER BY rowid", TechID);

    [WebMethod]
    public DataSet ReGenerateSecretCode(string ComplaintID) => Q("UPDATE pelrotra_complaints SET CLOSUREID=? WHERE COMPLAINTCODE=?;SELECT CLOSUREID FROM pelrotra_complaints WHERE COMPLAINTCODE=?", new Random().Next(1000, 10000).ToString(), ComplaintID, ComplaintID);

    [WebMethod]
    public string UpdateOfflineComplaint(string COMPLAINTCODE, string BUSINESSUNITID, string PG_CD, string PRODUCTTYPEID, string ITM_CD, string PD_ID, string SD_ID, string TD_ID, string WarrantyNo, string BillNo, string BillDate, string TechRemark, string Amount, string CLOSUREIDSTATUS, string SOFTCLOSUREDATE, string PRODUCTSRNO, string FAILURE_REASON, string QRCODE_FLAG)
        => Change("UPDATE pelrotra_complaints SET BUSINESSUNITID=?,PG_CD=?,PRODUCTTYPEID=?,ITM_CD=?,PD_ID=?,SD_ID=?,TD_ID=?,WarrantyNo=?,BillNo=?,BillDate=?,TechRemark=?,Amount=?,CLOSUREIDSTATUS=?,SOFTCLOSUREDATE=?,PRODUCTSRNO=?,FAILURE_REASON=?,QRCODE_FLAG=?,CLOSED=1 WHERE COMPLAINTCODE=?",
            BUSINESSUNITID, PG_CD, PRODUCTTYPEID, ITM_CD, PD_ID, SD_ID, TD_ID, WarrantyNo, BillNo, BillDate, TechRemark, Amount, CLOSUREIDSTATUS, SOFTCLOSUREDATE, PRODUCTSRNO, FAILURE_REASON, QRCODE_FLAG, COMPLAINTCODE);

    [WebMethod]
    public DataSet CustomFetchQuery(string sql) => Q(sql);

    [WebMethod]
    public string InsertTechCallDetails(string COMPLAINTCODE, string TECHNICIANID, string IMEI, string PHONENO, string LATITUDE, string LONGITUDE)
        => Change("INSERT INTO pelrotra_complainttech_details VALUES(?,?,?,?,?,?,datetime('now','localtime'))", COMPLAINTCODE, TECHNICIANID, IMEI, PHONENO, LATITUDE, LONGITUDE);

    [WebMethod]
    public string UploadImages(string sql, string ComplaintID, byte[] image) => Change(sql, new SqliteParameter(":ComplaintID", ComplaintID), new SqliteParameter(":ProdImage", image));
}
