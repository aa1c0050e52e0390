namespace Messages.AI2
{
    /// <summary>
    /// How the black-box scanner signs in to the site. Puppeteer runs a recorded browser script.
    /// </summary>
    public enum AuthType
    {
        None = 0,
        Http,
        Form,
        RawCookie,
        Puppeteer,
    }
}
