/*
 * Collects command keys in the order they are added and renders them as one text block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpCommandBlock : IUdcpCommandBlock
    {
        private readonly List<IUdcpCommandKey> _commandKeys;

        public UdcpCommandBlock()
        {
            _commandKeys = new List<IUdcpCommandKey>();
        }

        public void AddCommandKey(IUdcpCommandKey commandKey)
        {
            _commandKeys.Add(commandKey);
        }

        public override string ToString()
        {
            var commandKeys = new List<string>();
            commandKeys.Add("@RUN");

            foreach (var commandKey in _commandKeys)
            {
                if (!string.IsNullOrEmpty($"{commandKey}"))
                {
                    commandKeys.Add($"{commandKey}");
                }
            }

            commandKeys.Add("@END");

            return string.Join(System.Environment.NewLine, commandKeys.ToArray());
        }
    }
}
