namespace ObneRia.Nop.Plugins.SocialFeed.DTOs.Models
{
    /// <summary>
    /// Marks the content model a social network's builder makes for a feed.
    /// </summary>
    public interface ISocialFeedModel
    {
    }
}
