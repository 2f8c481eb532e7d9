using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace LanleVan.Framework.Utility
{
    /// <summary>
    /// A simple class for storing a list of named types from an assembly
    /// </summary>
    public class TypeSet
    {
        /// <summary>
        /// A List of names of types
        /// </summary>
        public List<string> names = new List<string>();

        /// <summary>
        /// a List of types with matching indexes to names
        /// </summary>
        public List<Type> types = new List<Type>();

        /// <summary>
        /// Adds a name and type to the collection
        /// </summary>
        /// <param name="name"></param>
        /// <param name="t"></param>
        public void Add(string name, Type t)
        {
            names.Add(name);
            types.Add(t);
        }
    }

    public class InstanceSet<T> where T : class
    {
        public List<string> names = new List<string>();
        public List<T> instances = new List<T>();

        public void Add(string name, T instance)
        {
            names.Add(name);
            instances.Add(instance);
        }
    }

    /// <summary>
    /// Utility class for investigating details of assemblies
    /// </summary>
    public static class AssemblyUtility
    {
        /// <summary>
        /// A static method that uses Generics over Objects to create instance references
        /// to all derived types of the given type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static InstanceSet<T> InstanceAllDerivedTypes<T>() where T : class
        {
            InstanceSet<T> set = new InstanceSet<T>();

            // iterate through all assemblies
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int assemblyIDX = 0; assemblyIDX < assemblies.Length; assemblyIDX++)
            {
                Type[] derivedTypes = GetTypes(assemblies[assemblyIDX]).Where(type => type.IsSubclassOf(typeof(T))).ToArray();
                for (int typeIDX = 0; typeIDX < derivedTypes.Length; typeIDX++)
                {
                    if (!derivedTypes[typeIDX].IsAbstract)
                    {
                        set.Add(derivedTypes[typeIDX].Name, Activator.CreateInstance(derivedTypes[typeIDX]) as T);
                    }
                }
            }

            return set;
        }

        /// <summary>
        /// Gets a list of all derived types of the given base class.
        /// </summary>
        /// <param name="baseClass">The class whose derived classes you want.</param>
        /// <returns>List of all derived classes of the given base class.</returns>
        public static TypeSet GetDerivedTypes(Type baseClass)
        {
            TypeSet set = new TypeSet();

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            for (int i = 0; i < assemblies.Length; i++)
            {
                Type[] derivedTypes = GetTypes(assemblies[i]).Where(type => type.IsSubclassOf(baseClass)).ToArray() ;

                for(int j =0; j < derivedTypes.Length; j++)
                {
                    if (!derivedTypes[j].IsAbstract)
                    {
                        set.Add(derivedTypes[j].Name, derivedTypes[j]);
                    }
                }
            }

            return set;
        }

        /// <summary>
        /// Robustly gets a collection of all Types in a given assembly
        /// </summary>
        /// <param name="assembly">The Assembly to get Types from</param>
        /// <returns></returns>
        public static Type[] GetTypes(Assembly assembly)
        {
            Type[] ret;
            try
            {
                ret = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                ret = e.Types;
            }

            List<Type> result = new List<Type>();
            for(int i = 0; i < ret.Length; i++)
            {
                if(ret[i] != null)
                {
                    result.Add(ret[i]);
                }
            }

            return result.ToArray();
        }
    }
}
