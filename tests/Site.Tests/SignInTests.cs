using System.Collections.Generic;
using Xunit;

namespace Site.Tests
{
    public class SignInTests
    {
        [Fact]
        public void AdministratorSignsInAndReachesThePages()
        {
            Site site = Site.SignIn();
            Assert.EndsWith("/DashBoard.aspx", site.Address.AbsolutePath);
            Assert.Contains("<Level_Name>Head Office</Level_Name>", site.Get("Masters/getLevel.aspx?level=0"));
        }

        [Fact]
        public void WrongPasswordIsRefusedAndSetsNoSession()
        {
            Site site = Site.SignIn("admin", "not-the-password");
            Assert.Contains("Invalid user name or password.", site.Html);
            site.Get("Masters/getLevel.aspx?level=0");
            Assert.EndsWith("/Index.aspx", site.Address.AbsolutePath);
        }
    }
}
