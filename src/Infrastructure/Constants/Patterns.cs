/*
 * Holds regular expressions matching http or https links and hashtags (# plus word characters).
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants
{
    public class Patterns
    {
        public const string HttpMatchingPattern = @"http(s)?://([\w+?\.\w+])+([a-zA-Z0-9\~\!\@\#\$\%\^\&amp;\*\(\)_\-\=\+\\\/\?\.\:\;\'\,]*)?";
        public const string HashTagMatchingPattern = @"#\w+";
    }
}
