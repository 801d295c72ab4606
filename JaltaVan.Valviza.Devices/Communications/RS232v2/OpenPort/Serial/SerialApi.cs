using System;
using System.Collections.Generic;

namespace JaltaVan.Valviza.Devices.Communications.RS232v2.OpenPort.Serial
{
    #region Constants

    /// <summary>
    /// These are Win32 error codes. ERROR_IO_PENDING means an overlapped call is still in progress,
    /// not that it failed.
    /// </summary>
    enum APIErrors
    {
        ERROR_FILE_NOT_FOUND = 0x2,
        ERROR_INVALID_NAME = 0x7b,
        ERROR_ACCESS_DENIED = 0x5,
        ERROR_INVALID_HANDLE = 0x6,
        ERROR_IO_PENDING = 997
    }

    /// <summary>
    /// INFINITE and WAIT_FAILED share 0xFFFFFFFF, and the two WAIT_ABANDONED names share 0x80. The
    /// value alone cannot tell which name was meant, and ToString may return either one.
    /// </summary>
    enum APIConstants : uint
    {
        WAIT_OBJECT_0 = 0,
        WAIT_ABANDONED_0 = 0x80,
        WAIT_ABANDONED = 0x80,
        INFINITE = 0xFFFFFFFF,     // Infinite timeout
        WAIT_FAILED = 0xFFFFFFFF,  // Wait failed
    }

    [Flags]
    internal enum PCF : int
    {
        PCF_DTRDSR = 0x0001,       // Data-Terminal-Ready/Data-Set-Ready
        PCF_RTSCTS = 0x0002,       // Request-To-Send/Clear-To-Send
        PCF_RLSD = 0x0004,       // Receive-Line-Signal-Detect
        PCF_PARITY_CHECK = 0x0008,       // Parity Check
        PCF_XONXOFF = 0x0010,       // XON/XOFF Flow Control
        PCF_SETXCHAR = 0x0020,       // Settable XON/XOFF
        PCF_TOTALTIMEOUTS = 0x0040,       // Total Timeouts (non-comTM timeouts)
        PCF_INTTIMEOUTS = 0x0080,       // Interval Timeouts (non-comTM timeouts)
        PCF_SPECIALCHARS = 0x0100,       // Special Character support
        PCF_16BITMODE = 0x0200       // Sixteen-bit Mode
    }
    [Flags]
    public enum SEP : int
    {
        SEP_SERIALCOMM = 0x0001,       // Standard 9/25 Signal Serial Communication Device
    }
    /// <summary>
    /// These are capability bits, not rates, and bit order is not rate order. BAUD_128K is 0x10000,
    /// while the slower 115200 and 57600 sit above it at 0x20000 and 0x40000.
    /// </summary>
    [Flags]
    public enum BAUD : int
    {
        BAUD_075 = 0x0001,        // 75 baud
        BAUD_110 = 0x0002,        // 110 baud
        BAUD_134_5 = 0x0004,        // 134.5 baud
        BAUD_150 = 0x0008,        // 150 baud
        BAUD_300 = 0x0010,        // 300 baud
        BAUD_600 = 0x0020,        // 600 baud
        BAUD_1200 = 0x0040,        // 1200 baud
        BAUD_1800 = 0x0080,        // 1800 baud
        BAUD_2400 = 0x0100,        // 2400 baud
        BAUD_4800 = 0x0200,        // 4800 baud
        BAUD_7200 = 0x0400,        // 7200 baud
        BAUD_9600 = 0x0800,        // 9600 baud
        BAUD_14400 = 0x1000,        // 14400 baud
        BAUD_19200 = 0x2000,        // 19200 baud
        BAUD_38400 = 0x4000,   // 38400 baud
        BAUD_56K = 0x8000,      // 56K baud
        BAUD_128K = 0x10000, // 128K baud
        BAUD_115200 = 0x00020000, // 115200 baud
        BAUD_57600 = 0x00040000, // 57600 baud
        BAUD_USER = 0x10000000 // User defined baud rate
    }
    /// <summary>
    /// The trailing comments give the bit index. For example, SP_HANDSHAKING 0x0010 is bit 4.
    /// </summary>
    [Flags]
    internal enum SP : int
    {
        SP_PARITY = 0x0001,    // 0
        SP_BAUD = 0x0002,    // 1
        SP_DATABITS = 0x0004,    // 2
        SP_STOPBITS = 0x0008,    // 3
        SP_HANDSHAKING = 0x0010,    // 4
        SP_PARITY_CHECK = 0x0020,    // 5
        SP_RLSD = 0x0040
    } //6}
    public enum PST : int
    {
        PST_UNSPECIFIED = 0x0000,    // Unspecified 
        PST_RS232 = 0x0001,    // RS-232 Serial Port 
        PST_PARALLELPORT = 0x0002,    // Parallel Port 
        PST_RS422 = 0x0003,    // RS-422 Port 
        PST_RS423 = 0x0004,    // RS-423 Port 
        PST_RS449 = 0x0005,    // RS-449 Port 
        PST_MODEM = 0x0006,    // Modem 
        PST_FAX = 0x0021,    // Fax 
        PST_SCANNER = 0x0022,    // Scanner 
        PST_NETWORK_BRIDGE = 0x0100,    // Network Bridge 
        PST_LAT = 0x0101,    // LAT Protocol 
        PST_TCPIP_TELNET = 0x0102,    // TCP/IP Telnet Protocol 
        PST_X25 = 0x0103   // X.25 Standards 
    }
    [Flags]
    internal enum DB : int
    {
        DATABITS_5 = 0x0001,
        DATABITS_6 = 0x0002,
        DATABITS_7 = 0x0004,
        DATABITS_8 = 0x0008,
        DATABITS_16 = 0x0010,
        DATABITS_16X = 0x0020
    }
    /// <summary>
    /// Stop-bit and parity capabilities share one mask in separate ranges. Stop bits start at
    /// 0x00010000 and parity at 0x01000000, so both can be tested on one value.
    /// </summary>
    [Flags]
    internal enum SB : int
    {
        STOPBITS_10 = 0x00010000,
        STOPBITS_15 = 0x00020000,
        STOPBITS_20 = 0x00040000,
        PARITY_NONE = 0x01000000,
        PARITY_ODD = 0x02000000,
        PARITY_EVEN = 0x04000000,
        PARITY_MARK = 0x08000000,
        PARITY_SPACE = 0x10000000
    }
    /// <summary>
    /// These follow the same numeric order as OpenPort.Parity (0 to 4), so a cast maps each member
    /// to its namesake.
    /// </summary>
    public enum Parity : int
    {
        none,
        odd,
        even,
        mark,
        space
    }
    /// <summary>
    /// These are 0, 1 and 2, while OpenPort.StopBits uses the flags 1, 2 and 4. A direct cast would
    /// turn OpenPort One (1) into onePointFive.
    /// </summary>
    public enum StopBits : int
    {
        one,
        onePointFive,
        two
    }

