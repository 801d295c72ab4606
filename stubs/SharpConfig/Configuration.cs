// Stands in for the SharpConfig library (INI files; not served): the members Mix2Win Next calls, with SharpConfig's
// behaviour: sections and settings are made on first access, a missing setting reads as an empty string.
namespace SharpConfig
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// An INI configuration: named sections of key=value settings.
    /// </summary>
    public class Configuration
    {
        private readonly Dictionary<string, Section> sections = new Dictionary<string, Section>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets the section of that name; it is made when absent.
        /// </summary>
        public Section this[string name]
        {
            get
            {
                if (!this.sections.TryGetValue(name, out var section))
                {
                    section = this.sections[name] = new Section(name);
                }

                return section;
            }
        }

        /// <summary>
        /// Parses INI text: [Section] headers, key=value lines, ';' and '#' comments.
        /// </summary>
        public static Configuration LoadFromString(string source)
        {
            var config = new Configuration();
            var section = config[string.Empty];
            foreach (var rawLine in source.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }

                if (line[0] == '[' && line.EndsWith("]"))
                {
                    section = config[line.Substring(1, line.Length - 2).Trim()];
                    continue;
                }

                var equals = line.IndexOf('=');
                if (equals > 0)
                {
                    section[line.Substring(0, equals).Trim()].StringValue = line.Substring(equals + 1).Trim();
                }
            }

            return config;
        }

        /// <summary>
        /// Parses an INI file.
        /// </summary>
        public static Configuration LoadFromFile(string filename)
        {
            return LoadFromString(File.ReadAllText(filename));
        }
    }

    /// <summary>
    /// A named group of settings.
    /// </summary>
    public class Section
    {
        private readonly Dictionary<string, Setting> settings = new Dictionary<string, Setting>(StringComparer.OrdinalIgnoreCase);

        internal Section(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Gets the section name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the setting of that name; it is made (empty) when absent.
        /// </summary>
        public Setting this[string name]
        {
            get
            {
                if (!this.settings.TryGetValue(name, out var setting))
                {
                    setting = this.settings[name] = new Setting();
                }

                return setting;
            }
        }
    }

    /// <summary>
    /// One key=value setting.
    /// </summary>
    public class Setting
    {
        private string value = string.Empty;

        /// <summary>
        /// Gets or sets the value as string, without surrounding quotes.
        /// </summary>
        public string StringValue
        {
            get => this.value.Length > 1 && this.value[0] == '"' && this.value[this.value.Length - 1] == '"'
                ? this.value.Substring(1, this.value.Length - 2)
                : this.value;
            set => this.value = value ?? string.Empty;
        }
    }
}
