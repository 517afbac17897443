/*
 * Abstract base for agent plugins, deriving from MarshalByRefObject so instances can be used by
 * reference across application-domain boundaries; it keeps the plugin name and requires subclasses
 * to implement Init.
 */
using System;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Plugins;
using Caltavex.Backend.Agent.Controller.ApplicationManagement;
using Caltavex.Backend.Agent.Controller.SecurityLayer;

namespace Caltavex.Backend.Agent.Controller.AgentMain.Plugins
{
    [PluginAttribute(false)]
    public abstract class BasePlugin : MarshalByRefObject
    {
		private string pluginName_;

		public string PluginName
		{
			get { return pluginName_; }
		}
		
		public BasePlugin(string name, Tracer tracer) 
		{
			pluginName_ = name;
		}
        abstract public void Init();
        
    }
}
