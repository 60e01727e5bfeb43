/*
 * Provides the program's shared SQL Server access through one static connection. ConnectionDb
 * opens conn from app settings, using either a cloud connection string or a local SQLEXPRESS
 * instance. Most data methods call it first and close conn when they finish, so each query or
 * command runs on a fresh connection. Reads come back as DataSets through reDs, and writes go
 * through small command wrappers. DelAnOrder chains lookups and parameterized deletes, and script
 * files are split by GetSqlFile and run batch by batch by ExecuteDatabaseArrayList. Because conn
 * is one static field, these calls must not overlap.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Windows.Controls;
using System.Data.OleDb;
using System.Security.Cryptography;

namespace RalnoRen
{
    static class connector
    {
        /// <summary>
        /// Set from the CloudDatabase app setting on every ConnectionDb call, and used as the
        /// connection string only when UseCloud is true.
        /// </summary>
        public static string DBstring;
        /// <summary>
        /// MessageListClass reads Number_On_Account from the first row of its first table, so this
        /// must be filled before messages are fetched.
        /// </summary>
        public static DataSet LoginInfo;
        public static string MicroSoftCloudDatabase;
        static SqlDataAdapter sqlAdapter;
        /// <summary>
        /// Replaced by each ConnectionDb call; the method that called ConnectionDb closes it when
        /// done.
        /// </summary>
        public static SqlConnection conn;
        /// <summary>
        /// Opened on the first cloud-mode ConnectionDb call and then kept open, unlike conn.
        /// </summary>
        public static SqlConnection connCloud;
        public static System.Data.OleDb.OleDbConnection Oleconn; 
        public static string IsUsePrinterType = "";

        /// <summary>
        /// Read once, when the class is first used; in local mode the first names the server
        /// hosting SQLEXPRESS and the second is the login password.
        /// </summary>
        public static string databasename = ConfigurationManager.AppSettings["database"];
        public static string databasepwd = ConfigurationManager.AppSettings["databasepwd"];
        public static string SystemLanguage = "English";


        /// <summary>
        /// Returns true when at least one Account row has this owner name, false when none does,
        /// and null on any exception, including a failed connection after ConnectionDb has shown
        /// its message box, so callers can tell "no account" from "could not check".
        /// </summary>
        public static bool? IsExsitAccount(string Owner_UserName)
        {
            DataSet AccountSet = new DataSet();
            try
            {
                AccountSet = reDs("Select AccountID from [msglist].[dbo].[Account] where Owner_UserName = @Owner_UserName", "@Owner_UserName", Owner_UserName);
                if (AccountSet.Tables[0].Rows.Count != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return null;
            }
        }

        //方法-----账户密码只存哈希(PBKDF2, 以用户名加盐)------------
        public static string HashPassword(string UserName, string Password)
        {
            // The salt is the fixed prefix plus the trimmed, lower-cased user name, so "Bob " and
            // "bob" hash alike; a null name or password counts as empty.
            byte[] salt = Encoding.UTF8.GetBytes("msglist:" + (UserName ?? "").Trim().ToLowerInvariant());
            // This constructor uses HMAC-SHA1; changing the salt rule, the 10000 iterations or the
            // length makes every stored hash stop matching.
            Rfc2898DeriveBytes deriver = new Rfc2898DeriveBytes(Password ?? "", salt, 10000);
            // 32 derived bytes encode to a 44-character Base64 string.
            return Convert.ToBase64String(deriver.GetBytes(32));
        }

        public static void ConnectionDb()
        {      
            DBstring = ConfigurationManager.AppSettings["CloudDatabase"];
            
           
            try
                {
                    // bool.Parse throws when UseCloud is missing or not true/false, which lands in
                    // the catch below like any open failure.
                    if (bool.Parse(ConfigurationManager.AppSettings["UseCloud"]))
                    {
                        if (connCloud == null)
                        {
                            connCloud = new SqlConnection(DBstring);
                            connCloud.Open();
                        }
                        conn = new SqlConnection(DBstring);
                        conn.Open();
                    }
                    else
                    {
                        // Local mode logs in to master on SQLEXPRESS, so queries must name their
                        // database, as the three-part table names in this class do.
                        conn = new SqlConnection("server=" + databasename + "\\SQLEXPRESS;Initial Catalog=master;uid=sa;password=" + databasepwd + "; ");              
                        conn.Open();
                    }


                }
                catch(Exception e)
                {
                    // The error is shown and then rethrown, so callers still get the exception.
                    System.Windows.Forms.MessageBox.Show("Database Connection Fail!" + Environment.NewLine + e.ToString());
                    throw;
                }
            
         
        }
        public static void OleConnectionDb()
        {
            // Same local target as ConnectionDb but through the OLE DB provider; Oleconn stays
            // open for the caller to close.
            Oleconn = new OleDbConnection("Provider=SQLOLEDB;server=" + databasename + "\\SQLEXPRESS;Initial Catalog=master;uid=sa;password=" + databasepwd + "; ");              
            Oleconn.Open();
        }

        /// <summary>
        /// Splits a SQL script into batches at GO lines; a missing file gives an empty list.
        /// </summary>
        public static ArrayList GetSqlFile(String varFileName)
        {
            ArrayList vst = new ArrayList();
            if (!File.Exists(varFileName)) return vst;
            StreamReader sr = new StreamReader(varFileName, Encoding.Default);
            string sqllines = "";
            string Linenew = "";
            while (sr.Peek() > -1)
            {
                Linenew = sr.ReadLine();
                // Blank lines are dropped, so they never end a batch or appear in one.
                if (Linenew == "") continue;
                // Only an exact match ends a batch: "Go", " GO" or "GO 2" stay in the current
                // batch's text.
                if ((Linenew == "GO") || (Linenew == "go"))
                {
                    vst.Add(sqllines);
                    sqllines = "";
                }
                else
                {
                    sqllines += Linenew;
                    // Each kept line is re-terminated with CRLF, so lines A and B become
                    // "A\r\nB\r\n".
                    sqllines += "\r\n";
                }
                System.Windows.Forms.Application.DoEvents();
            }
            sr.Close();
            // Text after the last GO still forms a final batch, so a script with no GO yields one
            // batch.
            if (sqllines != "") vst.Add(sqllines);
            return vst;
        }

        /// <summary>
        /// Runs each batch in its own transaction, committing after a success and rolling back
        /// after a failure, so one bad batch does not undo the others; returns how many batches
        /// reported more than zero affected rows.
        /// </summary>
        public static int ExecuteDatabaseArrayList(ArrayList varSqlList, System.Windows.Controls.ProgressBar progressBar1)
        {
            progressBar1.Value = 0;
            progressBar1.Minimum = 0;
            progressBar1.Maximum = varSqlList.Count;
            int varLine = 0;
            int varSuccessive = 0;
            int varExceptionCount = 0;
            string varExceptionInformation = "";
            ConnectionDb();
            SqlTransaction mySqlTransaction = conn.BeginTransaction();
            SqlCommand mySqlCommand = new SqlCommand();
            mySqlCommand.Connection = conn;
            mySqlCommand.Transaction = mySqlTransaction;
            foreach (string varSqlString in varSqlList)
            {
                
                mySqlCommand.CommandText = varSqlString;
                try
                {
                    int varLineTemp = mySqlCommand.ExecuteNonQuery();
          
                    // ExecuteNonQuery gives -1 for statements that report no row count, such as
                    // DDL; subtracting it adds 1 to varLine without counting the batch in
                    // varSuccessive. Zero adds nothing.
                    if (varLineTemp > 0)
                    {
                        varLine += varLineTemp;
                        varSuccessive++;
                    }
                    else if (varLineTemp < 0)
                    {
                        varLine -= varLineTemp;
                    }
                    // A new transaction starts at once so the next batch has one, and the command
                    // must be pointed at it.
                    mySqlTransaction.Commit();
                    mySqlTransaction = conn.BeginTransaction();
                    mySqlCommand.Transaction = mySqlTransaction;
                }
                catch (Exception varException)
                {
                    varExceptionInformation = varExceptionInformation +  varException.ToString() + Environment.NewLine;
                    varExceptionCount++;
                    // A severe server error can already have ended the transaction, leaving
                    // Connection null, and Rollback would then throw.
                    if (mySqlTransaction.Connection != null) mySqlTransaction.Rollback();
                    mySqlTransaction = conn.BeginTransaction();
                    mySqlCommand.Transaction = mySqlTransaction;
                }              
                progressBar1.Value++;

                System.Windows.Forms.Application.DoEvents();
            }        
            //保存日志
           
            string logpath = System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Day.ToString()
                + "_" + System.DateTime.Now.Hour.ToString() + "_" + System.DateTime.Now.Minute.ToString() + "_" + System.DateTime.Now.Second.ToString();
            
            varExceptionInformation = varExceptionInformation + varExceptionCount.ToString() + "  Exceptions " + Environment.NewLine + varLine.ToString() + "  Lines Works ";
            // The file is named year_month_day_hour_minute_second without zero padding and goes
            // under a Log folder of the current directory, which must already exist.
            Write(Environment.CurrentDirectory + "\\Log\\" + logpath + ".txt", varExceptionInformation);
            conn.Close();
            return varSuccessive;

          
        }


        /// <summary>
        /// Returns the trimmed LicKey of the first tblSystem row and keeps the whole result in
        /// LKey; an empty table makes Rows[0] throw.
        /// </summary>
        public static string getLisFromDB()
        {
            LKey = reDs("select * from [sys].[dbo].[tblSystem]");
            string Lk = LKey.Tables[0].Rows[0]["LicKey"].ToString().Trim();
            return Lk;
        }

    
        //方法-----检查数据库是否存在------------
        public static bool IsDatabaseExt(string DatabaseName)
        {
            ConnectionDb();
            SqlCommand checkIsExt = new SqlCommand("select * from sys.databases where name=@name", conn);
            checkIsExt.Parameters.AddWithValue("@name", DatabaseName ?? "");
            // ExecuteScalar returns null when no database has this name, which the check below
            // relies on.
            object IsExt = checkIsExt.ExecuteScalar();
            conn.Close();
            if (IsExt != null)
                return true;
            else
                return false;
        }

        //方法-----加载数据库------------
        public static DataSet reDs(string P_str_cmdtxt)
        {
            ConnectionDb();
            // The adapter gets the already open conn, so Fill leaves it open and the finally block
            // closes it even when the query fails.
            SqlDataAdapter sqlAdapter = new SqlDataAdapter(P_str_cmdtxt, conn);
            DataSet dataSet = new DataSet();
            try
            {
                sqlAdapter.Fill(dataSet);
            }
            finally
            {
                conn.Close();
            }
            return dataSet;
        }

        /// <summary>
        /// Like reDs but binds one named parameter; a null value is sent as an empty string, not
        /// DBNull.
        /// </summary>
        private static DataSet reDs(string P_str_cmdtxt, string paramName, string paramValue)
        {
            ConnectionDb();
            SqlDataAdapter sqlAdapter = new SqlDataAdapter(P_str_cmdtxt, conn);
            sqlAdapter.SelectCommand.Parameters.AddWithValue(paramName, paramValue ?? "");
            DataSet dataSet = new DataSet();
            try
            {
                sqlAdapter.Fill(dataSet);
            }
            finally
            {
                conn.Close();
            }
            return dataSet;
        }

        //方法-----更新数据库------------
        public static void UpDs(string P_str_cmdtxt, DataSet ds, string PrimaryKey)
        {
            SqlCommand dCmd;
            SqlDataAdapter sqlAdapter = new SqlDataAdapter(P_str_cmdtxt, conn);
            SqlCommandBuilder sqlCB = new SqlCommandBuilder(sqlAdapter);
            ds.Tables[0].PrimaryKey = new DataColumn[] { ds.Tables[0].Columns[PrimaryKey] };
            ConnectionDb();
            // GetUpdateCommand derives the UPDATE from the SELECT text, which must return a key or
            // unique column of one table.
            dCmd = sqlCB.GetUpdateCommand();
            sqlAdapter.UpdateCommand = dCmd;
            sqlAdapter.Update(ds);
            conn.Close();
        }
        //方法------DataRow单行更新-----
        public static void UpDr(string Database, DataRow dr)
        {
            // Names every column of the row's table in brackets and binds values by index, so
            // columns ID and Name give "INSERT INTO T ([ID],[Name]) Values (@p0,@p1)".
            string upCmd = "INSERT INTO ";
            upCmd += Database + " (";
            for (int i = 0; i < dr.ItemArray.Length; i++)
            {
                if (i != dr.ItemArray.Length - 1)
                    upCmd += "[" + dr.Table.Columns[i].ColumnName + "],";
                else
                    upCmd += "[" + dr.Table.Columns[i].ColumnName + "]";
            }
            upCmd += ") ";
            upCmd += "Values (";
            for (int i = 0; i < dr.ItemArray.Length; i++)
            {
                if (i != dr.ItemArray.Length - 1)
                    upCmd += "@p" + i + ",";
                else
                    upCmd += "@p" + i;
            }
            upCmd += ")";
            ConnectionDb();
            SqlCommand dCmd = new SqlCommand(upCmd, conn);
            for (int i = 0; i < dr.ItemArray.Length; i++)
                dCmd.Parameters.AddWithValue("@p" + i, dr[i]);
            SqlDataAdapter sqlAdapter = new SqlDataAdapter();
            sqlAdapter.UpdateCommand = dCmd;
            // ExecuteReader runs the INSERT; the adapter only holds the command.
            sqlAdapter.UpdateCommand.ExecuteReader();
            conn.Close();
        }




        //方法-----更新数据库------------
        public static void UpdateDatabaseLine(string strCmd)
        {
            ConnectionDb();
            // The statement text runs as given, with no parameters.
            SqlCommand dCmd = new SqlCommand(strCmd, conn);
            SqlDataAdapter sqlAdapter = new SqlDataAdapter();
            sqlAdapter.UpdateCommand = dCmd;
            sqlAdapter.UpdateCommand.ExecuteReader();
            conn.Close();
        }

        //方法-----添加数据库------------
        public static void AddDatabaseLine(string strCmd, params SqlParameter[] Parameters)
        {
            ConnectionDb();
            SqlCommand dCmd = new SqlCommand(strCmd, conn);
            // A SqlParameter already held by another command makes AddRange throw, so callers need
            // fresh parameters per call.
            dCmd.Parameters.AddRange(Parameters);
            SqlDataAdapter sqlAdapter = new SqlDataAdapter();
            sqlAdapter.InsertCommand = dCmd;
            sqlAdapter.InsertCommand.ExecuteReader();
            conn.Close();
        }
        //方法-----删除数据库------------
        public static void DelDatabaseLine(string str)
        {
            ConnectionDb();
            SqlCommand dCmd = new SqlCommand(str, conn);
            SqlDataAdapter sqlAdapter = new SqlDataAdapter();
            sqlAdapter.DeleteCommand = dCmd;
            sqlAdapter.DeleteCommand.ExecuteReader();
            conn.Close();
        }

        /// <summary>
        /// Parameterized delete used by DelAnDish and DelAnOrder; null is bound as an empty string.
        /// </summary>
        private static void DelDatabaseLine(string str, string paramName, string paramValue)
        {
            ConnectionDb();
            SqlCommand dCmd = new SqlCommand(str, conn);
            dCmd.Parameters.AddWithValue(paramName, paramValue ?? "");
            dCmd.ExecuteNonQuery();
            conn.Close();
        }
        //方法-----执行非查询数据库------------
        public static int ExecuteDatabaseLine(string str)
        {
            SqlCommand sqlCmd = new SqlCommand();
            ConnectionDb();
            sqlCmd.CommandText = str;
            sqlCmd.Connection = conn;
            sqlCmd.CommandType = CommandType.Text;

            // The affected row count, or -1 for statements that report none.
            int rows = sqlCmd.ExecuteNonQuery();
            conn.Close();
            return rows;
        }

        //删除一份 菜
        public static void DelAnDish(string odtID)
        {
            // The request tables are cleared before tblODT; each delete uses its own connection
            // with no shared transaction, so a failure part way keeps the earlier deletes.
            DelDatabaseLine("Delete from [trn].[dbo].[tblODTRequest] where odtID=@odtID", "@odtID", odtID);
            DelDatabaseLine("Delete from [trn].[dbo].[tblODTSrequest] where odtID=@odtID", "@odtID", odtID);
            DelDatabaseLine("Delete from [trn].[dbo].[tblODT] where odtID=@odtID", "@odtID", odtID);
        }


        //删除一份订单
        public static void DelAnOrder(string OrderID)
        {
            //删订单中的菜
            DataSet ds = reDs("Select * from [trn].[dbo].[tblODT] where orderID=@orderID", "@orderID", OrderID);
            // The first column of each dish row is passed as its odtID.
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                DelAnDish(ds.Tables[0].Rows[i][0].ToString());
    
            }
            DelDatabaseLine("Delete from [trn].[dbo].[log] where orderID=@orderID", "@orderID", OrderID);
            DelDatabaseLine("Delete from [trn].[dbo].[TranCreditCard] where orderID=@orderID", "@orderID", OrderID);
            DelDatabaseLine("Delete from [trn].[dbo].[tblOrderTbl] where orderID=@orderID", "@orderID", OrderID);
            // tblOrder is matched on its ID column, after the other order tables are cleared.
            DelDatabaseLine("Delete from [trn].[dbo].[tblOrder] where ID=@orderID", "@orderID", OrderID);
        }

        /// <summary>
        /// Maps order type codes 0 to 6 to labels; any other code yields an empty string.
        /// </summary>
        private static string reOrderTypeCn(int typeN)
        {
            string type = "";
            switch (typeN)
            {
                case 0:
                    type = "外送";
                    break;
                case 1:
                    type = "电取";
                    break;
                case 2:
                    type = "外等";
                    break;
                case 3:
                    type = "酒吧";
                    break;
                case 4:
                    type = "堂吃";
                    break;
                case 5:
                    type = "预约";
                    break;
                case 6:
                    type = "礼券";
                    break;
                default:
                    break;

            }
            return type;
        }
        /// <summary>
        /// Same codes as reOrderTypeCn, for example 4 gives "Dine In" and 7 gives an empty string.
        /// </summary>
        private static string reOrderTypeEn(int typeN)
        {
            string type = "";
            switch (typeN)
            {
                case 0:
                    type = "Delivery";
                    break;
                case 1:
                    type = "Take Out";
                    break;
                case 2:
                    type = "Walk In";
                    break;
                case 3:
                    type = "Bar";
                    break;
                case 4:
                    type = "Dine In";
                    break;
                case 5:
                    type = "Reserve";
                    break;
                case 6:
                    type = "GiftCert";
                    break;
                default:
                    break;

            }
            return type;
        }

        //保存更改代码输入的
        public static void Write(string path, string Information)
        {
            // FileMode.Create overwrites an existing file.
            FileStream fs = new FileStream(path, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            sw.Write(Information);
            sw.Flush();
            sw.Close();
            fs.Close();
        }
        /// <summary>
        /// Runs one command line in a hidden cmd.exe and returns everything it wrote to standard
        /// output.
        /// </summary>
        public static string ExeCmdLine(string CommandLine)
        {
            Process p = new Process
            {
                StartInfo =
                {
                    FileName = "cmd.exe",
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            p.Start();
            // Standard error is drained with no handler, so its text is dropped but cannot block
            // the process.
            p.BeginErrorReadLine();
            // "&exit" ends the shell after the command, so ReadToEnd below reaches end of stream.
            p.StandardInput.WriteLine(CommandLine + "&exit");
            // Setting AutoFlush to true also flushes the line already written.
            p.StandardInput.AutoFlush = true;
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            p.Close();
            return output;
        }
        public static DataSet LKey = new DataSet();

    }
}
