using System;

namespace JaltaVan.VALTETIA.Acropolis
{
    /// <summary>
    /// Id is ThreadStatic, so each thread has its own value. The string.Empty initializer applies
    /// only to the thread that first initialises the class; other threads start with null.
    /// </summary>
    static class CallerInfo
    {
        /* Due to port to .NET 4.0 the variable 'Id' has been modified to a static variable */
        [ThreadStatic]
        public static string Id = string.Empty; 
    }
}
