/*
 * Holds the site address the web view opens at startup, plus giving-related strings.
 */
namespace GarlaNix.PCL
{
    public class Constants
    {
        public const string ROOT_SITE = "http://garlanix.com/";
        public const string GIVING_URL = "https://garlanix.churchcenter.com/giving";
        public const string GIVING_KEY = "giving";
    }
}
