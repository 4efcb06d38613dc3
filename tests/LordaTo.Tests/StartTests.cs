/*
 * Checks two start-up paths against the local server that StandIn starts: the version check in
 * Comm.InitConfig and a login through LoginFrm. Each test arms Ui.AnswerMessageBox before acting,
 * so a timer clicks the box while the action waits, then compares the captured text.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using LordaTo.api;
using Xunit;

namespace LordaTo.Tests
{
    /// <summary>The start's version check and the login, against the stand-in server.</summary>
    public class StartTests
    {
        public StartTests()
        {
            // Every test instance calls this, but the server is created only once per run.
            StandIn.Start();
        }

        [Fact]
        public void InitConfig_shows_the_refusal_and_throws()
        {
            Comm.api = null;
            // Armed before the call, since the modal box holds InitConfig until the timer clicks
            // OK.
            Func<string> shown = Ui.AnswerMessageBox("OK");

            Exception ex = Assert.Throws<Exception>(() => Comm.InitConfig());

            Assert.Equal("该版本已经不能使用,请去官方下载最新版本!", shown());
            // The exception carries the same text the box showed.
            Assert.Equal(shown(), ex.Message);
        }

        [Fact]
        public void Login_is_refused_and_the_button_comes_back()
        {
            using (var login = new LoginFrm())
            {
                login.Show();
                Ui.Field<TextBox>(login, "emailTxt").Text = "user@example.com";
                Ui.Field<TextBox>(login, "signkeyTxt").Text = "ABCD-1234";
                Func<string> shown = Ui.AnswerMessageBox("OK");

                Ui.Click(login, "okButton");

                Button ok = Ui.Field<Button>(login, "okButton");
                Assert.Equal("没有此账号!", shown());
                Assert.True(ok.Enabled);
                Assert.Equal("登录", ok.Text);
                // A failed login still leaves the machine key filled, as exactly 40 uppercase hex
                // characters.
                Assert.Matches(new Regex("^[0-9A-F]{40}$"), Ui.Field<TextBox>(login, "txtMachinekey").Text);
            }
        }
    }
}
