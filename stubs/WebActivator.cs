// Stand-in for WebActivator: before the application starts, runs the methods that the site's assemblies
// name in PreApplicationStartMethod, and those in ApplicationShutdownMethodAttribute when it unloads.
using System;
using System.Linq;
using System.Reflection;
using System.Web.Compilation;

[assembly: System.Web.PreApplicationStartMethod(typeof(WebActivator.PreApplicationStartMethodAttribute), "Run")]

namespace WebActivator
{
    /// <summary>
    /// Only the pre-start and shutdown attributes exist here; WebActivator also offers a
    /// PostApplicationStartMethod attribute that runs after Application_Start, which this stub
    /// lacks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class PreApplicationStartMethodAttribute : Attribute
    {
        readonly MethodInfo method;

        public PreApplicationStartMethodAttribute(Type type, string methodName)
        {
            method = type.GetMethod(methodName);
        }

        public static void Run()
        {
            Invoke<PreApplicationStartMethodAttribute>();
            AppDomain.CurrentDomain.DomainUnload += (s, e) => Invoke<ApplicationShutdownMethodAttribute>();
        }

        static void Invoke<T>() where T : PreApplicationStartMethodAttribute
        {
            foreach (var a in BuildManager.GetReferencedAssemblies().Cast<Assembly>().SelectMany(x => x.GetCustomAttributes<T>()).Where(x => x.GetType() == typeof(T)))
            {
                a.method.Invoke(null, null);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ApplicationShutdownMethodAttribute : PreApplicationStartMethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName)
            : base(type, methodName)
        {
        }
    }
}
