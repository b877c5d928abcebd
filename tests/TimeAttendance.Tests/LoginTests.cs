/*
 * Drives the login form through a Browser: the seeded account must reach the landing page with its
 * menu, while an empty or wrong password stays on the login page with the error.
 */
using Xunit;

public class LoginTests
{
    [Fact]
    public void The_seeded_login_lands_on_the_landing_page_with_its_menu()
    {
        Browser b = new Browser();
        b.Login("admin", "admin123");
        Assert.EndsWith("/Transactions/TransactionLandingPage.aspx", b.Url.AbsolutePath);
        Assert.Contains("Work From Home", b.Html);
    }

    [Fact]
    public void An_empty_or_wrong_password_is_refused()
    {
        Browser b = new Browser();
        // One browser tries both bad passwords in turn, so each refusal must leave it on the login
        // page.
        foreach (string password in new[] { "", "wrong" })
        {
            b.Login("admin", password);
            Assert.EndsWith("/index.aspx", b.Url.AbsolutePath);
            Assert.Contains("Invalid User ID or Password.", b.Html);
        }
    }
}
