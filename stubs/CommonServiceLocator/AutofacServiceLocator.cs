// Stands in for Autofac.Extras.CommonServiceLocator (AutofacServiceLocator), which NuGet does not serve here: the
// CommonServiceLocator 2.0.5 service locator over an Autofac 4.9.4 container, resolving as that package does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;

namespace Autofac.Extras.CommonServiceLocator
{
    /// <summary>
    /// Service locator that resolves from an Autofac container.
    /// </summary>
    public class AutofacServiceLocator : ServiceLocatorImplBase
    {
        private readonly IComponentContext container;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutofacServiceLocator"/> class.
        /// </summary>
        /// <param name="container">The container to resolve from.</param>
        public AutofacServiceLocator(IComponentContext container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        /// <inheritdoc />
        protected override object DoGetInstance(Type serviceType, string key)
        {
            return key == null ? this.container.Resolve(serviceType) : this.container.ResolveNamed(key, serviceType);
        }

        /// <inheritdoc />
        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return ((IEnumerable)this.container.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType))).Cast<object>().ToList();
        }
    }
}
