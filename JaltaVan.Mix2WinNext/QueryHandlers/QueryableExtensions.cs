/*
 * Adds ordering by a property name given as a string to IQueryable. Each public method checks the
 * name and passes it to ApplyOrder. ApplyOrder builds a lambda such as x => x.A.B for a
 * dot-separated path. It then calls the matching generic Queryable method through reflection, so
 * the ordering stays in the expression tree for the query provider to translate.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public static class QueryableExtensions
    {
        public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> source, string property)
        {
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException("property");
            }

            return ApplyOrder(source, property, "OrderBy");
        }

        public static IOrderedQueryable<T> OrderByDescending<T>(this IQueryable<T> source, string property)
        {
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException("property");
            }

            return ApplyOrder(source, property, "OrderByDescending");
        }

        /// <summary>
        /// ThenBy variants need a source that is already ordered, so OrderBy or OrderByDescending
        /// must come first.
        /// </summary>
        public static IOrderedQueryable<T> ThenBy<T>(this IOrderedQueryable<T> source, string property)
        {
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException("property");
            }

            return ApplyOrder(source, property, "ThenBy");
        }

        public static IOrderedQueryable<T> ThenByDescending<T>(this IOrderedQueryable<T> source, string property)
        {
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException("property");
            }

            return ApplyOrder(source, property, "ThenByDescending");
        }

        /// <summary>
        /// methodName must be the name of a Queryable ordering method; the public methods pass the
        /// four literal names.
        /// </summary>
        private static IOrderedQueryable<T> ApplyOrder<T>(IQueryable<T> source, string property, string methodName)
        {
            if (string.IsNullOrEmpty(property))
            {
                throw new ArgumentNullException("property");
            }

            if (string.IsNullOrEmpty(methodName))
            {
                throw new ArgumentNullException("methodName");
            }

            // For example, "Customer.Name" splits into Customer and Name, which gives x =>
            // x.Customer.Name with a key type of string.
            var props = property.Split('.');
            var type = typeof(T);
            var arg = Expression.Parameter(type, "x");
            Expression expr = arg;

            foreach(var prop in props)
            {
                // GetProperty looks up public instance properties by case-sensitive name; an
                // unknown segment yields null, and Expression.Property then throws.
                var pi = type.GetProperty(prop);
                expr = Expression.Property(expr, pi);
                type = pi.PropertyType;
            }

            // The key type is known only at run time, so the Func type and the generic method are
            // closed through reflection.
            var delegateType = typeof(Func<,>).MakeGenericType(typeof(T), type);
            var lambda = Expression.Lambda(delegateType, expr, arg);
            // Requiring two generic arguments and two parameters picks the overload without an
            // IComparer.
            var result =
                typeof(Queryable).GetMethods()
                    .Single(
                        method =>
                            method.Name == methodName && method.IsGenericMethodDefinition
                            && method.GetGenericArguments().Length == 2 && method.GetParameters().Length == 2)
                    .MakeGenericMethod(typeof(T), type)
                    .Invoke(null, new object[] { source, lambda });

            // The cast holds because every Queryable ordering method returns IOrderedQueryable.
            return (IOrderedQueryable<T>)result;
        }        
    }
}
