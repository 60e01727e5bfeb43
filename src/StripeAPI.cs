/*
 * Wraps Stripe.net calls made with one API key. Each creation method builds a customer from the
 * given card and billing details and stores it in stripeCustomer, then stops, charges it through
 * GetCharge, or subscribes it to a plan. GetCharge bills whichever customer was stored last, so it
 * works only after a creation method has run on the same instance; otherwise stripeCustomer is
 * null and reading its Id throws. Errors from the Stripe service reach the caller as exceptions.
 */
using Stripe;

namespace RalnoRen
{
    /// <summary>
/// 主要 用于访问店内的 APIKEY
/// 收款时 葳跞 APIKEY 和卡种类信息
/// </summary>
    class StripeAPI
    {
        /// <summary>
        /// Every service object here is created with this key from the constructor.
        /// </summary>
        private string APIkeyGlo;

        /// <summary>
        /// Set by each creation method and replaced by the next; GetCharge charges this customer.
        /// </summary>
        private Stripe.StripeCustomer stripeCustomer;//<--api调用

        //8. 主构造器 创建API 只有一个参数
        public StripeAPI(string APIkey)
        {
            APIkeyGlo = APIkey;     
        }

        /// <summary>
        /// Creates the customer with the card attached but takes no payment; month and year are
        /// sent as decimal text, so 7 becomes "7".
        /// </summary>
        public void NewCusNoCharge(string NameP,string NumberP, string CvcP, int ExpMonthP, int ExpYearP, string AddressLine1P, string AddressLine2P, string AddressZipP, string AddressStateP, string AddressCountryP, string DescriptionP, string CityP, string EmailP)
        {
            //客户类
            StripeCustomerCreateOptions myStripeCustomerCreateOptions_1 = new StripeCustomerCreateOptions();

            //Email意义不大 只是一个用户名 在 Strip帐号做唯一性参考的时候 可以跟 选项中的 Description一致
            myStripeCustomerCreateOptions_1.Email = EmailP;

            myStripeCustomerCreateOptions_1.Description = DescriptionP;//描述就当做Email用 或者 某些业务描述类

            //收款卡类
            myStripeCustomerCreateOptions_1.SourceCard = new SourceCard()
            {

                Number = NumberP,
                ExpirationYear = ExpYearP.ToString(),
                ExpirationMonth = ExpMonthP.ToString(),
                AddressCountry = AddressCountryP,
                AddressLine1 = AddressLine1P,
                AddressLine2 = AddressLine2P,
                AddressCity = CityP,
                AddressState = AddressStateP,
                AddressZip = AddressZipP,
                Name = NameP,
                Cvc = CvcP
            };

            //客户类
            StripeCustomerService myStripeCustomerService = new StripeCustomerService(APIkeyGlo);
            stripeCustomer = myStripeCustomerService.Create(myStripeCustomerCreateOptions_1);


        }

        /// <summary>
        /// Same customer creation as NewCusNoCharge, then charges Amount, in cents, with ChargeDes
        /// as the description.
        /// </summary>
        public void DoChargeNewCus(string NameP, string NumberP, string CvcP, int ExpMonthP, int ExpYearP, string AddressLine1P, string AddressLine2P, string AddressZipP, string AddressStateP, string AddressCountryP, string DescriptionP, string CityP, string EmailP,int Amount,string ChargeDes)
        {
            //客户类
            StripeCustomerCreateOptions myStripeCustomerCreateOptions_1 = new StripeCustomerCreateOptions();

            //Email意义不大 只是一个用户名 在 Strip帐号做唯一性参考的时候 可以跟 选项中的 Description一致
            myStripeCustomerCreateOptions_1.Email = EmailP;

            myStripeCustomerCreateOptions_1.Description = DescriptionP;//描述就当做Email用 或者 某些业务描述类

            //收款卡类
            myStripeCustomerCreateOptions_1.SourceCard = new SourceCard()
            {

                Number = NumberP,
                ExpirationYear = ExpYearP.ToString(),
                ExpirationMonth = ExpMonthP.ToString(),
                AddressCountry = AddressCountryP,
                AddressLine1 = AddressLine1P,
                AddressLine2 = AddressLine2P,
                AddressCity = CityP,
                AddressState = AddressStateP,
                AddressZip = AddressZipP,
                Name = NameP,
                Cvc = CvcP
            };

            //客户类
            StripeCustomerService myStripeCustomerService = new StripeCustomerService(APIkeyGlo);
            // The customer must exist before GetCharge runs, since the charge is bound to its Id.
            stripeCustomer = myStripeCustomerService.Create(myStripeCustomerCreateOptions_1);

            //----------------扣款-----------
            GetCharge(Amount, ChargeDes);
        }

        
        //9.  根据 之前获取的客户类 和 价格 描述 还有全局API 做 消费

