/*
 * Loads the site settings in the constructor. It opens a connection, reads the first row returned
 * from zenravel_webconfig and copies each column into a public string field, then closes the
 * reader and connection. Every new instance repeats this query, so index and post each read
 * settings from the database on every request. With no row, each field keeps its empty default,
 * and NULL columns become empty strings through ToString.
 */
using System.Data.SqlClient;
using System.Configuration;
/// <summary>
/// Every setting is a string. Callers parse numeric ones such as s1 and compare flags such as s3,
/// s5, s7 and s15 with "0".
/// </summary>
public class webinfo{
    public string name = "";//网名
    public string title = "";//标题
    public string link = "";//链接
    public string domain = "";//域名
    public string city = "";//城市
    public string keywords = "";//关键字
    public string description = "";//描述
    public string sitesay = "";//网站公告
    //广告
    public string sitesay1 = "";//论坛和友情链接公告 2017-08-08
    public string ad1 = "";
    public string ad2 = "";
    public string ad3 = "";
    public string ad4 = "";
    public string ad5 = "";
    public string ad6 = "";
    public string ad7 = "";
    public string ad8 = "";
    public string ad9 = "";
    public string tel = "";
    public string qq = "";
    public string ipc = "";
    public string about = "";
    public string stat = "";
    public string email = "";
    public string address = "";
    //2016-12-19
    public string s1 = "";//每页显示数
    public string s2 = "";
    public string s3 = "";//是否仅显示审核信息，0表示仅显示审核信息
    public string s4 = "";
    public string s5 = "";
    public string s6 = "";
    public string s7 = "";
    public string s8 = "";
    public string s9 = "";//发布信息时初始生效天数
    public string s10 = "";
    public string s11 = "";
    public string s12 = "";
    public string s13 = "";
    public string s14 = "";
    public string s15 = "";
    public string vali = "";
    public string link1 = "";
    public string dynamicform = "";
    public string telnumber = "";
    public string word = "";
    /// <summary>
    /// The query has no order by, so when several rows exist, the one read is whichever the server
    /// returns first.
    /// </summary>
    public webinfo(){
        SqlConnection conn= new SqlConnection(ConfigurationManager.ConnectionStrings["connStr"].ToString());
        SqlCommand rdComm = new SqlCommand("select top 1 * from zenravel_webconfig", conn); 
        conn.Open();
        SqlDataReader sdr = rdComm.ExecuteReader();
        // Only one Read is made, so any further rows are ignored.
        if (sdr.Read()){
            // Columns are read by name, so a missing column makes the reader throw
            // IndexOutOfRangeException.
            this.name = sdr["qth8Name"].ToString();        
            this.title = sdr["qth8Title"].ToString();
            this.link = sdr["qth8Link"].ToString();
            this.link1 = sdr["qth8Link1"].ToString();
            this.domain = sdr["qth8Domain"].ToString();
            this.city = sdr["qth8City"].ToString();
            this.keywords = sdr["qth8Keywords"].ToString();
            this.description = sdr["qth8Description"].ToString();
            this.sitesay = sdr["qth8sitesay"].ToString();
            this.sitesay1 = sdr["qth8sitesay1"].ToString();
            this.qq = sdr["qth8qq"].ToString();
            this.tel = sdr["qth8tel"].ToString();
            this.stat = sdr["qth8stat"].ToString();
            this.about = sdr["qth8about"].ToString();
            this.ipc = sdr["qth8ipc"].ToString();
            this.address = sdr["qth8Address"].ToString();
            this.email = sdr["qth8Email"].ToString();
            this.ad1 = sdr["qth8ad1"].ToString();
            this.ad2 = sdr["qth8ad2"].ToString();
            this.ad3 = sdr["qth8ad3"].ToString();
            this.ad4 = sdr["qth8ad4"].ToString();
            this.ad5 = sdr["qth8ad5"].ToString();
            this.ad6 = sdr["qth8ad6"].ToString();
            this.ad7 = sdr["qth8ad7"].ToString();
            this.ad8 = sdr["qth8ad8"].ToString();
            this.ad9 = sdr["qth8ad9"].ToString();
            this.s1 = sdr["qth8s1"].ToString();
            this.s2 = sdr["qth8s2"].ToString();
            this.s3 = sdr["qth8s3"].ToString();
            this.s4 = sdr["qth8s4"].ToString();
            this.s5 = sdr["qth8s5"].ToString();
            this.s6 = sdr["qth8s6"].ToString();
            this.s7 = sdr["qth8s7"].ToString();
            this.s8 = sdr["qth8s8"].ToString();
            this.s9 = sdr["qth8s9"].ToString();
            this.s10 = sdr["qth8s10"].ToString();
            this.s11 = sdr["qth8s11"].ToString();
            this.s12 = sdr["qth8s12"].ToString();
            this.s13 = sdr["qth8s13"].ToString();
            this.s14 = sdr["qth8s14"].ToString();
            this.s15 = sdr["qth8s15"].ToString();
            this.vali = sdr["qth8Vali"].ToString();
            this.dynamicform = sdr["qth8DynamicForm"].ToString();
            this.telnumber = sdr["qth8TelNumber"].ToString();
            this.word = sdr["qth8Word"].ToString();
        }
        // The reader and then the connection are released before the constructor returns, leaving
        // the fields as a snapshot of the row.
        sdr.Close();
        sdr.Dispose();
        conn.Close();
        conn.Dispose();

    }
}
