using System;
using System.Collections.Generic;
using System.Reflection;

using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;

namespace Caltavex.UI.Common.Utils.Platform.Worlds
{
    /// <summary>
    /// Creates the console's worlds from a worlds configuration. Each world is built by its type
    /// through the dependency-injection container, which fills its constructor's parameters with
    /// registered components (the service registry, initializers...).
    /// </summary>
    public class WorldsManager
    {
        private const string WORLD_KEY_PREFIX_ = "World:";

        private static readonly Tracer tracer_ = TracerFactory.GetTracer(typeof(WorldsManager));

        private static readonly MethodInfo addComponent_ = typeof(DIUtils).GetMethod("AddComponent");

        private readonly IWorldsConfigurationSource configuration_;

        /// <summary>
        /// Creates the manager of the configured worlds.
        /// </summary>
        public WorldsManager(IWorldsConfigurationSource configuration)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");
            configuration_ = configuration;
        }

        /// <summary>
        /// Creates and initializes the worlds whose licence features allow them, in configuration
        /// order, keyed by world name; a world whose type cannot be loaded or that fails to start is
        /// traced and left out.
        /// </summary>
        public Dictionary<string, IWorld> GetWorlds(ILicensingInfo licensingInfo)
        {
            Dictionary<string, IWorld> worlds = new Dictionary<string, IWorld>();
            foreach (WorldConfiguration worldConfig in configuration_.GetWorlds())
            {
                if (!IsLicensed_(worldConfig, licensingInfo))
                {
                    continue;
                }
                Type type = Type.GetType(worldConfig.TypeName, false);
                if (type == null)
                {
                    // A world whose type is not installed is left out; the others still show.
                    tracer_.Warning("The world '{0}' cannot be loaded and is left out", worldConfig.TypeName);
                    continue;
                }
                IWorld world;
                try
                {
                    world = CreateWorld_(type);
                    world.Initialize(worldConfig.Settings);
                }
                catch (Exception e)
                {
                    // A world that fails to start (e.g. its server calls fail) is left out too.
                    tracer_.Error(e, "The world '{0}' failed to start and is left out", worldConfig.TypeName);
                    continue;
                }
                worlds.Add(world.WorldName, world);
            }
            return worlds;
        }

        private static bool IsLicensed_(WorldConfiguration worldConfig, ILicensingInfo licensingInfo)
        {
            if (worldConfig.Features.Count == 0)
            {
                return true;
            }
            foreach (string feature in worldConfig.Features)
            {
                if (licensingInfo.IsFeatureEnabled(feature))
                {
                    return true;
                }
            }
            return false;
        }

        private static IWorld CreateWorld_(Type type)
        {
            string key = WORLD_KEY_PREFIX_ + type.FullName;
            try
            {
                return DIUtils.GetComponent<IWorld>(key);
            }
            catch (KeyNotFoundException)
            {
                // First use of the type: register it, built anew on each request.
            }
            addComponent_.MakeGenericMethod(type).Invoke(null, new object[] { key, ComponentLifestyle.Transient });
            return DIUtils.GetComponent<IWorld>(key);
        }
    }
}
