/*
 * Holds the button a reply carries, Blue when none is given, and renders it as a "[Reply]" section
 * whose Button= line holds the enum's integer value.
 */
using System;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpReply : IUdcpReply
    {
        public UdcpReply()
            : this(ButtonCode.Blue)
        {
        }

        public UdcpReply(ButtonCode buttonCode)
        {
            this.ButtonCode = buttonCode;
        }

        public ButtonCode ButtonCode { get; }

        public override string ToString()
        {
            return $"[Reply]{Environment.NewLine}Button={(int)this.ButtonCode:d}";
        }
    }
}
