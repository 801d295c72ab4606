using System;

namespace JaltaVan.Mix2WinNext.DatabaseController
{
    /// <summary>
    ///   Names the manifest resource that belongs to an enum value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class EmbeddedResourceNameAttribute : Attribute
    {
        #region Constructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="EmbeddedResourceNameAttribute" /> class.
        /// </summary>
        public EmbeddedResourceNameAttribute(string resourceName)
        {
            // Read-only after construction; the enum fields above are the only targets of this
            // attribute.
            ResourceName = resourceName;
        }

        #endregion

        #region Properties

        /// <summary>
        ///   Gets the name of the manifest resource.
        /// </summary>
        public string ResourceName { get; }

        #endregion
    }
}
