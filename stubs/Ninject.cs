// Stand-in for Ninject and Ninject.Web.Common (with its MVC integration): a kernel that binds
// types and builds classes by constructor injection, and the Bootstrapper that hands it to MVC.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject
{
    public interface IKernel
    {
        Binding<T> Bind<T>();
        object TryGet(Type type);
    }

    public class Binding<T>
    {
        readonly StandardKernel kernel;

        public Binding(StandardKernel kernel)
        {
            this.kernel = kernel;
        }

        public void To<TImpl>() where TImpl : T
        {
            kernel.bindings[typeof(T)] = () => kernel.TryGet(typeof(TImpl));
        }

        public void ToMethod(Func<IKernel, T> method)
        {
            kernel.bindings[typeof(T)] = () => method(kernel);
        }
    }

    public class StandardKernel : IKernel
    {
        internal readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();

        public Binding<T> Bind<T>()
        {
            return new Binding<T>(this);
        }

        // A bound type, or a class built through its widest constructor; null for anything else.
        public object TryGet(Type type)
        {
            Func<object> make;
            if (bindings.TryGetValue(type, out make))
            {
                return make();
            }
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                return null;
            }
            var ctor = type.GetConstructors().OrderBy(c => -c.GetParameters().Length).First();
            return ctor.Invoke(ctor.GetParameters().Select(p => TryGet(p.ParameterType)).ToArray());
        }
    }
}

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        static IKernel kernel;

        public IKernel Kernel
        {
            get { return kernel; }
        }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernel = createKernelCallback();
            DependencyResolver.SetResolver(kernel.TryGet, t => new object[0]);
        }

        public void ShutDown()
        {
            kernel = null;
        }
    }

    // Ends per-request instances: this kernel makes none.
    public class OnePerRequestHttpModule : IHttpModule
    {
        public virtual void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }

    // Starts the IHttpModule that the kernel binds.
    public class NinjectHttpModule : OnePerRequestHttpModule
    {
        public override void Init(HttpApplication context)
        {
            ((IHttpModule)new Bootstrapper().Kernel.TryGet(typeof(IHttpModule))).Init(context);
        }
    }

    // Injects the application's properties: this kernel injects only constructors.
    public class HttpApplicationInitializationHttpModule : OnePerRequestHttpModule
    {
        public HttpApplicationInitializationHttpModule(Func<IKernel> lazyKernel)
        {
        }
    }
}
