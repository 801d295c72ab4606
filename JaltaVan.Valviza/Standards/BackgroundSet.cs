using System;

namespace JaltaVan.Valviza.Standards
{
    /// <summary>
    /// A file of predefined substrates (backgrounds) with their reflectances.
    /// </summary>
    [Serializable]
    public class BackgroundSet
    {
        /// <summary>
        /// XmlSerializer needs these public settable properties to read and write the file.
        /// </summary>
        public Background[] Backgrounds { get; set; }
    }

    [Serializable]
    public class Background
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public SampleReflections Reflections { get; set; }
    }
}
