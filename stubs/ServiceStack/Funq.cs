// Stands in for ServiceStack's Funq container, which cannot be had here.
using System;
using System.Collections.Generic;

namespace Funq
{
    public class Container
    {
        readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public void Register<T>(T instance) { lock (instances) instances[typeof(T)] = instance; }

        public T TryResolve<T>()
        {
            lock (instances) return instances.TryGetValue(typeof(T), out var instance) ? (T)instance : default(T);
        }

        public T Resolve<T>()
        {
            var instance = TryResolve<T>();
            // Throws InvalidOperationException here, while Funq throws its own ResolutionException
            // for an unregistered type.
            if (instance == null) throw new InvalidOperationException(typeof(T).Name + " is not registered");
            return instance;
        }
    }
}
