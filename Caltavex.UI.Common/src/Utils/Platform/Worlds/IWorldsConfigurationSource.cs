using System.Collections.Generic;
using System.Xml;

namespace Caltavex.UI.Common.Utils.Platform.Worlds
{
    /// <summary>
    /// Where the console's worlds are listed.
    /// </summary>
    public interface IWorldsConfigurationSource
    {
        /// <summary>
        /// The worlds, in the order their buttons show.
        /// </summary>
        IList<WorldConfiguration> GetWorlds();
    }

    /// <summary>
    /// One world of the configuration: its type, the licence features it needs and its settings.
    /// </summary>
    public class WorldConfiguration
    {
        /// <summary>
        /// Creates the entry of a world.
        /// </summary>
        public WorldConfiguration(string typeName, IList<string> features, XmlElement settings)
        {
            TypeName = typeName;
            Features = features;
            Settings = settings;
        }

        /// <summary>The assembly-qualified name of the world's type.</summary>
        public string TypeName { get; private set; }

        /// <summary>
        /// The licence features of which at least one must be enabled for the world to show;
        /// empty when the world always shows.
        /// </summary>
        public IList<string> Features { get; private set; }

        /// <summary>The settings handed to the world's Initialize.</summary>
        public XmlElement Settings { get; private set; }
    }
}
