/*
 * Stores a network's name and Type. The social page picks its post builder by Type.
 */
using Nop.Core;
using Nop.Core.Domain.Localization;
using ObneRia.Nop.Plugins.SocialFeed.Enum;

namespace ObneRia.Nop.Plugins.SocialFeed.Domain
{
    public class SocialNetwork : BaseEntity
    {
        public string Name { get; set; }

        public SocialNetworkType Type { get; set; }
    }
}
