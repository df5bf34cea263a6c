/*
 * Checks the launch sync and SignHelper's request signing, with expected signatures worked out by
 * hand with md5sum.
 */
using System.Collections.Generic;
using System.Linq;
using VelvoLio.Utility;
using Xunit;

namespace VelvoLio.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaunchSyncsAndShowsTheStartPage()
        {
            using (var phone = new Phone())
            {
                // Launch registers exactly one client on the server and keeps its ClientID in the
                // user cache; with nobody logged in it ends on LogRegPage.
                Assert.Equal(phone.State.Clients.Values.Single(), StorageSettings.UserCache.Value.ClientID);
                Assert.Equal("http://tb.himg.baidu.com/sys/portraitn/item/", StorageSettings.HeadImgUrl.Value);
                Assert.Equal("/View/LogRegPage.xaml", phone.Page);
            }
        }

        [Fact]
        public void SignEncodesValuesAndSignsSortedPairs()
        {
            // 期望值由 md5sum 算出：BDUSS=b_phone_imei=2_phone_imei=1passwd=a+b/=un=张 三YOUR_SIGN_KEY
            var body = SignHelper.GetParaWithSign(new List<string> { "un=张 三", "BDUSS=b", "_phone_imei=2", "passwd=a+b/=", "_phone_imei=1" });
            Assert.Equal("un=%E5%BC%A0+%E4%B8%89&BDUSS=b&_phone_imei=2&passwd=a%2Bb%2F%3D&_phone_imei=1&sign=77F4E565B8B91FF804D76AD921C6C4D6", body);
        }

        [Fact]
        public void SignOfTwoListsSendsParaAsItStandsAndSignsOrderArray()
        {
            // 期望值由 md5sum 算出：a=1kw=吧YOUR_SIGN_KEY
            var body = SignHelper.GetParaWithSign(new List<string> { "kw=%E5%90%A7", "a=1" }, new List<string> { "kw=吧", "a=1" });
            Assert.Equal("kw=%E5%90%A7&a=1&sign=8BC8D73F76563DDAEC6F6CB9A1A6CEF5", body);
        }
    }
}
