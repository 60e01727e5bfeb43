/*
 * Runs a WPF window that keeps each account's customer list in SQL Server and sends SMS or MMS
 * messages, emails and once-a-day event messages to chosen customers. The constructor builds a
 * shared SqlDataAdapter scoped to AccountID and binds the customer grid. Window_Loaded restores
 * settings from the exe's appSettings, shows the account's C value and starts a background thread
 * for the daily events. Every message path except email queries the matching customers and hands
 * them to DoSentMessage, which re-reads and lowers the C value per recipient through EncodingPsw.
 * Purchases raise that value after a StripeAPI charge, settings are written back through
 * ChangeConfiguration, and LanguageChange switches the texts between English and Chinese.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RalnoRen
{
    /// <summary>
    /// Message_Page.xaml 的交互逻辑
    /// </summary>
    public partial class Message_Page : Window
    {
        #region Charge
        #region Languages

        /// <summary>
        /// Builds the confirmation prompt for a card charge, inserting Amount as the caller
        /// formatted it: "41.5" gives "... $ 41.5.Would ...". A language other than the two handled
        /// gets an empty string, so the Yes/No box then shows no text.
        /// </summary>
        private string ChargePop(string LanguageIn, string Amount)
        {
            if (LanguageIn == "English")
            {
                return "Your Card will be charge $ " + Amount + ".Would you like to Continue ？";
            }
            else if (LanguageIn == "Chinese")
            {
                return "您的信用卡将被授权收取 $ " + Amount + ". 您想要继续么？";
            }
            return "";
        
        }

        /// <summary>
        /// Rewrites the three error strings and the text of each tab, column header, label, button
        /// and option for the given language. It runs at load, and SentEvent_Planner also calls it
        /// to switch to English briefly and then back to MyLanguage. A language other than the two
        /// handled leaves every text as it was.
        /// </summary>
        private void LanguageChange(string LanguageIn)
        {
            if (LanguageIn == "English")
            {
                // These three strings are read later by the payment and account code, so they
                // follow the UI language rather than staying at their English defaults.
                ChargeErrMessage = "Please Enter Card Infomation Below!";
                DeOpenAccountErr = "You have not ative your account yet! $ 5 will be charged monthly.";
                EnterAccountErr = "Please Enter The Count!";
                CustomerTab.Header = "Customer List";
                Refresh.Content = "Refresh";
                Update.Content = "Update";
                Delete.Content = "Delete";
                Add.Content = "Add";
                First_Name.Header = "First Name";
                Last_Name.Header = "Last Name";
                Phone.Header = "Phone";
                Email_Customer.Header = "Email";           
                Birthday.Header = "Birthday";
                Address.Header = "Address";
                City.Header = "City";
                State.Header = "State";
                Zip.Header = "Zip";
                Last_Time.Header = "Last Time";
                Enable.Header = "Enable";
                EmailTab.Header = "Email Setup";
                label7_Copy3.Content = "Email Setup Instruction";
                label7.Content = "Step 1 : Enter Your Gmail Account And Password.";
                label8_Copy1.Content = "Email:";
                label8_Copy.Content = "Password:";
                Save_Email.Content = "Save";
                label7_Copy.Content = "Step 2 : Copy And Paste,Open This Link in your browser or click ‘Open Browser’;";
                OpenB.Content = "Open Browser";
                label7_Copy2.Content = "Step 3 : Login To Your Gmail And Turn This Switch On";
                label7_Copy1.Content = "Step 4 : Go To ‘Sent Email Tab’,  Enjoy Your Email Assistant !";
                Email_SentTab.Header = "Sent Email";
                label_Copy12.Content = "Subject";
                Sent_Email.Content = "Sent It Now";
                label9.Content = "Send to";
                Email_2ALL.Content = "All Customer";
                Email_2BirthdayToday.Content = "Customer Birhtday Today";
                Email_2BirthdayMonth.Content = "Customer Birhtday On This Month";
                Email_2BirthdayNMonth.Content = "Customer Birhtday On Next Month";
                MessageTab.Header = "Message";
                label.Content = "Message Title";
                Info_MMS.Content = "3 Credit/MMS";
                label1.Content = "Content";
                Message_Count.Content = "Credit Count: 1  Byte Left in this Credit: 120";
                Coupon_Enable.Content = "Enable Coupon";
                Sent.Content = "Send All";
                Message_Count_Copy.Content = "Customerize Message Sent";
                label3.Content = "Sent With Last Sent Date";
                Sent_Date.Content = "Sent Customer Before The Date";
                label4.Content = "Your Message Is Ready To Go";
                label3_Copy.Content = "Sent With Birthday Month";
                Sent_Birthday.Content = "Send Birthday Month";
                // Sent_Birthday_Click takes the month from SeletedMonth.SelectedIndex plus one,
                // never from item text, so translating these texts does not change which month is
                // queried.
                January.Content = "January";
                February.Content = "February";
                March.Content = "March";
                April.Content = "April";
                May.Content = "May";
                June.Content = "June";
                July.Content = "July";
                August.Content = "August";
                September.Content = "September";
                October.Content = "October";
                November.Content = "November";
                December.Content = "December";
                CouponTab.Header = "Coupon";
                label3_Copy3.Content = "MMS Send Coupon";
                Upload_Coupon.Content = "Upload";
                Delete_Coupon.Content = "Delete";
                EventTab.Header = "Special Event";
                lab1.Content = "Special event is use for sending special message automatically once a day !";
                label3_Copy1.Content = "Today Birthday Event";
                Birthday_Event_Enable.Content = "Event Enable";
                Coupon_Enable_Birthday.Content = "Enable Coupon";
                Message_Count_Birthday.Content = "Credit Count: 1  Byte Left in this Credit: 120";
                label3_Copy2.Content = "Planner Event";
                Planner_Event_Enable.Content = "Event Enable";
                Coupon_Enable_Planner.Content = "Enable Coupon";
                Message_Count_Planner.Content = "Credit Count: 1  Byte Left in this Credit: 120";
                Info_MMS_Birthday.Content = "3 Credit/MMS";
                Info_MMS_Planner.Content = "3 Credit/MMS";
                label5.Content = "Planner Scheduled : ";
                label6.Content = "Every";
                // The English weekday texts here are spelled like DateTime.DayOfWeek names.
                // SentEvent_Planner switches to English and then compares the selected schedule
                // item's text with today's DayOfWeek name.
                Monday.Content = "Monday";
                Tuesday.Content = "Tuesday";
                Wednesday.Content = "Wednesday";
                Thursday.Content = "Thursday";
                Friday.Content = "Friday";
                Saturday.Content = "Saturday";
                Sunday.Content = "Sunday";
                First_Day.Content = "First Day Of A Month";
                Mid_Day.Content = "15th Of A Month";
                Save_Special_Event.Content = "Save";
                SMSLogTab.Header = "SMSLog";
                Show_Seleted_Date.Content = "Show Seleted Date";
                Show_All.Content = "All SMS Logs";
                Real_Time_Log.Content = "Log real-time update";
                From.Header = "From";
                To.Header = "To";
                Message_Content.Header = "Message Content";
                Date_Sent.Header = "Date Sent";
                Time_Sent.Header = "Time Sent";
                Deliver_Status.Header = "Deliver Status";
                AccountTab.Header = "Account";
                At.Content = "Your Account Is Not Ative! ";
                Change_Phone.Content = "Change Phone Number";
                Account.Content = "Credit Count Left :";
                Pay.Content = "Pay For More";
                Account_Copy.Content = "Combo Discount";
                label_Copy.Content = "Name On Card";
                label_Copy1.Content = "Card Number";
                Text.Content = "Cvc";
                label_Copy2.Content = "ExpMonth(MM)";
                label_Copy3.Content = "ExpYear(YYYY)";
                label_Copy4.Content = "Address";
                label_Copy5.Content = "Apt #";
                label_Copy6.Content = "Zip";
                label_Copy7.Content = "State";
                Email.Content = "Email";
                label1_Copy.Content = "Credit";
                Confirm.Content = "Confirm";
                label_Copy10.Content = "Sub Total:";
                label_Copy11.Content = "Net Service Fee:";
                label_Copy9.Content = "Amount Due:";
                Pay_Copy.Content = "Pay Now";
                // These rates are display text only. The amounts actually charged come from the
                // arithmetic in Confirm_Click and DoChargeAmount, so a price change has to be made
                // in both the text and that code.
                label2.Content = "Number Rental Fee: $5/Month , Retail Credit Price: 4￠/Credit , Net service fee:  2.9% + 30￠ ";
                // Each package label has to agree with the price and amount pair that its B*_Click
                // handler passes to DoChargeAmount; for example, B1000_Click passes 38 and 1000.
                B1000.Content = "1000 Credit For $38";
                B5000.Content = "5000 Credit For $175";
                B10000.Content = "10000 Credit For $300";
                B50000.Content = "50000 Credit For $1250";
                B100000.Content = "100000 Credit For $2000";
            }
            else if (LanguageIn == "Chinese")
            {
                // The Chinese branch mirrors the English one control for control. A control added
                // to only one branch keeps the previous language's text after a switch.
                ChargeErrMessage = "请输入正确的信用卡信息！";
                DeOpenAccountErr = "您还没有激活您的账户! 我们将收取您每月 $5 号码月租费，是否继续？ .";
                EnterAccountErr = "请输入正确的数量!";
                CustomerTab.Header = "客户列表";
                Refresh.Content = "刷新列表";
                Update.Content = "确认更新";
                Delete.Content = "删除客人";
                Add.Content = "增加客人";
                First_Name.Header = "名";
                Last_Name.Header = "姓";
                Phone.Header = "电话";
                Email_Customer.Header = "电子邮箱";
                Birthday.Header = "生日";
                Address.Header = "地址";
                City.Header = "城市";
                State.Header = "州";
                Zip.Header = "邮编";
                Last_Time.Header = "最后一次送出";
                Enable.Header = "是否激活";
                EmailTab.Header = "电子邮件设置";
                label7_Copy3.Content = "电子邮件设置说明";
                label7.Content = "第一步 : 在这里输入您的Gmail邮箱的账户和密码.";
                label8_Copy1.Content = "Gmail邮箱:";
                label8_Copy.Content = "Gmail邮箱密码:";
                Save_Email.Content = "保存";
                label7_Copy.Content = "第二步 : 复制和粘贴以下链接到浏览器，或点击按钮打开浏览器！";
                OpenB.Content = "打开浏览器";
                label7_Copy2.Content = "第三步 : 登录您的Gmail邮箱，并且确保以下图片中的选项在‘turn on’";
                label7_Copy1.Content = "第四步 : 跳转到 ‘发送电子邮件’选项卡, 电子邮件设置完成!";
                Email_SentTab.Header = "发送电子邮件";
                label_Copy12.Content = "主题";
                Sent_Email.Content = "现在发送";
                label9.Content = "发送给";
                Email_2ALL.Content = "所有客人";
                Email_2BirthdayToday.Content = "今天过生日的客人";
                Email_2BirthdayMonth.Content = "这个月过生日的客人";
                Email_2BirthdayNMonth.Content = "下个月过生日的客人";
                MessageTab.Header = "短信息/彩信";
                label.Content = "短信标题";
                Info_MMS.Content = "3个点数/条";
                label1.Content = "短信内容";
                Message_Count.Content = "需使用点数: 1  该点数剩余字节数: 120";
                Coupon_Enable.Content = "发送优惠券";
                Sent.Content = "全部发送";
                Message_Count_Copy.Content = "自定义发送短信";
                label3.Content = "根据最后一次发送日期发送";
                Sent_Date.Content = "发送最后一次在该日期之前的客人";
                label4.Content = "您的短信已经准备就绪！";
                label3_Copy.Content = "根据客人生日月份发送";
                Sent_Birthday.Content = "按照生日发送";
                January.Content = "一月";
                February.Content = "二月";
                March.Content = "三月";
                April.Content = "四月";
                May.Content = "五月";
                June.Content = "六月";
                July.Content = "七月";
                August.Content = "八月";
                September.Content = "九月";
                October.Content = "十月";
                November.Content = "十一月";
                December.Content = "十二月";
                CouponTab.Header = "优惠券上传";
                label3_Copy3.Content = "通过彩信发送优惠券";
                Upload_Coupon.Content = "上传";
                Delete_Coupon.Content = "删除";
                EventTab.Header = "特殊事件";
                lab1.Content = "特殊事件功能，用于每天根据设定条件自动发送短信或彩信";
                label3_Copy1.Content = "今日生日事件";
                Birthday_Event_Enable.Content = "启用事件";
                Coupon_Enable_Birthday.Content = "启用优惠券";
                Message_Count_Birthday.Content = "需使用点数: 1  该点数剩余字节数: 120";
                label3_Copy2.Content = "策划事件";
                Planner_Event_Enable.Content = "启用事件";
                Coupon_Enable_Planner.Content = "启用优惠券";
                Message_Count_Planner.Content = "需使用点数: 1  该点数剩余字节数: 120";
                Info_MMS_Birthday.Content = "3个点数/条";
                Info_MMS_Planner.Content = "3个点数/条";
                label5.Content = "事件周期设定 : ";
                label6.Content = "每";
                Day.Content = "日";
                Monday.Content = "周一";
                Tuesday.Content = "周二";
                Wednesday.Content = "周三";
                Thursday.Content = "周四";
                Friday.Content = "周五";
                Saturday.Content = "周六";
                Sunday.Content = "周日";
                First_Day.Content = "月一号";
                Mid_Day.Content = "月十五号";
                Save_Special_Event.Content = "保存";
                SMSLogTab.Header = "短信日志";
                Show_Seleted_Date.Content = "显示选择日期日志";
                Show_All.Content = "显示全部日志";
                Real_Time_Log.Content = "短信日志实时更新";
                From.Header = "来自";
                To.Header = "到";
                Message_Content.Header = "信息内容";
                Date_Sent.Header = "发送日期";
                Time_Sent.Header = "发送时间";
                Deliver_Status.Header = "信息状态";
                AccountTab.Header = "账户";
                At.Content = "您的账户还没有激活! ";
                Change_Phone.Content = "更换号码";
                Account.Content = "剩余点数 :";
                Pay.Content = "购买点数";
                Account_Copy.Content = "套餐优惠";
                label_Copy.Content = "卡主姓名";
                label_Copy1.Content = "卡号";
                Text.Content = "安全码";
                label_Copy2.Content = "过期月份(MM)";
                label_Copy3.Content = "过期年份(YYYY)";
                label_Copy4.Content = "地址";
                label_Copy5.Content = "门牌号#";
                label_Copy6.Content = "邮编";
                label_Copy7.Content = "州";
                Email.Content = "电子邮件";
                label1_Copy.Content = "点数";
                Confirm.Content = "确认";
                label_Copy10.Content = "核算金额";
                label_Copy11.Content = "在线付款服务费:";
                label_Copy9.Content = "应付金额:";
                Pay_Copy.Content = "立即付款";
                label2.Content = "号码租用费 $5/每月 , 点数零售价: 4￠/点 , 在线付款服务费:  2.9% + 30￠ ";
                B1000.Content = "1000 点只需 $38";
                B5000.Content = "5000 点只需 $175";
                B10000.Content = "10000 点只需 $300";
                B50000.Content = "50000 点只需 $1250";
                B100000.Content = "100000 点只需 $2000";

            }
        }

        #endregion
        /// <summary>
        /// AccountID scopes every customer and account query in this window. TwilioPhoneNumber is
        /// passed as the first argument of twilio.SendMessage. AccountID has to be set before the
        /// page is built, because InitSQLDataAdapter stores its value into the adapter's parameters
        /// at that moment; the grid does not see a later change until InitSQLDataAdapter runs
        /// again.
        /// </summary>
        public static string TwilioPhoneNumber = "";
        public static string AccountID = "";
        /// <summary>
        /// These hold the email address and the decoded password, as loaded by LoadSetting or saved
        /// by Save_Email_Click.
        /// </summary>
        public static string EmailAccountInProgram;
        public static string EmailAccountInProgramPsw;

        /// <summary>
        /// These are English defaults that LanguageChange replaces: the text shown for bad card
        /// data, for a locked account that needs activation, and for a count that is not a valid
        /// number.
        /// </summary>
        private string ChargeErrMessage = "Please Enter Card Infomation Below!";
        private string DeOpenAccountErr = "You have not ative your account yet! $ 5 will be charged monthly.";
        private string EnterAccountErr = "Please Enter The Count!";

        /// <summary>
        /// Confirm_Click sets AmountDue and count together. DoCharge consumes both, and
        /// DoOpenAccount uses AmountDue. Both are reset to 0 after a successful charge, and
        /// DoCharge does nothing while AmountDue is 0.
        /// </summary>
        private double AmountDue;
        private int count;

        /// <summary>
        /// These are the per-recipient deductions for the main, birthday and planner messages,
        /// recomputed by the matching content-change handlers. They start at 1, the value for
        /// content of 120 bytes or fewer.
        /// </summary>
        private int MessageCountInTotal = 1;
        private int MessageCountInTotal_Birthday = 1;
        private int MessageCountInTotal_Planner = 1;
        /// <summary>
        /// "File Name" is the no-coupon sentinel, shared with the config values and with the checks
        /// in LoadSetting and Delete_Coupon_Click. Any other value is a file name in the Coupon
        /// folder and in the FTP upload directory.
        /// </summary>
        private string FileNameBirthday = "File Name";
        private string FileNamePlanner = "File Name";

        /// <summary>
        /// MyLanguage is static so that the static FtpConn can choose its error text. The
        /// constructor overwrites it, so the page built last decides the language for all code that
        /// reads it.
        /// </summary>
        private static string MyLanguage = "English";
        /// <summary>
        /// TableList is filled only by bind(). sqlAdapter is static and shared, and each
        /// InitSQLDataAdapter call replaces it.
        /// </summary>
        private DataSet TableList=new DataSet();
        private static SqlDataAdapter sqlAdapter;

        /// <summary>
        /// The order matters: MyLanguage is set before InitializeComponent, then the connection is
        /// opened and the adapter built before GetData fills the grid, because GetData uses
        /// sqlAdapter.
        /// </summary>
        public Message_Page(string LanguageT)
        {
            MyLanguage = LanguageT;
            InitializeComponent();
            connector.ConnectionDb();
            InitSQLDataAdapter();
            grid.DataSource = GetData();
        }


        /// <summary>
        /// Loads the Customer rows through connector.reDs, makes ID the table's primary key and
        /// binds the grid through ItemsSource. Setting the key throws if two rows share an ID or an
        /// ID is null.
        /// </summary>
        private void bind()
        {
            TableList = connector.reDs("SELECT * FROM [msglist].[dbo].[Customer] order by ID DESC");
            TableList.Tables[0].PrimaryKey = new DataColumn[] { TableList.Tables[0].Columns["ID"] };
            grid.ItemsSource = TableList.Tables[0].DefaultView;
        }

        /// <summary>
        /// Builds the shared adapter: a select limited to the account's customers, and an update
        /// that writes the grid's columns back matched on both ID and OwnerAccountID. Each mapped
        /// parameter takes its value from the same-named column of the row being saved. Only an
        /// UpdateCommand is defined, so Update writes modified rows; inserts and deletes go through
        /// connector in Add_Click and Delete_Click. The UseCloud setting picks connCloud or conn,
        /// and bool.Parse throws if that key is missing or is not True/False.
        /// </summary>
        public static void InitSQLDataAdapter()
        {
            connector.ConnectionDb();  
            SqlConnection ConnServer;
            if (bool.Parse(System.Configuration.ConfigurationManager.AppSettings["UseCloud"]))
            {
                ConnServer = connector.connCloud;
            }
            else
            {
                ConnServer = connector.conn;
            }

            sqlAdapter = new SqlDataAdapter(" SELECT * FROM [msglist].[dbo].[Customer] where OwnerAccountID = @OwnerAccountID order by ID DESC", ConnServer);
            // AddWithValue stores the value at this call. The ?? replaces a null AccountID with
            // "", which then matches only rows whose owner is the empty string.
            sqlAdapter.SelectCommand.Parameters.AddWithValue("@OwnerAccountID", AccountID ?? "");
            sqlAdapter.UpdateCommand = new SqlCommand("UPDATE [msglist].[dbo].[Customer] SET @ID=ID, First_Name = @First_Name,Last_Name = @Last_Name,Phone = @Phone,Email = @Email,Birthday = @Birthday,Address = @Address,City = @City,State = @State,Zip = @Zip,Last_Time_Sent = @Last_Time_Sent,Default_Sent = @Default_Sent WHERE ID = @ID and OwnerAccountID = @OwnerAccountID", ConnServer);
            sqlAdapter.UpdateCommand.Parameters.Add("@ID", System.Data.SqlDbType.VarChar, 10000, "ID");
            sqlAdapter.UpdateCommand.Parameters.Add("@Phone", System.Data.SqlDbType.VarChar, 10000, "Phone");
            sqlAdapter.UpdateCommand.Parameters.Add("@Email", System.Data.SqlDbType.VarChar, 10000, "Email");
            sqlAdapter.UpdateCommand.Parameters.Add("@Birthday", System.Data.SqlDbType.VarChar, 10000, "Birthday");            
            sqlAdapter.UpdateCommand.Parameters.Add("@First_Name", System.Data.SqlDbType.VarChar, 10000, "First_Name");
            sqlAdapter.UpdateCommand.Parameters.Add("@Last_Name", System.Data.SqlDbType.VarChar, 10000, "Last_Name");
            sqlAdapter.UpdateCommand.Parameters.Add("@Address", System.Data.SqlDbType.VarChar, 10000, "Address");
            sqlAdapter.UpdateCommand.Parameters.Add("@City", System.Data.SqlDbType.VarChar, 10000, "City");
            sqlAdapter.UpdateCommand.Parameters.Add("@State", System.Data.SqlDbType.VarChar, 10000, "State");
            sqlAdapter.UpdateCommand.Parameters.Add("@Zip", System.Data.SqlDbType.VarChar, 10000, "Zip");
            // Last_Time_Sent and Default_Sent are typed DateTime and Bit, so the row's values
            // reach the server as a date and a boolean. The other columns go as VarChar.
            sqlAdapter.UpdateCommand.Parameters.Add("@Last_Time_Sent", System.Data.SqlDbType.DateTime, 10000, "Last_Time_Sent");
            sqlAdapter.UpdateCommand.Parameters.Add("@Default_Sent", System.Data.SqlDbType.Bit, 10000, "Default_Sent");
            sqlAdapter.UpdateCommand.Parameters.AddWithValue("@OwnerAccountID", AccountID ?? "");
        }
        /// <summary>
        /// Runs once the window loads: it restores settings, shows the decoded C value, starts the
        /// special-event thread and applies the language. The account row is read twice and Rows[0]
        /// is used directly, so it throws unless an Account row exists for AccountID. The Locked
        /// value then decides the account texts, and MSG_C is replaced by a locked marker while
        /// Locked is True.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSetting();
            DataSet temp;
            temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
            // The C column goes through EncodingPsw.Decrypt and int.Parse before display. Every
            // place in this page that changes it repeats the same decode, adjust, encode and write
            // steps.
            MSG_C.Content = int.Parse(EncodingPsw.Decrypt(temp.Tables[0].Rows[0]["C"].ToString()));

            DataSet DBUsr = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
            System.Windows.Forms.Application.DoEvents();
            // DoSpecialEvent runs off the UI thread and reaches controls only through
            // Dispatcher.Invoke. Those invokes wait until this handler returns, so LanguageChange
            // below runs before the thread reads the event checkboxes.
            Thread SpecialEventThread = new Thread(DoSpecialEvent);
            SpecialEventThread.Start();
            LanguageChange(MyLanguage);
            // Locked is read as text and parsed with bool.Parse, so it has to read True or False.
            if (bool.Parse(DBUsr.Tables[0].Rows[0]["Locked"].ToString()))
            {
                if (MyLanguage == "English")
                {
                    At.Content = "Your Account Is Not Ative!";
                    Change_Phone.Content = "Ative Here";
                    MSG_C.Content = "Locked";
                }
                else if (MyLanguage == "Chinese")
                {
                    At.Content = "您的账户还没有激活!";
                    Change_Phone.Content = "现在激活";
                    MSG_C.Content = "已锁";
                }

            }
            else
            {

                // The phone number comes from connector.LoginInfo, the row cached at login, not
                // from the freshly read DBUsr. DoOpenAccount and Change_Phone_Click reload that
                // cache after they change the account.
                if (MyLanguage == "English")
                {
                    At.Content = "Your Account Phone Number : " + connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"];
                    Change_Phone.Content = "Change Phone Number";
                }
                else
                {
                    At.Content = "您的号码为 :  " + connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"];
                    Change_Phone.Content = "更换号码";
                }
            }
        }

        /// <summary>
        /// Runs the once-a-day events on its own thread. A DATEDIFF of zero days between
        /// Special_Event and now means they already ran today, so nothing happens. Otherwise it
        /// asks the user, selects the Message tab, reads each enable box through the dispatcher,
        /// runs the enabled events and then stamps Special_Event. The stamp is written only after a
        /// Yes, so a No brings the question back at the next load.
        /// </summary>
        void DoSpecialEvent()
        {
            bool TodayDone;

            if (connector.reDs("select * from msglist.dbo.Account where Datediff(day,Special_Event,getdate())=0 and AccountID = '" + AccountID + "'").Tables[0].Rows.Count != 0)
            {
                TodayDone = true;
            }
            else
            {
                TodayDone = false;
            }

            if (!TodayDone)
            {
                string PopContent = "Check and Send Special Event";
                if (MyLanguage == "English")
                {
                    PopContent = "Check and Send Special Event";
                }
                else if (MyLanguage == "Chinese")
                {
                    PopContent = "是否检测并发送复合条件的今日特殊事件！";
                }

                // This is the WinForms MessageBox shown from the background thread, so the
                // window's own thread keeps running while it waits.
                if (System.Windows.Forms.MessageBox.Show(PopContent, "Special Event?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    MessageTab.Dispatcher.Invoke(new Action(() => {
                        MessageTab.IsSelected = true;
                    }));
               
                    bool IsSentBirthday = false;
                    // IsChecked is a nullable bool, and this cast throws if the box is in its
                    // indeterminate state.
                    Birthday_Event_Enable.Dispatcher.Invoke(new Action(() => {
                        IsSentBirthday = (bool)Birthday_Event_Enable.IsChecked;
                    }));
                    if (IsSentBirthday)
                    {
                        
                        SentEvent_Birthday();
                    }



                    bool IsSentPlanner = false;
                    Planner_Event_Enable.Dispatcher.Invoke(new Action(() => {
                        IsSentPlanner = (bool)Planner_Event_Enable.IsChecked;
                    }));
                    if (IsSentPlanner)
                    {
                        SentEvent_Planner();
                    }

                    // DateTime.Now is concatenated in the current culture's text form. The server
                    // has to parse that format for the DATEDIFF check to match on the next start.
                    connector.UpdateDatabaseLine("update msglist.dbo.Account set Special_Event = '" + DateTime.Now + "' where AccountID = '" + AccountID + "'");
                }
            }
           
        }

        /// <summary>
        /// Restores the event settings, coupon images, email account and log preference from
        /// appSettings and LoginInfo. bool.Parse and int.Parse throw on a missing or malformed key,
        /// and because this runs first in Window_Loaded, such a failure stops the rest of the load.
        /// </summary>
        private void LoadSetting()
        {
            Birthday_Event_Enable.IsChecked = bool.Parse(ConfigurationManager.AppSettings["SentEventBirthday"]);
            Title_Birthday.Text = ConfigurationManager.AppSettings["Title_Birthday"];
            Content_Birthday.Text = ConfigurationManager.AppSettings["Content_Birthday"];

            Planner_Event_Enable.IsChecked = bool.Parse(ConfigurationManager.AppSettings["SentEventPlanner"]);
            Title_Planner.Text = ConfigurationManager.AppSettings["Title_Planner"];
            Content_Planner.Text = ConfigurationManager.AppSettings["Content_Planner"];
            PlannerSchedule.SelectedIndex = int.Parse(ConfigurationManager.AppSettings["PlannerSchedule"]);

            FileName.Text = ConfigurationManager.AppSettings["Coupon_FileName"];
            // A stored name other than the sentinel is loaded from the Coupon folder under the
            // current directory. If building the image throws, the config key is reset to "File
            // Name" so the next start skips it, while FileName.Text keeps the old name for this
            // session.
            if (ConfigurationManager.AppSettings["Coupon_FileName"] != "File Name")
            {
                try
                {
                    image.Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "\\Coupon\\" + FileName.Text, UriKind.Absolute));
                }
                catch
                {
                    ChangeConfiguration("Coupon_FileName", "File Name");
                }
            }

            // The birthday and planner coupons follow the same pattern, but their names live in
            // fields rather than a text box, and those fields keep the stored name even when the
            // catch resets the config.
            FileNameBirthday = ConfigurationManager.AppSettings["Coupon_FileName_Birthday"];
            if (ConfigurationManager.AppSettings["Coupon_FileName_Birthday"]!="File Name")
            {
                try
                {
                    image_Birthday.Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "\\Coupon\\" + FileNameBirthday, UriKind.Absolute));
                }
                catch
                {
                    ChangeConfiguration("Coupon_FileName_Birthday", "File Name");
                }
            }

            FileNamePlanner = ConfigurationManager.AppSettings["Coupon_FileName_Planner"];
            if (ConfigurationManager.AppSettings["Coupon_FileName_Planner"] != "File Name")
            {
                try
                {
                    image_Planner.Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "\\Coupon\\" + FileNamePlanner, UriKind.Absolute));
                }
                catch
                {
                    ChangeConfiguration("Coupon_FileName_Planner", "File Name");
                }
            }
            
            Coupon_Enable_Birthday.IsChecked = bool.Parse(ConfigurationManager.AppSettings["Coupon_Enable_Birthday"]);
            Coupon_Enable_Planner.IsChecked = bool.Parse(ConfigurationManager.AppSettings["Coupon_Enable_Planner"]);

            // The address is read straight from config, while the password goes through
            // ReadEmailAccountPsw. Both are mirrored into the static fields and the Email Setup
            // boxes.
            EmailAccountInProgram = ConfigurationManager.AppSettings["EmailAccount"];
            EmailAccountInProgramPsw = ReadEmailAccountPsw();
            EmailAccount.Text = ConfigurationManager.AppSettings["EmailAccount"];
            EmailPassword.Password = EmailAccountInProgramPsw;

            // An empty Default_RealTime_Log becomes False in the cached LoginInfo row only, so the
            // bool.Parse below and the one in DoSentMessage get a valid value. The database keeps
            // its empty value.
            if (connector.LoginInfo.Tables[0].Rows[0]["Default_RealTime_Log"].ToString() == "")
            {
                connector.LoginInfo.Tables[0].Rows[0]["Default_RealTime_Log"] = false;
            }
           
            // With real-time logging on, the SMS log is loaded now rather than after the first
            // send.
            if (bool.Parse(connector.LoginInfo.Tables[0].Rows[0]["Default_RealTime_Log"].ToString()))
            {
                Real_Time_Log.IsChecked = true;
                RefreshDataSource();
            }
            else
            {
                Real_Time_Log.IsChecked = false;
            }
        }

        /// <summary>
        /// Birthday event: selects this account's enabled customers whose birthday month and day
        /// equal today's, on the calling thread. It then runs DoSentMessage on the UI thread
        /// through the dispatcher, with Quiet set and with the birthday title, content, unit count
        /// and coupon settings.
        /// </summary>
        void SentEvent_Birthday()
        {
                    DataSet Allcustomer = connector.reDs("select * from [msglist].[dbo].[Customer] where Month(Birthday)='" + DateTime.Now.Month + "' and Day(Birthday)='" + DateTime.Now.Day + "' and Default_Sent = 'True' and OwnerAccountID = '" + AccountID + "'");
                    Title_Birthday.Dispatcher.Invoke(new Action(() => {
                       DoSentMessage(Allcustomer, Title_Birthday.Text, Content_Birthday.Text, MessageCountInTotal_Birthday, true, Coupon_Enable_Birthday.IsChecked.Value, FileNameBirthday);
                    }));
        }

        /// <summary>
        /// Planner event: selects every enabled customer of this account, then on the UI thread
        /// decides from PlannerSchedule's index whether today is scheduled. Index 0 sends every
        /// day, 1 to 7 send when today's English DayOfWeek name equals the selected item's text, 8
        /// sends on day 1 and 9 on day 15. Any other index, including -1 for no selection, shows a
        /// message. The customer query runs even on days that are not scheduled.
        /// </summary>
        void SentEvent_Planner()
        {
                    DataSet Allcustomer = connector.reDs("select * from [msglist].[dbo].[Customer] where Default_Sent = 'True' and OwnerAccountID = '" + AccountID + "'");
                    PlannerSchedule.Dispatcher.Invoke(new Action(() => {
                        int SelectedIndex = PlannerSchedule.SelectedIndex;
                        switch (SelectedIndex)
                        {
                            case 0: //Everyday
                                DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                break;
                            case 1: //Monday
                                // The texts are switched to English around the comparison and back
                                // to MyLanguage afterwards, whether or not a message was sent.
                                // DayOfWeek.ToString() gives English names in any culture.
                                LanguageChange("English");
                                if (DateTime.Now.DayOfWeek.ToString().Trim() == PlannerSchedule.SelectionBoxItem.ToString().Trim())
                                {
                                    DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                }
                                LanguageChange(MyLanguage);
                                break;
                            case 2: //Tuesday               
                                LanguageChange("English");
                                if (DateTime.Now.DayOfWeek.ToString().Trim() == PlannerSchedule.SelectionBoxItem.ToString().Trim())
                                {
                                    DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                }
                                LanguageChange(MyLanguage);
                                break;
                            case 3: //Wednesday
                                LanguageChange("English");
                                if (DateTime.Now.DayOfWeek.ToString().Trim() == PlannerSchedule.SelectionBoxItem.ToString().Trim())
                                {
                                    DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                }
                                LanguageChange(MyLanguage);
                                break;
                            case 4: //Thursday
                                LanguageChange("English");
                                if (DateTime.Now.DayOfWeek.ToString().Trim() == PlannerSchedule.SelectionBoxItem.ToString().Trim())
                                {
                                    DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                }
                                LanguageChange(MyLanguage);
                                break;
                            case 5: //Friday
                                LanguageChange("English");
                                if (DateTime.Now.DayOfWeek.ToString().Trim() == PlannerSchedule.SelectionBoxItem.ToString().Trim())
                                {
                                    DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                }
                                LanguageChange(MyLanguage);
                                break;
                            case 6: //Saturday
                                LanguageChange("English");
                                if (DateTime.Now.DayOfWeek.ToString().Trim() == PlannerSchedule.SelectionBoxItem.ToString().Trim())
                                {
                                    DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                }
                                LanguageChange(MyLanguage);
                                break;
                            case 7: //Sunday                    
                                LanguageChange("English");
                                if (DateTime.Now.DayOfWeek.ToString().Trim() == PlannerSchedule.SelectionBoxItem.ToString().Trim())
                                {
                                    DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                }
                                LanguageChange(MyLanguage);
                                break;
                            case 8://First Day Of Month
                                // Day.ToString() has no leading zero, so the first of the month
                                // reads "1" and the fifteenth "15".
                                string Today = DateTime.Now.Day.ToString();
                                if (Today.Trim() == "1")
                                {
                                    DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                }
                                break;
                            case 9:
                                Today = DateTime.Now.Day.ToString();
                                if (Today.Trim() == "15")
                                {
                                    DoSentMessage(Allcustomer, Title_Planner.Text, Content_Planner.Text, MessageCountInTotal_Planner, true, Coupon_Enable_Planner.IsChecked.Value, FileNamePlanner);
                                }
                                break;
                            default:
                                System.Windows.MessageBox.Show("No Planner Selected!");
                                break;
                        }
                    }));
        }

        /// <summary>
        /// Fills a new DataSet through the shared adapter and returns the first table's default
        /// view. Update_Click, Add_Click and Delete_Click cast that view back to get the table to
        /// save. Each call builds a fresh table, so edits not yet saved are dropped when the grid
        /// is refilled.
        /// </summary>
        private DataView GetData()
        {
            DataSet SqlDataSet = new DataSet();

            sqlAdapter.Fill(SqlDataSet);

            return SqlDataSet.Tables[0].DefaultView;

        }
        /// <summary>
        /// Sends the main message to every enabled customer of this account, with dialogs shown
        /// (Quiet is false).
        /// </summary>
        private void Sent_Click(object sender, RoutedEventArgs e)
        {
            DataSet Allcustomer = connector.reDs("select * from [msglist].[dbo].[Customer] where Default_Sent = 'True' and OwnerAccountID = '" + AccountID + "'");
            DoSentMessage(Allcustomer, Title.Text, Content.Text, MessageCountInTotal, false, Coupon_Enable.IsChecked.Value, FileName.Text);
        }

        private void Sent_Date_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedDate.SelectedDates.Count != 0)
            {
                // Targets customers last sent before the first selected date, or never sent. The
                // date is concatenated in its culture text form, so the server's date parsing
                // decides the cut-off.
                DataSet Allcustomer = connector.reDs("select * from [msglist].[dbo].[Customer] where ( Last_Time_Sent < '" + SelectedDate.SelectedDates[0] + "' or Last_Time_Sent is null) and Default_Sent = 'True' and OwnerAccountID = '" + AccountID + "'");
                DoSentMessage(Allcustomer, Title.Text, Content.Text, MessageCountInTotal, false, Coupon_Enable.IsChecked.Value, FileName.Text);
            }
            else
            {
                if (MyLanguage == "English")
                {
                    System.Windows.MessageBox.Show("No Date Selected!");
                }
                else if (MyLanguage == "Chinese")
                {
                    System.Windows.MessageBox.Show("未选择任何日期!");
                }
            }
        }
        private void Sent_Birthday_Click(object sender, RoutedEventArgs e)
        {
            if (SeletedMonth.SelectedIndex != -1)
            {
                // SelectedIndex 0 to 11 maps to months 1 to 12; for example, index 4 selects May
                // birthdays (month 5).
                DataSet Allcustomer = connector.reDs("select * from [msglist].[dbo].[Customer] where Month(Birthday)='" + (SeletedMonth.SelectedIndex + 1) + "' and Default_Sent = 'True'and OwnerAccountID = '" + AccountID + "'");
                DoSentMessage(Allcustomer, Title.Text, Content.Text, MessageCountInTotal, false, Coupon_Enable.IsChecked.Value, FileName.Text);
            }
            else
            {
                if (MyLanguage == "English")
                {
                    System.Windows.MessageBox.Show("No Birthday Month Selected!");
                }
                else if (MyLanguage == "Chinese")
                {
                    System.Windows.MessageBox.Show("未选择任何生日月份!");
                }
            }
        }

        /// <summary>
        /// Sends one message to each row of Allcustomer while showing progress in Process and
        /// label4. It sets Process directly at the start, so it has to run on the UI thread, and
        /// the special events reach it through Dispatcher.Invoke. MessageCount is deducted per
        /// recipient, and SentMMS deducts 3 more and attaches the coupon by file name. Quiet hides
        /// the no-customer, empty-message and sent dialogs, but not the exception or low-balance
        /// dialogs. The SMS log is reloaded afterwards when real-time logging is on, also after an
        /// exception.
        /// </summary>
        void DoSentMessage(DataSet Allcustomer, string Title, string Content, int MessageCount,bool Quiet ,bool SentMMS, string MMSFileName)
        {
            
            try
            {
                Process.Value = 0;
                Process.Minimum = 0;
                Process.Maximum = Allcustomer.Tables[0].Rows.Count;
                // IsFinnal stays true only if no recipient was skipped or stopped and the list and
                // message were not empty. Otherwise the final "sent" dialog is not shown.
                bool IsFinnal = true;

                if (Allcustomer.Tables[0].Rows.Count != 0)
                {
                    // The message counts as empty only when title and content are both empty, so a
                    // title alone is accepted.
                    if (Title+Content !="")
                    {

                        for (int i = 0; i < Allcustomer.Tables[0].Rows.Count; i++)
                        {
                            try
                            {
                                // This method already runs on the UI thread, so Invoke executes
                                // inline and the lambda reads the current value of i.
                                Process.Dispatcher.Invoke(new Action(() => {
                                    Process.Value = Process.Value + 1;
                                    if (MyLanguage == "English")
                                    {
                                        label4.Content = "Sending  " + Allcustomer.Tables[0].Rows[i]["Phone"].ToString() + "    (" + (i + 1).ToString() + "/" + Allcustomer.Tables[0].Rows.Count.ToString() + ")";
                                    }
                                    else
                                    {
                                        label4.Content = "正在发送  " + Allcustomer.Tables[0].Rows[i]["Phone"].ToString() + "    (" + (i + 1).ToString() + "/" + Allcustomer.Tables[0].Rows.Count.ToString() + ")";
                                    }
                                }));
                                // The loop holds the UI thread, so DoEvents is what lets the
                                // progress bar and label repaint between recipients.
                                System.Windows.Forms.Application.DoEvents();
                                DataSet temp;
                                // The account row is re-read for each recipient, so the check and
                                // the deduction start from the value written after the previous
                                // recipient rather than from one read before the loop.
                                temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");

                                if (int.Parse(EncodingPsw.Decrypt(temp.Tables[0].Rows[0]["C"].ToString())) > 0)
                                {
                                    // When the Eztexting_user setting is "E", the send goes
                                    // through eztexting_API with content, phone and title as
                                    // separate arguments. Any other value uses the Twilio client,
                                    // where the title is folded into the body.
                                    if (ConfigurationManager.AppSettings["Eztexting_user"] == "E")
                                    {
                                        eztexting_API.SentMessage(Content, Allcustomer.Tables[0].Rows[i]["Phone"].ToString(), Title);
                                    }
                                    else
                                    {
                                        string FullContent = "";
                                        
                                        // A non-empty title becomes a parenthesized prefix with no
                                        // space after it: title "Sale" with content "20% off"
                                        // sends "(Sale)20% off".
                                        if (Title != "")
                                        {
                                            FullContent = "(" + Title + ")";
                                        }

                                        string AccountSid = "YOUR_TWILIO_ACCOUNT_SID";
                                        string AuthToken = "YOUR_TWILIO_AUTH_TOKEN";

                                        var twilio = new Twilio.TwilioRestClient(AccountSid, AuthToken);

                                        // With SentMMS, the media URL is the fixed upload
                                        // directory plus MMSFileName, so the file must already be
                                        // on that server. The Upload_Coupon handlers put it there
                                        // through FtpConn.
                                        if (SentMMS)
                                        {
                                            string ImageUri = "http://203.0.113.10/coupons/uploadPic/" + MMSFileName;
                                            twilio.SendMessage(TwilioPhoneNumber, Allcustomer.Tables[0].Rows[i]["Phone"].ToString(), FullContent + Content, new string[] { ImageUri });
                                        }
                                        else
                                        {
                                            twilio.SendMessage(TwilioPhoneNumber, Allcustomer.Tables[0].Rows[i]["Phone"].ToString(), FullContent + Content);
                                        }

                                        
                                    }
                                    // The customer's Last_Time_Sent is stamped only after the
                                    // provider call returns. If that call throws, the catch below
                                    // runs and neither this stamp nor the deduction happens for
                                    // that customer.
                                    connector.UpdateDatabaseLine("Update [msglist].[dbo].[Customer] Set Last_Time_Sent = '" + DateTime.Now.ToString() + "' where ID='" + Allcustomer.Tables[0].Rows[i]["ID"].ToString() + "' and OwnerAccountID = '" + AccountID + "'");
                                    // Deduction trace: a decoded value of 100 with MessageCount 2
                                    // becomes 98, or 95 when SentMMS subtracts 3 more. The result
                                    // is encoded with EncodingPsw.Encrypt before it is written
                                    // back.
                                    int NewCount = int.Parse(EncodingPsw.Decrypt(temp.Tables[0].Rows[0]["C"].ToString())) - MessageCount;
                                    if (SentMMS)
                                    {
                                        NewCount = NewCount - 3;
                                    }

                                    string NewCountE = EncodingPsw.Encrypt(NewCount.ToString());

                                    connector.UpdateDatabaseLine("Update [msglist].[dbo].[Account] Set C = '" + NewCountE + "' where AccountID='" + AccountID + "'");
                                    MSG_C.Dispatcher.Invoke(new Action(() => {
                                        MSG_C.Content = NewCount.ToString();
                                    }));
                                }
                                else
                                {
                                    if (MyLanguage == "English")
                                    {
                                        System.Windows.MessageBox.Show("You don't have enough credit left on your account! Please Refill in Account Tab!");
                                    }
                                    else if (MyLanguage == "Chinese")
                                    {
                                        System.Windows.MessageBox.Show("您的点数不足!请在账户选项卡中充值");
                                    }
                                    // When the decoded value is not above zero, the loop stops for
                                    // all remaining recipients, unlike an exception, which skips
                                    // only the current one.
                                    IsFinnal = false;
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {

                                // A failure for one customer shows the exception, resets the
                                // progress display and moves on to the next row, so the bar counts
                                // up again from 0.
                                System.Windows.MessageBox.Show(ex.ToString());
                                CleanProBar();
                                IsFinnal = false;
                            }

                        }
                    }
                    else
                    {
                        if (!Quiet)
                        {
                            if (MyLanguage == "English")
                            {
                                System.Windows.MessageBox.Show("Message Can't be empty!");
                            }
                            else if (MyLanguage == "Chinese")
                            {
                                System.Windows.MessageBox.Show("信息不能为空！");
                            }
                        }
                        IsFinnal = false;
                    }
                }
                else
                {
                    if (!Quiet)
                    {
                        if (MyLanguage == "English")
                        {
                            System.Windows.MessageBox.Show("No Customer Matched!");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("没有任何客人符合条件!");
                        }
                    }
                    IsFinnal = false;
                }

                if (IsFinnal&& !Quiet)
                {
                    if (MyLanguage == "English")
                    {
                        System.Windows.MessageBox.Show("Message Sented!");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("信息已发送!");
                    }
                }
                // Progress is reset on every path that leaves without an exception. The log
                // refresh parses Default_RealTime_Log, which LoadSetting has turned from empty
                // into a boolean.
                CleanProBar();
                ///////////REFRESH LOG
                if (bool.Parse(connector.LoginInfo.Tables[0].Rows[0]["Default_RealTime_Log"].ToString()))
                {
                    RefreshDataSource();
                }
            }
            catch(Exception ex)
            {
                System.Windows.MessageBox.Show("Exception From DosentMessage() :"+Environment.NewLine+ex.ToString());
                ///////////REFRESH LOG
                if (bool.Parse(connector.LoginInfo.Tables[0].Rows[0]["Default_RealTime_Log"].ToString()))
                {
                    RefreshDataSource();
                }
            }
        
        }

        /// <summary>
        /// Replaces the window's DataContext with a new ViewModel built from "All" and asks SMSLog
        /// to reload. Show_Seleted_Date_Click builds the same ViewModel from a date string instead.
        /// </summary>
        private void RefreshDataSource()
        {
            this.DataContext = new ViewModel("All");
            SMSLog.RefreshData();
        }

        /// <summary>
        /// Puts the progress bar back to 0 and label4 back to the ready text in the current
        /// language. It goes through the dispatcher, so it works from either thread.
        /// </summary>
        void CleanProBar()
        {
            Process.Dispatcher.Invoke(new Action(() => {
                Process.Value = 0;
                if (MyLanguage == "English")
                {
                    label4.Content = "Your Message Is Ready To Go";
                }
                else
                {
                    label4.Content = "您的短信已经准备就绪！";
                }
            }));
        }

        /// <summary>
        /// CommitEditing first pushes a cell still being edited into the DataView; otherwise that
        /// last typed value would not be in the table that Update writes.
        /// </summary>
        private void Update_Click(object sender, RoutedEventArgs e)
        {
            grid.View.CommitEditing();
            sqlAdapter.Update(((DataView)grid.DataSource).Table);
        }

        /// <summary>
        /// Adds a blank customer. Pending grid edits are saved first, because the grid is refilled
        /// afterwards and would lose them. The new row gets only the ID, Default_Sent True, this
        /// account as owner and the Business_Tag from LoginInfo as Customer_Tag, and a fresh
        /// GetData shows it.
        /// </summary>
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // The ID is the current time to the millisecond as yyyyMMddHHmmssfff, 17 digits, so a
            // later add gives a larger value when compared as text.
            string ID = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            grid.View.CommitEditing();
            sqlAdapter.Update(((DataView)grid.DataSource).Table);
            connector.AddDatabaseLine("Insert Into [msglist].[dbo].[Customer] (ID,Default_Sent,OwnerAccountID,Customer_Tag) Values(@ID,'True',@OwnerAccountID,@Customer_Tag)", new SqlParameter("@ID", ID), new SqlParameter("@OwnerAccountID", AccountID), new SqlParameter("@Customer_Tag", connector.LoginInfo.Tables[0].Rows[0]["Business_Tag"]));
            grid.DataSource = GetData();
        }

        /// <summary>
        /// Saves pending edits, then deletes the selected customer of this account using the first
        /// column of the selected row as the ID value, and refills the grid. With nothing selected,
        /// it returns after the save.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            grid.View.CommitEditing();
            sqlAdapter.Update(((DataView)grid.DataSource).Table);
            // Get Selected row data
            var selectedRowData = (grid.SelectedItem as DataRowView);
            if (selectedRowData == null) return;
            connector.DelDatabaseLine("Delete From [msglist].[dbo].[Customer] where ID = '" + selectedRowData[0] + "' and OwnerAccountID = '" + AccountID + "'");
            grid.DataSource = GetData();
        }



        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            grid.DataSource = GetData();
        }

        /// <summary>
        /// Prices a custom count at 0.04 per unit plus a 2.99% and 0.30 fee, each rounded to cents.
        /// For 1000: SubTotal is 40, NetService is 40*0.0299+0.30 = 1.496, rounded to 1.5, and
        /// AmountDue is 40*1.0299+0.30 = 41.496, rounded to 41.5. Text rejected by
        /// IsFormGood.IsNumber, or too large for int.Parse, shows EnterAccountErr and leaves
        /// AmountDue and count unchanged.
        /// </summary>
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsFormGood.IsNumber(Count.Text))
                {
                    double SubTotal = Math.Round(int.Parse(Count.Text) * 0.04, 2);
                    double NetService = Math.Round(SubTotal * 0.0299 + 0.30, 2);
                    AmountDue = Math.Round((SubTotal) * 1.0299 + 0.30, 2);

                    sub.Content = "$ " + SubTotal.ToString();
                    Nets.Content = "$ " + NetService.ToString();
                    M_due.Content = "$ " + AmountDue.ToString();
                    count = int.Parse(Count.Text);
                }
                else
                {
                    System.Windows.MessageBox.Show(EnterAccountErr);
                }

            }
            catch
            {
                System.Windows.MessageBox.Show(EnterAccountErr);
            }
        }

        /// <summary>
        /// Activates a locked account. It calls StripeAPI.NewSubCircle with the form's card and
        /// address fields and AmountDue in cents, sets Locked to False, reloads LoginInfo,
        /// refreshes MSG_C and opens BuyNumber_Page modally with false as the last argument. It
        /// returns true only if all of that completes. Any exception, including a non-numeric
        /// expiry month or year, shows ChargeErrMessage with the exception text and returns false,
        /// so the callers skip their charge.
        /// </summary>
        private bool DoOpenAccount()
        {
            try
            {
                StripeAPI T = new StripeAPI("YOUR_STRIPE_SECRET_KEY");
                // (int)(AmountDue * 100) turns dollars into whole cents, so an AmountDue of 41.5
                // is passed as 4150.
                T.NewSubCircle(Name.Text,
                 Number.Text,
                 Cvc.Password,
                 int.Parse(ExpMonth.Text),
                 int.Parse(ExpYear.Text),
                 AddressLine1.Text,
                 AddressLine2.Text,
                 AddressZip.Text,
                 AddressState.Text,
                 "US",
                 "Payment Online",
                 "",
                 Email_C.Text,
                 (int)(AmountDue * 100),
                 "Month5");

                connector.UpdateDatabaseLine("Update [msglist].[dbo].[Account] Set Locked = 'False' where AccountID='" + AccountID + "'");

                // LoginInfo is reloaded by the cached user name and password so that its Locked
                // and Number_On_Account fields reflect the unlock; Change_Phone_Click reads Locked
                // from it.
                connector.LoginInfo = connector.reDs("Select * from msglist.dbo.Account where Owner_UserName= '" + connector.LoginInfo.Tables[0].Rows[0]["Owner_UserName"] + "' and Owner_Password ='" + connector.LoginInfo.Tables[0].Rows[0]["Owner_Password"] + "'");

                DataSet temp;
                temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
                // MSG_C is set again here because Window_Loaded showed the locked marker there
                // while the account was locked.
                MSG_C.Content = int.Parse(EncodingPsw.Decrypt(temp.Tables[0].Rows[0]["C"].ToString()));

                BuyNumber_Page BP = new BuyNumber_Page(Name.Text, Number.Text, Cvc.Password, ExpMonth.Text, ExpYear.Text, AddressLine1.Text, AddressLine2.Text, AddressZip.Text, AddressState.Text, Email_C.Text,false);
                BP.ShowDialog();

                if (MyLanguage == "English")
                {
                    At.Content = "Your Account Phone Number : " + connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"];
                    Change_Phone.Content = "Change Phone Number";
                }
                else if (MyLanguage == "Chinese")
                {
                    At.Content = "您的号码为 : " + connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"];
                    Change_Phone.Content = "更换号码";
                }
                return true;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ChargeErrMessage + Environment.NewLine + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Buys the count priced by Confirm_Click. Locked is read from the database rather than
        /// LoginInfo. A locked account first goes through DoOpenAccount, and the charge follows
        /// only when that returns true; answering No leaves everything unchanged.
        /// </summary>
        private void Pay_Click(object sender, RoutedEventArgs e)
        {
            DataSet temp;
            temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
            if (bool.Parse(temp.Tables[0].Rows[0]["Locked"].ToString()))
            {
                if (System.Windows.Forms.MessageBox.Show(DeOpenAccountErr, "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (DoOpenAccount())
                    {
                        DoCharge();
                    }
                }
            }
            else
            {
                DoCharge();
            }
          
        }


        /// <summary>
        /// Charges AmountDue to the card and adds count to the decoded C value. With AmountDue at 0
        /// nothing happens, so Pay does nothing until Confirm has priced a count, and it does
        /// nothing again after a success because both values are reset. The value is re-read after
        /// the write, so MSG_C shows what the database holds. A payment exception shows its message
        /// and leaves the stored value unchanged.
        /// </summary>
        private void DoCharge()
        {
            if (AmountDue != 0)
            {
                try
                {
                    AmountDue = Math.Round(AmountDue, 2);
                    if (System.Windows.Forms.MessageBox.Show(ChargePop(MyLanguage, AmountDue.ToString()), "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            StripeAPI T = new StripeAPI("YOUR_STRIPE_SECRET_KEY");
                            T.DoChargeNewCus(Name.Text,
                                                 Number.Text,
                                                 Cvc.Password,
                                                 int.Parse(ExpMonth.Text),
                                                 int.Parse(ExpYear.Text),
                                                 AddressLine1.Text,
                                                 AddressLine2.Text,
                                                 AddressZip.Text,
                                                 AddressState.Text,
                                                 "US",
                                                 "Payment Online",
                                                 "",
                                                 Email_C.Text,
                                                 (int)(AmountDue * 100),
                                                 "Charged");

                            if (MyLanguage == "English")
                            {
                                System.Windows.MessageBox.Show("Payment Reviced! Thank you!");
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("已收到付款! 谢谢您！");
                            }


                            DataSet temp;
                            temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
                            // Increase trace: a decoded value of 95 plus a count of 1000 writes
                            // 1095 back, encoded the same way as in DoSentMessage.
                            int NewT = int.Parse(EncodingPsw.Decrypt(temp.Tables[0].Rows[0]["C"].ToString())) + count;

                            string sendback = EncodingPsw.Encrypt(NewT.ToString());

                            connector.UpdateDatabaseLine("Update [msglist].[dbo].[Account] Set C = '" + sendback + "' where AccountID='" + AccountID + "'");

                            temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
                            MSG_C.Content = EncodingPsw.Decrypt(temp.Tables[0].Rows[0]["C"].ToString());

                            count = 0;
                            AmountDue = 0;
                            sub.Content = "$ 0";
                            Nets.Content = "$ 0";
                            M_due.Content = "$ 0";
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Environment.Exit ends the process at once with code 0 on this mouse event, and no window
        /// Closing handlers run.
        /// </summary>
        private void PayMonth(object sender, MouseButtonEventArgs e)
        {
            System.Environment.Exit(0);
        }


        #endregion
        #region EventChange
        /// <summary>
        /// Counts the content in bytes under Encoding.Default, so the count depends on the system
        /// code page. The first unit holds 120 bytes and each further unit 140: 100 bytes gives 1
        /// unit with 20 left, and 300 bytes gives (300-120)/140+2 = 3 units with 140-180%140 = 100
        /// left. The unit count is kept in MessageCountInTotal for the next send.
        /// </summary>
        private void Content_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            int UsedMessageCount = 1;
            int LeftByte = 140;

            int CountInInt = System.Text.Encoding.Default.GetByteCount(Content.Text);

            if (CountInInt <= 120)
            {
                LeftByte = 120 - CountInInt;
            }
            else
            {
                UsedMessageCount = (CountInInt - 120) / 140 + 2;
                LeftByte = 140 - (CountInInt - 120) % 140;
            }

            MessageCountInTotal = UsedMessageCount;

            if (MyLanguage == "English")
            {
                Message_Count.Content = "Credit Count: " + UsedMessageCount + "  "  + "Byte Left in this Credit: " + LeftByte;
            }
            else
            {
                Message_Count.Content = "需使用点数: " + UsedMessageCount + "  " + "该点数剩余字节数: " + LeftByte;
            }

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Keeps the title within 18 bytes under Encoding.Default by cutting its last character
        /// whenever the limit is passed; each run of the handler removes one character.
        /// </summary>
        private void Title_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (System.Text.Encoding.Default.GetByteCount(Title.Text) > 18)
            {
                Title.Text = Title.Text.Substring(0, Title.Text.Length - 1);
            }
        }

        /// <summary>
        /// Uses the same unit and byte computation as Content_EditValueChanged and stores the
        /// result in MessageCountInTotal_Birthday. A language other than the two handled leaves the
        /// label text unchanged.
        /// </summary>
        private void Content_EditValueChanged_Birthday(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            int UsedMessageCount = 1;
            int LeftByte = 140;

            int CountInInt = System.Text.Encoding.Default.GetByteCount(Content_Birthday.Text);

            if (CountInInt <= 120)
            {
                LeftByte = 120 - CountInInt;
            }
            else
            {
                UsedMessageCount = (CountInInt - 120) / 140 + 2;
                LeftByte = 140 - (CountInInt - 120) % 140;
            }

            MessageCountInTotal_Birthday = UsedMessageCount;

            if (MyLanguage == "English")
            {
                Message_Count_Birthday.Content = "Credit Count: " + UsedMessageCount + "  " + "Byte Left in this Credit: " + LeftByte;
            }
            else if (MyLanguage == "Chinese")
            {
                Message_Count_Birthday.Content = "需使用点数: " + UsedMessageCount + "  " + "该点数剩余字节数: " + LeftByte;
            }
            

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Applies the same 18-byte limit, one character per run, to the birthday title.
        /// </summary>
        private void Title_EditValueChanged_Birthday(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (System.Text.Encoding.Default.GetByteCount(Title_Birthday.Text) > 18)
            {
                Title_Birthday.Text = Title_Birthday.Text.Substring(0, Title_Birthday.Text.Length - 1);
            }

        }

        /// <summary>
        /// Uses the same unit and byte computation for the planner content and stores the result in
        /// MessageCountInTotal_Planner for SentEvent_Planner.
        /// </summary>
        private void Content_EditValueChanged_Planner(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            int UsedMessageCount = 1;
            int LeftByte = 140;

            int CountInInt = System.Text.Encoding.Default.GetByteCount(Content_Planner.Text);

            if (CountInInt <= 120)
            {
                LeftByte = 120 - CountInInt;
            }
            else
            {
                UsedMessageCount = (CountInInt - 120) / 140 + 2;
                LeftByte = 140 - (CountInInt - 120) % 140;
            }

            MessageCountInTotal_Planner = UsedMessageCount;

            if (MyLanguage == "English")
            {
                Message_Count_Planner.Content = "Credit Count: " + UsedMessageCount + "  " + "Byte Left in this Credit: " + LeftByte;
            }
            else if (MyLanguage == "Chinese")
            {
                Message_Count_Planner.Content = "需使用点数: " + UsedMessageCount + "  " + "该点数剩余字节数: " + LeftByte;
            }
            

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Applies the same 18-byte limit, one character per run, to the planner title.
        /// </summary>
        private void Title_EditValueChanged_Planner(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (System.Text.Encoding.Default.GetByteCount(Title_Planner.Text) > 18)
            {
                Title_Planner.Text = Title_Planner.Text.Substring(0, Title_Planner.Text.Length - 1);
            }
        }

        #endregion
        #region SpecialEvent
        /// <summary>
        /// Writes one appSettings key into the exe's config file and saves it. The key is removed
        /// before it is added, so the saved file holds only the new value.
        /// ConfigurationManager.AppSettings in the running process is not refreshed here, so later
        /// reads in this process still see the old value until restart.
        /// </summary>
        public static void ChangeConfiguration(string Setting, string Value)
        {
            var configFile = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

            var settings = (AppSettingsSection)configFile.GetSection("appSettings");
            settings.Settings.Remove(Setting);
            settings.Settings.Add(Setting, Value);

            configFile.Save();
        }

        /// <summary>
        /// Saves both events' enable flags, titles, contents, schedule index and coupon flags, then
        /// ends the process, because LoadSetting reads them from AppSettings that this process has
        /// cached. IsChecked.ToString() writes "True" or "False", which bool.Parse reads back; an
        /// indeterminate box would write an empty string.
        /// </summary>
        private void Save_Special_Event_Click(object sender, RoutedEventArgs e)
        {
            ChangeConfiguration("SentEventBirthday", Birthday_Event_Enable.IsChecked.ToString());
            ChangeConfiguration("Title_Birthday", Title_Birthday.Text);
            ChangeConfiguration("Content_Birthday", Content_Birthday.Text);

            ChangeConfiguration("SentEventPlanner", Planner_Event_Enable.IsChecked.ToString());
            ChangeConfiguration("Title_Planner", Title_Planner.Text);
            ChangeConfiguration("Content_Planner", Content_Planner.Text);
            ChangeConfiguration("PlannerSchedule", PlannerSchedule.SelectedIndex.ToString());

            ChangeConfiguration("Coupon_Enable_Birthday", Coupon_Enable_Birthday.IsChecked.ToString());
            ChangeConfiguration("Coupon_Enable_Planner", Coupon_Enable_Planner.IsChecked.ToString());
            System.Windows.MessageBox.Show("Setting have been changed, Program will shutdown! Please restart the program!");
            System.Environment.Exit(0);

        }
        #endregion
        #region MMS
        /// <summary>
        /// These handlers show the 3-credit MMS note while a coupon is enabled for the main,
        /// birthday or planner message and hide it when disabled. Hidden keeps the note's layout
        /// space.
        /// </summary>
        private void Coupon_Enable_Checked(object sender, RoutedEventArgs e)
        {
            Info_MMS.Visibility = Visibility.Visible;
        }

        private void Coupon_Enable_Unchecked(object sender, RoutedEventArgs e)
        {
            Info_MMS.Visibility = Visibility.Hidden;
        }

        private void Coupon_Enable_Checked_Birthday(object sender, RoutedEventArgs e)
        {
            Info_MMS_Birthday.Visibility = Visibility.Visible;
        }

        private void Coupon_Enable_Unchecked_Birthday(object sender, RoutedEventArgs e)
        {
            Info_MMS_Birthday.Visibility = Visibility.Hidden;
        }

        private void Coupon_Enable_Checked_Planner(object sender, RoutedEventArgs e)
        {
            Info_MMS_Planner.Visibility = Visibility.Visible;
        }

        private void Coupon_Enable_Unchecked_Planner(object sender, RoutedEventArgs e)
        {
            Info_MMS_Planner.Visibility = Visibility.Hidden;
        }

        #endregion

        /// <summary>
        /// Uploads a local file under the given name to the fixed coupon directory through clsFTP,
        /// using the FtpAccount settings as credentials. It is static, so it reads the static
        /// MyLanguage. Any exception is reported as a connection error and swallowed, so the caller
        /// goes on with the local copy and the config update even when the upload failed.
        /// </summary>
        public static void FtpConn(string FromPah, string filename)
        {
            clsFTP objFTP = new clsFTP();
            objFTP.UserName = ConfigurationManager.AppSettings["FtpAccount"];
            objFTP.Password = ConfigurationManager.AppSettings["FtpAccountPsw"];
            string FtpUrl = "ftp://203.0.113.10/coupons/uploadPic/";

            objFTP.Uri = new Uri(FtpUrl);

            try
            {
                objFTP.UploadFile(FromPah, filename, true);
            }
            catch (Exception)
            {
                if (MyLanguage == "English")
                {
                    System.Windows.MessageBox.Show("Internet Connection Error!");
                }
                else
                {
                    System.Windows.MessageBox.Show("网络连接错误!");
                }
            }
        }

      

        /// <summary>
        /// Drops a coupon: it shows DefaultCoupon.jpg from the Coupon folder, sets the config key
        /// to the "File Name" sentinel and deletes the named file from the FTP directory, ignoring
        /// image and FTP failures. ClearMainTextBox is true only for the main coupon, whose name
        /// lives in FileName.Text; the callers overwrite the birthday and planner name fields
        /// themselves.
        /// </summary>
        void Clear_Coupon(string CouponFileName,System.Windows.Controls.Image image,bool ClearMainTextBox,string Config)
        {
            if (ClearMainTextBox)
            {
                FileName.Text = "File Name";
            }
            
            try
            {
                image.Source = new BitmapImage(new Uri(Directory.GetCurrentDirectory() + "\\Coupon\\DefaultCoupon.jpg", UriKind.Absolute));
            }
            catch
            {
            }
            
            ChangeConfiguration(Config, "File Name");

            clsFTP objFTP = new clsFTP();
            objFTP.UserName = ConfigurationManager.AppSettings["FtpAccount"];
            objFTP.Password = ConfigurationManager.AppSettings["FtpAccountPsw"];
            string FtpUrl = "ftp://203.0.113.10/coupons/uploadPic/";
            objFTP.Uri = new Uri(FtpUrl);

            try
            {
                objFTP.DeleteFile(CouponFileName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Picks an image, names it from the current time plus its extension, uploads it, copies it
        /// into the Coupon folder under that name and stores the name in config. A cancelled dialog
        /// leaves FileName empty, so nothing happens. Unlike the birthday and planner uploads, this
        /// does not clear the previous main coupon first.
        /// </summary>
        private void Upload_Coupon_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "gif files (*.gif)|*.gif|jpg files (*.jpg)|*.jpg|gif files (*.png)|*.png|All files (*.*)|*.*";
            openFileDialog.ShowDialog();
            if (openFileDialog.FileName != "")
            {
                // The time parts are not zero-padded: month 3, day 7 and 9:05:02 give the year
                // followed by 37952.
                string FileNameInProgram = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();
                string[] SplitFileName0 = openFileDialog.FileName.Split('\\');
                // The extension is the text after the last dot of the file name, so "a.b.png"
                // gives "png", and a name without a dot is used whole.
                string[] SplitFileName1 = SplitFileName0[SplitFileName0.Length - 1].Split('.');
                FileNameInProgram = FileNameInProgram + "." + SplitFileName1[SplitFileName1.Length - 1];
                FileName.Text = FileNameInProgram;
                FtpConn(openFileDialog.FileName, FileNameInProgram);
                // File.Copy overwrites an existing file and has no try around it, so the Coupon
                // folder has to exist. The preview then loads from the original path, not from the
                // copy.
                File.Copy(openFileDialog.FileName, Directory.GetCurrentDirectory() + "\\Coupon\\" + FileNameInProgram, true);      
                ChangeConfiguration("Coupon_FileName", FileNameInProgram);
                image.Source = new BitmapImage(new Uri(openFileDialog.FileName, UriKind.Absolute));
            }
        }

        /// <summary>
        /// Acts only when a coupon name is set, and clears the name box along with the config and
        /// the remote file.
        /// </summary>
        private void Delete_Coupon_Click(object sender, RoutedEventArgs e)
        {
            if (FileName.Text!= "File Name")
            {
                Clear_Coupon(FileName.Text, image, true, "Coupon_FileName");
            }
            

        }

        /// <summary>
        /// Works like Upload_Coupon_Click for the birthday coupon, except that the previous
        /// birthday coupon is cleared first through Clear_Coupon with errors ignored. The new name
        /// goes into FileNameBirthday, which the birthday event sends.
        /// </summary>
        private void Upload_Coupon_Birthday_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "gif files (*.gif)|*.gif|jpg files (*.jpg)|*.jpg|gif files (*.png)|*.png|All files (*.*)|*.*";
            openFileDialog.ShowDialog();
            if (openFileDialog.FileName != "")
            {
                try
                {
                    Clear_Coupon(FileNameBirthday, image_Birthday, false, "Coupon_FileName_Birthday");
                }
                catch
                {

                }

                string FileNameInProgram = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();
                string[] SplitFileName0 = openFileDialog.FileName.Split('\\');
                string[] SplitFileName1 = SplitFileName0[SplitFileName0.Length - 1].Split('.');
                FileNameInProgram = FileNameInProgram + "." + SplitFileName1[SplitFileName1.Length - 1];
                FileNameBirthday = FileNameInProgram;
                FtpConn(openFileDialog.FileName, FileNameInProgram);
                File.Copy(openFileDialog.FileName, Directory.GetCurrentDirectory() + "\\Coupon\\" + FileNameInProgram, true);
                ChangeConfiguration("Coupon_FileName_Birthday", FileNameInProgram);
                image_Birthday.Source = new BitmapImage(new Uri(openFileDialog.FileName, UriKind.Absolute));
            }
        }

        /// <summary>
        /// Works the same way for the planner coupon, which is cleared first, and stores the new
        /// name in FileNamePlanner for SentEvent_Planner.
        /// </summary>
        private void Upload_Coupon_Planner_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "gif files (*.gif)|*.gif|jpg files (*.jpg)|*.jpg|gif files (*.png)|*.png|All files (*.*)|*.*";
            openFileDialog.ShowDialog();
            if (openFileDialog.FileName != "")
            {
                try
                {
                    Clear_Coupon(FileNamePlanner, image_Planner, false, "Coupon_FileName_Planner");
                }
                catch
                {

                }

                string FileNameInProgram = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();
                string[] SplitFileName0 = openFileDialog.FileName.Split('\\');
                string[] SplitFileName1 = SplitFileName0[SplitFileName0.Length - 1].Split('.');
                FileNameInProgram = FileNameInProgram + "." + SplitFileName1[SplitFileName1.Length - 1];
                FileNamePlanner = FileNameInProgram;
                FtpConn(openFileDialog.FileName, FileNameInProgram);
                File.Copy(openFileDialog.FileName, Directory.GetCurrentDirectory() + "\\Coupon\\" + FileNameInProgram, true);
                ChangeConfiguration("Coupon_FileName_Planner", FileNameInProgram);
                image_Planner.Source = new BitmapImage(new Uri(openFileDialog.FileName, UriKind.Absolute));
            }
        }
        #region BuyCredit

        /// <summary>
        /// Charges a fixed package. The price gets the 2.9% and 0.30 fee and is rounded, so
        /// 38*1.029+0.30 = 39.402 becomes 39.4. After the charge, the decoded value grows by
        /// AddNewCount, for example 1000, and MSG_C is re-read. It also resets count, AmountDue and
        /// the custom price labels, dropping any custom quote made before. A No answer or a payment
        /// exception leaves the stored value unchanged.
        /// </summary>
        private void DoChargeAmount(double Price, int AddNewCount)
        {
            Price = Math.Round(Price*(1.029)+0.30, 2);
            if (System.Windows.Forms.MessageBox.Show(ChargePop(MyLanguage, Price.ToString()), "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                try
                {
                    StripeAPI T = new StripeAPI("YOUR_STRIPE_SECRET_KEY");
                    T.DoChargeNewCus(Name.Text,
                                         Number.Text,
                                         Cvc.Password,
                                         int.Parse(ExpMonth.Text),
                                         int.Parse(ExpYear.Text),
                                         AddressLine1.Text,
                                         AddressLine2.Text,
                                         AddressZip.Text,
                                         AddressState.Text,
                                         "US",
                                         "Payment Online",
                                         "",
                                         Email_C.Text,
                                         (int)(Price * 100),
                                         "Charged");

                    System.Windows.MessageBox.Show("Payment Pending! Thank you!");


                    DataSet temp;
                    temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
                    int NewT = int.Parse(EncodingPsw.Decrypt(temp.Tables[0].Rows[0]["C"].ToString())) + AddNewCount;

                    string sendback = EncodingPsw.Encrypt(NewT.ToString());

                    connector.UpdateDatabaseLine("Update [msglist].[dbo].[Account] Set C = '" + sendback + "' where AccountID='" + AccountID + "'");

                    temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
                    MSG_C.Content = EncodingPsw.Decrypt(temp.Tables[0].Rows[0]["C"].ToString());

                    count = 0;
                    AmountDue = 0;
                    sub.Content = "$ 0";
                    Nets.Content = "$ 0";
                    M_due.Content = "$ 0";
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }



            }

            
        }



        /// <summary>
        /// Each package button reads Locked from the database, offers activation through
        /// DoOpenAccount when locked, and charges its package only when activation succeeded or was
        /// not needed. The pairs are 38 for 1000, 175 for 5000, 300 for 10000, 1250 for 50000 and
        /// 2000 for 100000.
        /// </summary>
        private void B1000_Click(object sender, RoutedEventArgs e)
        {
            DataSet temp;
            temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
            if (bool.Parse(temp.Tables[0].Rows[0]["Locked"].ToString()))
            {
                if (System.Windows.Forms.MessageBox.Show(DeOpenAccountErr, "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (DoOpenAccount())
                    {
                        DoChargeAmount(38, 1000);
                    }
                }
            }
            else
            {
                DoChargeAmount(38, 1000);
            }
        }



        /// <summary>
        /// Same flow as B1000_Click with a price of 175 and 5000 added.
        /// </summary>
        private void B5000_Click(object sender, RoutedEventArgs e)
        {
            DataSet temp;
            temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
            if (bool.Parse(temp.Tables[0].Rows[0]["Locked"].ToString()))
            {
                if (System.Windows.Forms.MessageBox.Show(DeOpenAccountErr, "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (DoOpenAccount())
                    {
                        DoChargeAmount(175, 5000);
                    }
                }
            }
            else
            {
                DoChargeAmount(175, 5000);
            }
        }

        /// <summary>
        /// Same flow with a price of 300 and 10000 added.
        /// </summary>
        private void B10000_Click(object sender, RoutedEventArgs e)
        {
            DataSet temp;
            temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
            if (bool.Parse(temp.Tables[0].Rows[0]["Locked"].ToString()))
            {
                if (System.Windows.Forms.MessageBox.Show(DeOpenAccountErr, "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (DoOpenAccount())
                    {
                        DoChargeAmount(300, 10000);
                    }
                }
            }
            else
            {
                DoChargeAmount(300, 10000);
            }
        }

        /// <summary>
        /// Same flow with a price of 1250 and 50000 added.
        /// </summary>
        private void B50000_Click(object sender, RoutedEventArgs e)
        {
            DataSet temp;
            temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
            if (bool.Parse(temp.Tables[0].Rows[0]["Locked"].ToString()))
            {
                if (System.Windows.Forms.MessageBox.Show(DeOpenAccountErr, "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (DoOpenAccount())
                    {
                        DoChargeAmount(1250, 50000);
                    }
                }
            }
            else
            {
                DoChargeAmount(1250, 50000);
            }
        }

        /// <summary>
        /// Same flow with a price of 2000 and 100000 added.
        /// </summary>
        private void B100000_Click(object sender, RoutedEventArgs e)
        {
            DataSet temp;
            temp = connector.reDs("select * from msglist.dbo.Account where AccountID = '" + AccountID + "'");
            if (bool.Parse(temp.Tables[0].Rows[0]["Locked"].ToString()))
            {
                if (System.Windows.Forms.MessageBox.Show(DeOpenAccountErr, "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (DoOpenAccount())
                    {
                        DoChargeAmount(2000, 100000);
                    }
                }
            }
            else
            {
                DoChargeAmount(2000, 100000);
            }
        }

        #endregion

        private void Change_Phone_Click(object sender, RoutedEventArgs e)
        {

            if (bool.Parse(connector.LoginInfo.Tables[0].Rows[0]["Locked"].ToString()))
            {
                if (System.Windows.Forms.MessageBox.Show(DeOpenAccountErr, "Continue?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    DoOpenAccount();
                }
            }
            else if (Name.Text != "" && Number.Text != "" && Cvc.Password != "" && ExpMonth.Text != "" && ExpYear.Text != "" && AddressLine1.Text != "" && AddressZip.Text != "" && AddressState.Text != "")
            {

                BuyNumber_Page BP = new BuyNumber_Page(Name.Text, Number.Text, Cvc.Password, ExpMonth.Text, ExpYear.Text, AddressLine1.Text, AddressLine2.Text, AddressZip.Text, AddressState.Text,Email_C.Text ,true);
                BP.ShowDialog();

                connector.LoginInfo = connector.reDs("Select * from msglist.dbo.Account where Owner_UserName= '" + connector.LoginInfo.Tables[0].Rows[0]["Owner_UserName"] + "' and Owner_Password ='" + connector.LoginInfo.Tables[0].Rows[0]["Owner_Password"] + "'");
                if (MyLanguage == "English")
                {
                    At.Content = "Your Account Phone Number : " + connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"];
                }
                else if (MyLanguage == "Chinese")
                {
                    At.Content = "您的号码为 : " + connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"];
                }
            }
            else
            {
                System.Windows.MessageBox.Show(ChargeErrMessage);
            }

        }

        /// <summary>
        /// Starts explorer.exe with a fixed web address, which Windows opens in the default
        /// browser; this is the page referred to in step 2 of the email setup.
        /// </summary>
        private void OpenB_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("explorer.exe", "https://www.google.com/settings/u/1/security/lesssecureapps");
        }

        /// <summary>
        /// Keeps the address and password in the static fields for sending. The address is written
        /// to config as plain text, and the password as Base64 of its protected UTF-8 bytes under
        /// CurrentUser scope, so only the same Windows user can read it back.
        /// </summary>
        private void Save_Email_Click(object sender, RoutedEventArgs e)
        {
            EmailAccountInProgram = EmailAccount.Text;
            EmailAccountInProgramPsw = EmailPassword.Password;
            ChangeConfiguration("EmailAccount", EmailAccountInProgram);
            ChangeConfiguration("EmailAccountPsw", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(EmailAccountInProgramPsw), null, DataProtectionScope.CurrentUser)));
        }

        //邮箱密码经 Windows 数据保护(DPAPI)加密后存于配置文件; 解不开的按旧版的明文读取
        private static string ReadEmailAccountPsw()
        {
            // A missing key gives null, which FromBase64String rejects, so the catch then returns
            // null.
            string Saved = ConfigurationManager.AppSettings["EmailAccountPsw"];
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(Saved), null, DataProtectionScope.CurrentUser));
            }
            catch
            {
                return Saved;
            }
        }

        /// <summary>
        /// Sends the Email Setup subject and HTML body to each row's Email address, with the
        /// business name from LoginInfo, through Email_Sent.SendMailUseZj. An exception from a send
        /// leaves the method, so later rows are not reached and no dialog appears. Quiet suppresses
        /// both the success and the no-match dialogs.
        /// </summary>
        void DoSentEmail(DataSet Allcustomer,bool Quiet)
        {
            if (Allcustomer.Tables[0].Rows.Count != 0)
            {

                for (int i = 0; i < Allcustomer.Tables[0].Rows.Count; i++)
                {
                    Email_Sent.SendMailUseZj(Subject.Text, EmailContent.HtmlText, connector.LoginInfo.Tables[0].Rows[0]["Owner_BusinessName"].ToString(), Allcustomer.Tables[0].Rows[i]["Email"].ToString());
                            
                }
                
                if (!Quiet)
                {
                    if (MyLanguage == "English")
                    {
                        System.Windows.MessageBox.Show("All Email Sent!");
                    }
                    else if (MyLanguage == "Chinese")
                    {
                        System.Windows.MessageBox.Show("电子邮件发送成功！");
                    }
                }
            }
            else
            {
                if (!Quiet)
                {
                    if (MyLanguage == "English")
                    {
                        System.Windows.MessageBox.Show("No Mathched Customer!");
                    }
                    else if (MyLanguage == "Chinese")
                    {
                        System.Windows.MessageBox.Show("没有符合条件的客人！");
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 targets all enabled customers, 1 birthdays today, 2 birthdays this month and 3
        /// birthdays next month. Any other index, including -1, sends nothing.
        /// </summary>
        private void Sent_Email_Click(object sender, RoutedEventArgs e)
        {
            if (SeletedEmailCustomer.SelectedIndex == 0)
            {
                DataSet Allcustomer = connector.reDs("select * from [msglist].[dbo].[Customer] where Default_Sent = 'True' and OwnerAccountID = '" + AccountID + "'");
                DoSentEmail(Allcustomer, false);
            }
            else if (SeletedEmailCustomer.SelectedIndex == 1)
            {
                DataSet Allcustomer = connector.reDs("select * from [msglist].[dbo].[Customer] where Month(Birthday)='" + DateTime.Now.Month + "' and Day(Birthday)='" + DateTime.Now.Day + "' and Default_Sent = 'True' and OwnerAccountID = '" + AccountID + "'");
                DoSentEmail(Allcustomer, false);
            }
            else if (SeletedEmailCustomer.SelectedIndex == 2)
            {
                DataSet Allcustomer = connector.reDs("select * from [msglist].[dbo].[Customer] where Month(Birthday)='" + DateTime.Now.Month + "' and Default_Sent = 'True'and OwnerAccountID = '" + AccountID + "'");
                DoSentEmail(Allcustomer, false);
            }
            else if (SeletedEmailCustomer.SelectedIndex == 3)
            {
                // Month % 12 + 1 wraps December to January: 12 gives 1, while 6 gives 7.
                DataSet Allcustomer = connector.reDs("select * from [msglist].[dbo].[Customer] where Month(Birthday)='" + (DateTime.Now.Month % 12 + 1)+ "' and Default_Sent = 'True'and OwnerAccountID = '" + AccountID + "'");
                DoSentEmail(Allcustomer, false);
            }
        }

        /// <summary>
        /// Reloads the full log through RefreshDataSource.
        /// </summary>
        private void Show_All_Click(object sender, RoutedEventArgs e)
        {
            RefreshDataSource();
        }

        /// <summary>
        /// Takes Log_Date's date at midnight and hands its culture-formatted text to ViewModel.
        /// Unlike Show_All, it does not call SMSLog.RefreshData.
        /// </summary>
        private void Show_Seleted_Date_Click(object sender, RoutedEventArgs e)
        {
            DateTime LogTime = Log_Date.DateTime;
            LogTime = LogTime.Date;
            if (LogTime.ToString() != "")
            {
                LogTime = Log_Date.DateTime;
                LogTime = LogTime.Date;
                this.DataContext = new ViewModel(LogTime.ToString());
            }
        }

        /// <summary>
        /// Stores the preference both in the Account row and in the cached LoginInfo row, which
        /// LoadSetting and DoSentMessage read, then loads the log.
        /// </summary>
        private void Real_Time_Log_Checked(object sender, RoutedEventArgs e)
        {
            connector.UpdateDatabaseLine("update msglist.dbo.Account set Default_RealTime_Log= '" + true.ToString() + "' where AccountID = '" + connector.LoginInfo.Tables[0].Rows[0]["AccountID"] + "'");
            connector.LoginInfo.Tables[0].Rows[0]["Default_RealTime_Log"] = true;
            RefreshDataSource();
        }

        /// <summary>
        /// Clears the stored preference the same way, then sets DataContext to null before
        /// SMSLog.RefreshData, so the refresh runs with no ViewModel behind the window.
        /// </summary>
        private void Real_Time_Log_Unchecked(object sender, RoutedEventArgs e)
        {
            connector.UpdateDatabaseLine("update msglist.dbo.Account set Default_RealTime_Log= '" + false.ToString() + "' where AccountID = '" + connector.LoginInfo.Tables[0].Rows[0]["AccountID"] + "'");
            connector.LoginInfo.Tables[0].Rows[0]["Default_RealTime_Log"] = false;
            this.DataContext = null;
            SMSLog.RefreshData();
        }

        
    }
}