    /// <summary>
    /// Value 3 is DsrDtr here but RequestToSendXOnXOff in OpenPort.Handshake, and value 2 means
    /// CtsRts here but RequestToSend there.
    /// </summary>
    public enum Handshake : int
    {
        none,
        XonXoff,
        CtsRts,
        DsrDtr
    }
    public enum RTSControlFlows : int
    {
        disable,
        enable,
        handshake,
        toggle,
    }
    public enum DTRControlFlows : int
    {
        disable,
        enable,
        handshake
    }
    [Flags]
    public enum CPS : uint
    {
        COMMPROP_INITIALIZED = 0xE73CF52E
    }
    /// <summary>
    /// Several error bits can be set together. For example, OVERRUN | FRAME is 0x000A.
    /// </summary>
    [Flags]
    public enum CommErrorFlags : int
    {
        RXOVER = 0x0001,  // Receive Queue Overflow
        OVERRUN = 0x0002,  // Receive Overrun Error
        RXPARITY = 0x0004,  // Receive Parity Error
        FRAME = 0x0008,  // Receive Framing Error
        BREAK = 0x0010,  // Break Detected
        TXFULL = 0x0100,  // TX Queue is Full
        IOE = 0x0400,  // I/O Device Error
        MODE = 0x8000   // Requested Mode Unsupported

    }
    /// <summary>
    /// There is no value 7. SETBREAK holds the line in break state until CLRBREAK is sent.
    /// </summary>
    internal enum CommEscapes : uint
    {

        SETXOFF = 1,       // Simulate XOFF received
        SETXON = 2,       // Simulate XON received
        SETRTS = 3,       // Set the RTS signal
        CLRRTS = 4,       // Clear the RTS signal
        SETDTR = 5,       // Set the DTR signal
        CLRDTR = 6,       // Clear the DTR signal
        SETBREAK = 8,       // Suspend characters transmission and place the line into break state until the CLRBREAK escape is processed. 
        CLRBREAK = 9,       // Restore the default behavior
        SETIR = 10,      // Set the device to Infrared (IR) mode
        CLRIR = 11       // Set the device to RS232 mode
    }
    [Flags]
    public enum CommModemStatusFlags
    {
        MS_CTS_ON = 0x0010,
        MS_DSR_ON = 0x0020,
        MS_RING_ON = 0x0040,
        MS_RLSD_ON = 0x0080,
    }

    internal enum EventFlags
    {
        EVENT_PULSE = 1,
        EVENT_RESET = 2,
        EVENT_SET = 3,
    }
    #endregion

    #region Structures
    /// <summary>
    /// The field order and widths follow the Win32 OVERLAPPED layout, so reordering or resizing
    /// breaks marshalling. UIntPtr and IntPtr keep fields pointer-sized on both 32-bit and 64-bit
    /// processes.
    /// </summary>
    struct OVERLAPPED
    {
        internal UIntPtr Internal;
        internal UIntPtr InternalHigh;
        internal UInt32 Offset;
        internal UInt32 OffsetHigh;
        internal IntPtr hEvent;
    }
    #endregion
}
