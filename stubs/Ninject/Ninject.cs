// Stand-in for Ninject, which is not served here: a small container with only the members that the
// plug-in calls. A binding goes to a method or to a type; InSingletonScope keeps the first instance,
// no scope builds one on every resolve; Get throws ActivationException when nothing is bound.
using System;
using System.Collections.Generic;
using Ninject.Infrastructure.Disposal;
using Ninject.Modules;

namespace Ninject
{
    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message) { }
    }

    /// <summary>
    /// The context a binding's method is given; the plug-in's methods do not read it.
    /// </summary>
    public interface IContext
    {
    }

    public interface IKernel : IContext
    {
        Binding<T> Bind<T>();

        T Get<T>();
    }

    public class Binding<T>
    {
        private Func<IContext, T> factory;
        private bool singleton;
        private bool built;
        private T instance;

        internal Binding() { }

        public Binding<T> ToMethod(Func<IContext, T> method)
        {
            factory = method;
            return this;
        }

        public Binding<T> To<TImplementation>() where TImplementation : T
        {
            factory = context => (T)Activator.CreateInstance(typeof(TImplementation), true);
            return this;
        }

        public Binding<T> InSingletonScope()
        {
            singleton = true;
            return this;
        }

        internal T Resolve(IContext context)
        {
            if (factory == null)
            {
                throw new ActivationException($"The binding of {typeof(T)} has no target.");
            }

            if (!singleton)
            {
                return factory(context);
            }

            lock (this)
            {
                if (!built)
                {
                    instance = factory(context);
                    built = true;
                }

                return instance;
            }
        }
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, object> bindings = new Dictionary<Type, object>();

        public StandardKernel(params NinjectModule[] modules)
        {
            foreach (var module in modules)
            {
                module.OnLoad(this);
            }
        }

        /// <summary>
        /// A later binding of the same type replaces the earlier one.
        /// </summary>
        public Binding<T> Bind<T>()
        {
            var binding = new Binding<T>();

            lock (bindings)
            {
                bindings[typeof(T)] = binding;
            }

            return binding;
        }

        public T Get<T>()
        {
            object binding;

            lock (bindings)
            {
                bindings.TryGetValue(typeof(T), out binding);
            }

            if (binding == null)
            {
                throw new ActivationException($"No binding is available for {typeof(T)}.");
            }

            return ((Binding<T>)binding).Resolve(this);
        }
    }
}

namespace Ninject.Infrastructure.Disposal
{
    public abstract class DisposableObject : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}

namespace Ninject.Modules
{
    public abstract class NinjectModule : DisposableObject
    {
        private IKernel kernel;

        internal void OnLoad(IKernel kernel)
        {
            this.kernel = kernel;
            Load();
        }

        public abstract void Load();

        protected Binding<T> Bind<T>() => kernel.Bind<T>();
    }
}
