namespace ASP
{
    /// <summary>
    /// The application class that the designer files name; the application has no Global.asax events.
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}
