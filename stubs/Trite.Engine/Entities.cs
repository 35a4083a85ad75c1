// Stand-in for the studio's engine (not in this repo): entities, their components and systems,
// and the events sent between components.
using System;
using System.Collections.Generic;
using System.Linq;
using Trite.Engine.Content;
using Trite.Engine.Entities;
using Trite.Engine.Entities.Components;
using Trite.Engine.Events.Handles;
using Trite.Engine.Input;
using Trite.Engine.Math;
using Trite.Engine.Rendering;
using Trite.Engine.Scenes;

namespace Trite.Engine.Entities
{
    public class Transform
    {
        public Vector2 Position { get; set; }

        /// <summary>
        /// Entities have no parents here, so this is Position.
        /// </summary>
        public Vector2 AbsolutePosition => Position;
    }

    /// <summary>
    /// Ticks and renders its components in the order they were added; a component may add or
    /// remove components while it ticks.
    /// </summary>
    public class Entity
    {
        internal readonly List<EntityComponent> Components = new List<EntityComponent>();
        private bool _destroyed;

        public Transform Transform { get; } = new Transform();
        public EntityManager EntityManager { get; internal set; }

        public T GetComponent<T>() where T : EntityComponent
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public void AddComponent(EntityComponent component)
        {
            Components.Add(component);
            component.Attach(this);
        }

        public void RemoveComponent(EntityComponent component)
        {
            Components.Remove(component);
        }

        public void RemoveComponents<T>() where T : EntityComponent
        {
            Components.RemoveAll(component => component is T);
        }

        /// <summary>
        /// Removes it from its manager for good: adding it again does nothing.
        /// </summary>
        public void Destroy()
        {
            _destroyed = true;
            EntityManager?.Remove(this);
        }

        internal bool IsAddable => !_destroyed;

        internal void Tick(float elapsed)
        {
            foreach (EntityComponent component in Components.ToArray().Where(Components.Contains))
            {
                component.Tick(elapsed);
            }
        }

        internal void Render()
        {
            foreach (EntityComponent component in Components.ToArray())
            {
                component.Render();
            }
        }
    }

    /// <summary>
    /// Entities may be added, removed or destroyed while it ticks or while OfType is enumerated.
    /// </summary>
    public class EntityManager
    {
        internal readonly List<Entity> Entities = new List<Entity>();
        private readonly List<EntitySystem> _systems = new List<EntitySystem>();

        public void Add(Entity entity)
        {
            if (entity.IsAddable && !Entities.Contains(entity))
            {
                entity.EntityManager = this;
                Entities.Add(entity);
            }
        }

        public void Remove(Entity entity)
        {
            Entities.Remove(entity);
        }

        public void Add(EntitySystem system)
        {
            system.Manager = this;
            _systems.Add(system);
        }

        public IEnumerable<T> OfType<T>() where T : Entity
        {
            return Entities.OfType<T>().ToArray();
        }

        /// <summary>
        /// Every entity, then every system's AfterTick.
        /// </summary>
        public void Tick(float elapsed)
        {
            foreach (Entity entity in Entities.ToArray().Where(Entities.Contains))
            {
                entity.Tick(elapsed);
            }

            _systems.ForEach(system => system.AfterTick(elapsed));
        }

        public void Render()
        {
            foreach (Entity entity in Entities.ToArray())
            {
                entity.Render();
            }
        }
    }

    public abstract class EntitySystem
    {
        private readonly List<Type> _filter = new List<Type>();

        internal EntityManager Manager { get; set; }

        /// <summary>
        /// The manager's entities that have every filtered component.
        /// </summary>
        protected IEnumerable<Entity> Entities =>
            Manager.Entities.Where(entity => _filter.All(type => entity.Components.Any(type.IsInstanceOfType)));

        protected void FilterByComponent<T>() where T : EntityComponent
        {
            _filter.Add(typeof(T));
        }

        public virtual void AfterTick(float elapsed)
        {
        }
    }
}

namespace Trite.Engine.Entities.Components
{
    public abstract class EntityComponent
    {
        public Entity Entity { get; private set; }

        public ContentManager Content => TriteEngine.Components.Require<ContentManager>();
        public InputManager Input => TriteEngine.Components.Require<InputManager>();
        public GraphicsDevice GraphicsDevice => TriteEngine.Components.Require<GraphicsDevice>();
        public SceneManager SceneManager => TriteEngine.Components.Require<SceneManager>();

        public T EntityAs<T>() where T : Entity
        {
            return Entity as T;
        }

        public virtual void Tick(float elapsed)
        {
        }

        public virtual void Render()
        {
        }

        protected virtual void OnAttached(Entity entity)
        {
        }

        internal void Attach(Entity entity)
        {
            Entity = entity;
            OnAttached(entity);
        }
    }
}

namespace Trite.Engine.Events
{
    public interface IEvent
    {
    }

    public static class Event
    {
        /// <summary>
        /// Hands the event to each of the entity's components that handles its type.
        /// </summary>
        public static void Send<T>(Entity entity, T evt) where T : IEvent
        {
            foreach (IHandle<T> handler in entity.Components.OfType<IHandle<T>>().ToArray())
            {
                handler.Handle(evt);
            }
        }
    }

    public interface IEventManager
    {
        void LoadEventsFromAssemblyOf<T>();
    }

    internal class EventManager : IEventManager
    {
        internal readonly List<Type> Events = new List<Type>();

        /// <summary>
        /// Records the event types of T's assembly.
        /// </summary>
        public void LoadEventsFromAssemblyOf<T>()
        {
            Events.AddRange(typeof(T).Assembly.GetTypes().Where(type => typeof(IEvent).IsAssignableFrom(type) && !type.IsInterface));
        }
    }
}

namespace Trite.Engine.Events.Handles
{
    public interface IHandle<T>
    {
        void Handle(T evt);
    }
}
