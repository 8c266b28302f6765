/*
 * Integration tests against one ServiceFixture that xUnit shares across every test in the class.
 * Because the service keeps state between tests, each test logs in with its own phone number and
 * so gets its own account. Calls go through APIHelper methods or through raw GET requests built on
 * APIHelper.BaseUrl. Result codes are read from the "code" field of the JSON reply.
 */
using DMSkin.CloudMusic.Helper;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Xunit;

namespace CALNOLOR.Tests
{
    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        private readonly APIHelper api = new APIHelper();
        private readonly ServiceFixture service;

        public ServiceTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void StartupVersionEqualsAppVersionSetting()
        {
            // The expected version is the "version" appSetting from the config file of the
            // assembly that holds APIHelper.
            string version = ConfigurationManager.OpenExeConfiguration(typeof(APIHelper).Assembly.Location).AppSettings.Settings["version"].Value;

            Assert.Equal(version, JObject.Parse(api.GetProductVersion())["code"].ToString());
        }

        [Fact]
        public void PhoneLoginNeedsTheLastCodeSentToThatPhone()
        {
            Get("GetPhoneCodeByTencent?phone=13800000004");
            string code = service.SmsCode("13800000004");
            // The code plus one, wrapped to four digits: "0042" becomes "0043" and "9999" becomes
            // "0000".
            string wrong = ((int.Parse(code) + 1) % 10000).ToString("D4");

            // The attempts run in order: an empty code, a wrong code, the right code on another
            // phone, the right code, then that code again. Only the fourth attempt returns "1", so
            // a used code is refused.
            Assert.Equal(new[] { "0", "0", "0", "1", "0" }, new[] { "13800000004&verifycode=", "13800000004&verifycode=" + wrong, "13800000005&verifycode=" + code, "13800000004&verifycode=" + code, "13800000004&verifycode=" + code }.Select(query => JObject.Parse(Get("LoginRegistWithPhone?producttype=PDF&phone=" + query))["code"].ToString()));
        }

        [Fact]
        public void FourthMachineOfOneAccountIsRefused()
        {
            int userId = PhoneLogin("13800000001");

            // m1 to m3 are accepted and m4 gets "2". Registering m1 again still returns "0".
            Assert.Equal(new[] { "0", "0", "0", "2", "0" }, new[] { "m1", "m2", "m3", "m4", "m1" }.Select(code => JObject.Parse(api.InsertMachineCode(code, userId, "PDF"))["code"].ToString()));
        }

        [Fact]
        public void MembershipPricesParseAsDecimals()
        {
            JObject product = JObject.Parse(api.GetProductInfo());

            // Assert.All fails if decimal.Parse throws for any level. Parsing uses the current
            // culture.
            Assert.All(new[] { "pricelevel1", "pricelevel2", "pricelevel3" }, level => decimal.Parse(product["code"][level].ToString()));
        }

        [Fact]
        public void HistoryHoldsTheRecordOnlyForItsUserAndType()
        {
            int userId = PhoneLogin("13800000002");
            int otherId = PhoneLogin("13800000003");
            // The values contain non-ASCII text, spaces, ampersands and backslashes, so they must
            // survive encoding both ways.
            var record = new { oldname = "报告 A&B.pdf", oldpath = @"C:\文档\报告 A&B.pdf", newname = "报告 A&B.docx", newpath = @"C:\文档\报告 A&B.docx", type = "PDF1" };

            api.InserFileConverData(record.oldname, record.oldpath, record.newname, record.newpath, record.type, userId);

            JObject found = (JObject)Assert.Single(JObject.Parse(api.GetFileConverData(userId, "PDF1"))["data"]);
            // Both sides are serialised to text, so the reply's fields must come in the same order
            // as the anonymous type's.
            Assert.Equal(JObject.FromObject(record).ToString(), new JObject(found.Properties().Where(p => p.Name != "createtime")).ToString());
            // ParseExact throws unless createtime matches this exact format.
            DateTime.ParseExact(found["createtime"].ToString(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.Empty(JObject.Parse(api.GetFileConverData(userId, "PDF2"))["data"]);
            Assert.Empty(JObject.Parse(api.GetFileConverData(otherId, "PDF1"))["data"]);
        }

        /// <summary>
        /// Finds or creates the user of a phone as LoginWindow's phone login does: an SMS code first, then the login with it.
        /// </summary>
        private int PhoneLogin(string phone)
        {
            Get("GetPhoneCodeByTencent?phone=" + phone);
            return (int)JObject.Parse(Get("LoginRegistWithPhone?phone=" + phone + "&producttype=PDF&verifycode=" + service.SmsCode(phone)))["data"]["id"];
        }

        /// <summary>
        /// A service call by its own URL, as LoginWindow, MainWindow and VIPWindow make them.
        /// </summary>
        private static string Get(string action)
        {
            // UTF-8 decoding keeps non-ASCII text in replies intact. The action is appended to the
            // base URL unescaped.
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(APIHelper.BaseUrl + action);
            }
        }
    }
}
