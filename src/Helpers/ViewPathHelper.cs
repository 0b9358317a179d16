/*
 * Resolves a view path for the current theme by passing it, with the plugin's folder name, to
 * ThemeHelper.
 */
using System.Threading.Tasks;
using ObneRia.Nop.Framework.Theme;
using ObneRia.Nop.Plugins.SocialFeed.Infrastructure.Constants;

namespace ObneRia.Nop.Plugins.SocialFeed.Helpers
{
    public static class ViewPathHelper
    {
        public static async Task<string> GetViewPath(string viewPath)
        {
            return await ThemeHelper.GetPluginViewPathAsync(Plugin.FolderName, viewPath);
        }
    }
}
