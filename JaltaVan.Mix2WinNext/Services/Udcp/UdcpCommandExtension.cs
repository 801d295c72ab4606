/*
 * A command key that renders without the @ prefix: the key followed by its parameters, separated
 * by spaces.
 */
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpCommandExtension : UdcpCommandKey
    {
        public UdcpCommandExtension(string key) : base(key)
        {
        }

        public override string ToString()
        {
            var command = string.Empty;

            // Renders nothing when there are fewer parameters than MinimalNumberOfParams (1 unless
            // a derived class changes it), so UdcpCommandBlock leaves such a key out.
            if (Parameters.Count >= MinimalNumberOfParams)
            {
                var commandText = new List<string>();

                commandText.Add(Key ?? String.Empty);

                foreach (var parameter in Parameters)
                {
                    commandText.Add(parameter);
                }
                
                command = string.Join(string.Format("{0}", Space), commandText.ToArray());
            }

            return command;
        }
    }
}
