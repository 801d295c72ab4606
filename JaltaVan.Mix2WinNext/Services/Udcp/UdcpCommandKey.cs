/*
 * Base command key that renders as "@KEY p1 p2" with space-separated parameters. Derived classes
 * provide the parameters by overriding Parameters and can raise the minimum parameter count.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpCommandKey : IUdcpCommandKey
    {
        protected const char Space = ' ';
        protected const char Quote = '"';
        protected const char At = '@';
        protected const string UNK = "*UNK";

        /// <summary>
        /// Derived classes can raise this; below the count, ToString renders an empty string.
        /// </summary>
        protected int MinimalNumberOfParams { get; set; } = 1;
        public string Key { get; }

        public UdcpCommandKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException("Key cannot be NULL, empty or a whitespace.", nameof(key));
            }

            Key = key;
        }

        /// <summary>
        /// This getter-only property is never assigned here, so it yields null unless a derived
        /// class overrides it.
        /// </summary>
        public virtual IList<string> Parameters { get; }

        public override string ToString()
        {
            var command = string.Empty;

            // The null-conditional Count makes the comparison false when Parameters is null, so
            // such a key renders as an empty string.
            if (Parameters?.Count >= MinimalNumberOfParams)
            {
                var commandText = new List<string>();
                
                commandText.Add($"{At}{Key}");

                foreach (var parameter in Parameters)
                {
                    commandText.Add(parameter);
                }

                command = string.Join(string.Format("{0}", Space), commandText.ToArray());
            }

            return command;
        }

        /// <summary>
        /// Wraps a value in double quotes for use as a parameter; any quote characters already
        /// inside it are left as they are.
        /// </summary>
        public string AddQuotes(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            return $"{Quote}{value}{Quote}";
        }
    }
}