        /// <summary>
        /// 根据某张信用卡创建 收款 两个参数分别为想要支付的 金额 和 做 
        /// </summary>
        /// <param name="AmountinCent"></param>
        /// <param name="DescriptionP"></param>
        public void GetCharge(int AmountinCent, string DescriptionP)
        {
            //价格
            StripeChargeCreateOptions myStripeChargeCreateOptions_1 = new StripeChargeCreateOptions();

            //价格初始化
            myStripeChargeCreateOptions_1.Amount = AmountinCent;
            // Amount is in the smallest unit of this currency, so 1250 charges 12.50 US dollars.
            myStripeChargeCreateOptions_1.Currency = "usd";
            myStripeChargeCreateOptions_1.Description = DescriptionP;

            //将客户付费对象与 付费价格 绑定
            myStripeChargeCreateOptions_1.CustomerId = stripeCustomer.Id;

            //扣款控制 无需设置
            myStripeChargeCreateOptions_1.Capture = true;

            // With Capture set, the charge is collected at once rather than only authorized; the
            // returned charge is not kept.
            StripeChargeService stripeChargeService = new StripeChargeService(APIkeyGlo);
            StripeCharge stripeCharge = stripeChargeService.Create(myStripeChargeCreateOptions_1);
        }

        /// <summary>
        /// Creates the customer like the other methods, then subscribes it to the plan named by
        /// PlanID, so billing follows that plan as set up on the Stripe account.
        /// </summary>
        public void NewSubCircle(string NameP, string NumberP, string CvcP, int ExpMonthP, int ExpYearP, string AddressLine1P, string AddressLine2P, string AddressZipP, string AddressStateP, string AddressCountryP, string DescriptionP, string CityP, string EmailP,int Amount,string PlanID)
        {
            //客户类
            StripeCustomerCreateOptions myStripeCustomerCreateOptions_1 = new StripeCustomerCreateOptions();

            //Email意义不大 只是一个用户名 在 Strip帐号做唯一性参考的时候 可以跟 选项中的 Description一致
            myStripeCustomerCreateOptions_1.Email = EmailP;

            myStripeCustomerCreateOptions_1.Description = DescriptionP;//描述就当做Email用 或者 某些业务描述类

            //收款卡类
            myStripeCustomerCreateOptions_1.SourceCard = new SourceCard()
            {

                Number = NumberP,
                ExpirationYear = ExpYearP.ToString(),
                ExpirationMonth = ExpMonthP.ToString(),
                AddressCountry = AddressCountryP,
                AddressLine1 = AddressLine1P,
                AddressLine2 = AddressLine2P,
                AddressCity = CityP,
                AddressState = AddressStateP,
                AddressZip = AddressZipP,
                Name = NameP,
                Cvc = CvcP
            };

            //客户类
            StripeCustomerService myStripeCustomerService = new StripeCustomerService(APIkeyGlo);
            stripeCustomer = myStripeCustomerService.Create(myStripeCustomerCreateOptions_1);

            //---------------订阅----------------------
            StripeSubscriptionService apiService = new StripeSubscriptionService();
            // This service receives its key through ApiKey after construction instead of through
            // its constructor.
            apiService.ApiKey = APIkeyGlo;
            apiService.Create(stripeCustomer.Id, PlanID);

        }
    }
}
