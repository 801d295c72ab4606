namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Static service locator over the application container (initialised by the composition root).
  /// </summary>
  public static class IoC
  {
    #region Fields

    /// <summary>
    /// Both functions stay null until Initialize is called, and IsInitialized checks only
    /// getInstance.
    /// </summary>
    private static Func<Type, string, object> getInstance;
    private static Func<Type, IEnumerable<object>> getAllInstances;

    #endregion

    #region Properties

    /// <summary>
    /// Gets a value indicating whether the locator has been initialised.
    /// </summary>
    public static bool IsInitialized => getInstance != null;

    #endregion

    #region Methods

    /// <summary>
    /// Initializes the locator with the container's resolve functions.
    /// </summary>
    /// <param name="getInstance">Resolves one instance of a service (type, key).</param>
    /// <param name="getAllInstances">Resolves all instances of a service.</param>
    public static void Initialize(Func<Type, string, object> getInstance, Func<Type, IEnumerable<object>> getAllInstances)
    {
      // Calling this again replaces both functions. A null getInstance puts the locator back into
      // the uninitialised state.
      IoC.getInstance = getInstance;
      IoC.getAllInstances = getAllInstances;
    }

    /// <summary>
    /// Gets an instance of the service.
    /// </summary>
    public static T Get<T>(string key = null)
    {
      // The cast throws InvalidCastException when the container returns another type. A null
      // result is fine for a reference type T but throws for a value type T.
      return (T)Get(typeof(T), key);
    }

    /// <summary>
    /// Gets an instance of the service type.
    /// </summary>
    public static object Get(Type service, string key = null)
    {
      if (!IsInitialized)
      {
        throw new InvalidOperationException("IoC is not initialized.");
      }

      // A null key asks the container for the unkeyed registration; what an unknown service
      // returns is up to the container.
      return getInstance(service, key);
    }

    /// <summary>
    /// Gets all instances of the service.
    /// </summary>
    public static IEnumerable<T> GetAll<T>()
    {
      if (!IsInitialized)
      {
        throw new InvalidOperationException("IoC is not initialized.");
      }

      // Cast is lazy, so an element of the wrong type throws only while the result is enumerated.
      return getAllInstances(typeof(T)).Cast<T>();
    }

    #endregion
  }
}
