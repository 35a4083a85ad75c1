/*
 * Registers this assembly's event types with the engine's event manager once startup has finished;
 * the earlier startup hook does nothing.
 */
using Trite.Engine.Common.Collections;
using Trite.Engine.Config;
using Trite.Engine.Events;
using Trite.Engine.Plugins;
namespace Trite.Engine.Rectastic
{
    public class RectasticPlugin : IPlugin
    {
        public void OnEngineStartup(Configuration config)
        {
        }
        
        public void OnAfterEngineStartup(Configuration config)
        {
            var eventManager = TriteEngine.Components.Require<IEventManager>();
            eventManager.LoadEventsFromAssemblyOf<CollisionEvent>();
        }
    }
}
