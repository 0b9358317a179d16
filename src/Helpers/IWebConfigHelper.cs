/*
 * Paired calls that add the plugin's configuration and remove it again.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Helpers
{
    public interface IWebConfigHelper
    {
        void AddConfiguration();

        void RemoveConfiguration();
    }
}
