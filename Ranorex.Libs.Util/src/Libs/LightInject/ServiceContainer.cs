/*
 * Keeps a list of registrations per service type, with at most one entry for each service name. A
 * request finds the matching entry and then returns its fixed instance, calls its factory, or
 * builds its implementing type through a constructor. A built object passes through every
 * initializer whose predicate accepts the registration, and the registration's lifetime, if one is
 * set, decides whether an instance is reused. Disposables built by Construct are tracked in the
 * current scope of the calling thread.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// Registers services and builds them through their constructor with the most parameters that
    /// can all be resolved.
    /// </summary>
    internal class ServiceContainer : IServiceContainer
    {
        /// <summary>
        /// Guards the registrations and the initializers; it is never held while factories,
        /// constructors or initializers run.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly Dictionary<Type, List<ServiceRegistration>> registrations = new Dictionary<Type, List<ServiceRegistration>>();
        private readonly List<KeyValuePair<Func<ServiceRegistration, bool>, Action<IServiceFactory, object>>> initializers =
            new List<KeyValuePair<Func<ServiceRegistration, bool>, Action<IServiceFactory, object>>>();
        /// <summary>
        /// Each thread has its own current scope. BeginScope chains scopes, and ending a scope
        /// restores the one that was current before it.
        /// </summary>
        private readonly ThreadLocal<Scope> currentScope = new ThreadLocal<Scope>();

        public IScopeManagerProvider ScopeManagerProvider { get; set; }

        public IServiceRegistry Register<TService, TImplementation>()
            where TImplementation : TService
        {
            return Register(typeof(TService), typeof(TImplementation), null, null);
        }

        public IServiceRegistry Register<TService, TImplementation>(ILifetime lifetime)
            where TImplementation : TService
        {
            return Register(typeof(TService), typeof(TImplementation), lifetime, null);
        }

        public IServiceRegistry Register<TService>()
        {
            return Register(typeof(TService), typeof(TService), null, null);
        }

        public IServiceRegistry RegisterInstance<TService>(TService instance)
        {
            // The runtime type of the instance is recorded, and the stored Value makes every
            // request return this same object; a null instance fails at GetType.
            return Register(typeof(TService), instance.GetType(), null, instance);
        }

        public IServiceRegistry Register<TService>(Func<IServiceFactory, TService> factory, string serviceName = "")
        {
            // A null name is stored as the empty name used by unnamed lookups. GetInstance prefers
            // FactoryExpression, so the implementing type is never built for this registration.
            var registration = new ServiceRegistration
            {
                ServiceType = typeof(TService),
                ImplementingType = typeof(TService),
                FactoryExpression = f => factory(f),
                ServiceName = serviceName ?? string.Empty
            };
            return Register(registration);
        }

        public IServiceRegistry Initialize(Func<ServiceRegistration, bool> predicate, Action<IServiceFactory, object> processor)
        {
            // Initializers are applied in the order they were added. An initializer added later
            // affects only instances created after it was added.
            lock (syncRoot)
                initializers.Add(new KeyValuePair<Func<ServiceRegistration, bool>, Action<IServiceFactory, object>>(predicate, processor));
            return this;
        }

        public Scope BeginScope()
        {
            // When a provider is set, scoping is handed over to it and this thread's currentScope
            // is left unchanged.
            if (ScopeManagerProvider != null)
                return ScopeManagerProvider.GetScopeManager(this).BeginScope();

            var outer = currentScope.Value;
            // The outer scope is captured now, so disposing scope B, opened inside scope A, makes
            // A current again, and disposing A restores whatever was current before A, or null.
            // The callback sets the scope on the thread that calls Dispose.
            var scope = new Scope(s => currentScope.Value = outer);
            currentScope.Value = scope;
            return scope;
        }

        public object GetInstance(Type serviceType)
        {
            return GetInstance(serviceType, string.Empty, null);
        }

        public object GetInstance(Type serviceType, object[] arguments)
        {
            return GetInstance(serviceType, string.Empty, arguments);
        }

        public object GetInstance(Type serviceType, string serviceName)
        {
            return GetInstance(serviceType, serviceName, null);
        }

        /// <summary>
        /// A missing registration throws here, whereas TryGetInstance returns null for the same
        /// case.
        /// </summary>
        public object GetInstance(Type serviceType, string serviceName, object[] arguments)
        {
            var registration = FindRegistration(serviceType, serviceName);
            if (registration == null)
                throw new InvalidOperationException(string.Format("Unable to resolve type: {0}, service name: {1}", serviceType, serviceName));
            return GetInstance(registration, arguments);
        }

        public object TryGetInstance(Type serviceType)
        {
            return TryGetInstance(serviceType, string.Empty);
        }

        /// <summary>
        /// Only the lookup is allowed to fail quietly; a registration that is found but cannot be
        /// built still throws.
        /// </summary>
        public object TryGetInstance(Type serviceType, string serviceName)
        {
            var registration = FindRegistration(serviceType, serviceName);
            return registration == null ? null : GetInstance(registration, null);
        }

        public IEnumerable<object> GetAllInstances(Type serviceType)
        {
            List<ServiceRegistration> list;
            lock (syncRoot)
            {
                if (!registrations.TryGetValue(serviceType, out list))
                    return Enumerable.Empty<object>();
                // The list is copied so that instances are built outside the lock.
                list = list.ToList();
            }
            // ToArray builds every instance right away in list order, where a replaced name sits
            // at the end.
            return list.Select(r => GetInstance(r, null)).ToArray();
        }

        public object Create(Type serviceType)
        {
            // No registration is looked up for the type itself, so no lifetime or initializer
            // applies to it, but its constructor parameters are still resolved from registrations.
            return Construct(serviceType, null);
        }

        public bool CanGetInstance(Type serviceType, string serviceName)
        {
            return FindRegistration(serviceType, serviceName) != null;
        }

        public object InjectProperties(object instance)
        {
            foreach (var property in instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only public, writable, non-indexed properties whose type has an unnamed
                // registration are set; other properties keep their values.
                if (property.CanWrite && property.GetIndexParameters().Length == 0 && CanGetInstance(property.PropertyType, string.Empty))
                    property.SetValue(instance, GetInstance(property.PropertyType));
            }
            return instance;
        }

        public void Dispose()
        {
            List<ServiceRegistration> all;
            lock (syncRoot)
            {
                all = registrations.Values.SelectMany(l => l).ToList();
                registrations.Clear();
            }
            // Registrations are cleared first, so later requests find nothing. Distinct disposes a
            // lifetime shared by several registrations only once, and objects with no lifetime,
            // including registered instances, are not disposed here.
            foreach (var disposable in all.Select(r => r.Lifetime).OfType<IDisposable>().Distinct())
                disposable.Dispose();
        }

        private IServiceRegistry Register(Type serviceType, Type implementingType, ILifetime lifetime, object value)
        {
            return Register(new ServiceRegistration
            {
                ServiceType = serviceType,
                ImplementingType = implementingType,
                Lifetime = lifetime,
                Value = value
            });
        }

        private IServiceRegistry Register(ServiceRegistration registration)
        {
            var serviceType = registration.ServiceType;
            // Different names for the same type live side by side: registering ILog under "" and
            // under "file" gives a list of two, and registering "" again replaces only that entry.
            lock (syncRoot)
            {
                List<ServiceRegistration> list;
                if (!registrations.TryGetValue(serviceType, out list))
                    registrations[serviceType] = list = new List<ServiceRegistration>();
                // A later registration of the same service name replaces the earlier one.
                list.RemoveAll(r => r.ServiceName == registration.ServiceName);
                list.Add(registration);
            }
            return this;
        }

        private ServiceRegistration FindRegistration(Type serviceType, string serviceName)
        {
            lock (syncRoot)
            {
                List<ServiceRegistration> list;
                if (!registrations.TryGetValue(serviceType, out list))
                    return null;
                // Names are compared with exact string equality, and a null name looks up the
                // empty one.
                return list.FirstOrDefault(r => r.ServiceName == (serviceName ?? string.Empty));
            }
        }

        private object GetInstance(ServiceRegistration registration, object[] arguments)
        {
            // A fixed instance bypasses both the lifetime and the initializers.
            if (registration.Value != null)
                return registration.Value;

            // Creation is deferred so that the lifetime decides whether and when to build. The
            // arguments reach only constructor building, since a factory receives just the
            // container.
            Func<object> create = () => Initialize(registration, registration.FactoryExpression != null
                ? registration.FactoryExpression(this)
                : Construct(registration.ImplementingType, arguments));
            // Without a lifetime, every request builds a new instance.
            if (registration.Lifetime == null)
                return create();
            // The current scope passed here is null when the calling thread is outside any scope.
            return registration.Lifetime.GetInstance(create, currentScope.Value);
        }

        private object Initialize(ServiceRegistration registration, object instance)
        {
            KeyValuePair<Func<ServiceRegistration, bool>, Action<IServiceFactory, object>>[] current;
            lock (syncRoot)
                current = initializers.ToArray();
            foreach (var initializer in current.Where(i => i.Key(registration)))
                initializer.Value(this, instance);
            return instance;
        }

        private object Construct(Type implementingType, object[] arguments)
        {
            var info = GetConstructionInfo(implementingType, arguments);
            if (info == null)
                throw new InvalidOperationException(string.Format("No resolvable constructor found for type: {0}", implementingType));

            // Explicit arguments are matched by type to the parameters in order, and each argument
            // is used at most once. With arguments ("x", 5) and parameters (string a, ILog b, int
            // c), a takes "x", b is resolved from the container, and c takes 5.
            var unused = new List<object>(arguments ?? new object[0]);
            var values = info.ConstructorDependencies.Select(d =>
            {
                var argument = unused.FirstOrDefault(a => d.ServiceType.IsInstanceOfType(a));
                if (argument != null)
                {
                    unused.Remove(argument);
                    return argument;
                }
                // An optional parameter with no unnamed registration takes its declared default;
                // any other parameter is resolved, which throws if the type is not registered.
                if (d.Parameter.IsOptional && !CanGetInstance(d.ServiceType, string.Empty))
                    return d.Parameter.DefaultValue;
                return GetInstance(d.ServiceType);
            }).ToArray();

            var instance = info.Constructor.Invoke(values);
            var disposable = instance as IDisposable;
            // Only objects built here through a constructor are tracked; factory results and
            // registered instances are not.
            if (disposable != null && currentScope.Value != null)
                currentScope.Value.TrackInstance(disposable);
            return instance;
        }

        private ConstructionInfo GetConstructionInfo(Type implementingType, object[] arguments)
        {
            // Private constructors are skipped, and the rest are tried from most to fewest
            // parameters; ties keep the order that reflection returns. With ctor(ILog) and
            // ctor(ILog, IDb) and only ILog registered, ctor(ILog) is chosen.
            var constructor = implementingType
                .GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(c => !c.IsPrivate)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p =>
                    p.IsOptional
                    || CanGetInstance(p.ParameterType, string.Empty)
                    || (arguments != null && arguments.Any(a => p.ParameterType.IsInstanceOfType(a)))));
            // A null result makes Construct throw with the name of the type.
            if (constructor == null)
                return null;

            var info = new ConstructionInfo { ImplementingType = implementingType, Constructor = constructor };
            // Every parameter becomes a dependency in declaration order, including optional ones
            // and those later filled from arguments; PropertyDependencies is left empty.
            info.ConstructorDependencies.AddRange(constructor.GetParameters()
                .Select(p => new ConstructorDependency { ServiceType = p.ParameterType, Parameter = p }));
            return info;
        }
    }
}
