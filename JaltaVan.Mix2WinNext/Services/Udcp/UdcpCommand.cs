/*
 * Base for command objects, each of which owns a fresh, empty command block. It also gives derived
 * classes the set of command key names.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpCommand : IUdcpCommand
    {
        public IUdcpCommandBlock CommandBlock { get; }

        public UdcpCommand()
        {
            CommandBlock = new UdcpCommandBlock();
        }

        protected enum CommandKey
        {
            RUN,
            END,
            WGH,
            UNT,
            LQT,
            PRD,
            BAS,
            CAN,
            CNX,
            CNT,
            CHECK_CNX,
            CHECK_CNT,
            ACX,
            ACT,
            SHL,
            PNC,
            EXT
        }
    }
}
