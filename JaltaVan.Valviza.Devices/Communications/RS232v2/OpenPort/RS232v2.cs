using System;
using System.ComponentModel;
using JaltaVan.Valviza.Devices.Communications.RS232;

namespace JaltaVan.Valviza.Devices.Communications.RS232v2.OpenPort
{
#region Enumerations

	/// <summary>
	/// Defines the values for the stop bits
	/// </summary>
	[Flags]
	public enum StopBits
	{
		/// <summary>
		/// 1 stop bit
		/// </summary>
		[Description("1")]
		One = 1,
		/// <summary>
		/// 1.5 stop bits
		/// </summary>
		[Description("1.5")]
		OnePointFive = 2,
		/// <summary>
		/// 2 stop bits
		/// </summary>
		[Description("2")]
		Two = 4
	}

	/// <summary>
	/// Defines the values for the <see cref="RS232v2.Parity" /> property
	/// </summary>
	public enum Parity : int
	{
		/// <summary>
		/// No parity
		/// </summary>
		[Description("None")]
		None = 0,
		/// <summary>
		/// Odd parity
		/// </summary>
		[Description("Odd")]
		Odd = 1,
		/// <summary>
		/// Even parity
		/// </summary>
		[Description("Even")]
		Even = 2,
		/// <summary>
		/// Mark parity
		/// </summary>
		[Description("Mark")]
		Mark = 3,
		/// <summary>
		/// Space parity
		/// </summary>
		[Description("Space")]
		Space = 4
	}

	/// <summary>
	/// Defines values for the <see cref="RS232v2.Handshake" /> property
	/// </summary>
	public enum Handshake
	{
		/// <summary>
		/// No flow control
		/// </summary>
		[Description("None")]
		None = 0,
		/// <summary>
		/// XON/XOFF flow control
		/// </summary>
		[Description("Xon/Xoff")]
		XOnXOff = 1,
		/// <summary>
		/// RTS flow control
		/// </summary>
		[Description("RTS")]
		RequestToSend = 2,
		/// <summary>
		/// XON/XOFF and RTS flow control
		/// </summary>
		[Description("Xon/RTS")]
		RequestToSendXOnXOff = 3
	}

	/// <summary>
	/// Enumeration that determines the different types of errors thrown by a SerialPort.
	/// </summary>
	[Flags]
	public enum SerialErrors
	{
		/// <summary>
		/// Character Receive Overflow
		/// </summary>
		[Description("Receive Overflow")]
		RxOver = 0x01,
		/// <summary>
		/// Input Buffer Overrun
		/// </summary>
		[Description("Buffer Overrun")]
		Overrun = 0x02,
		/// <summary>
		/// Parity Error
		/// </summary>
		[Description("Parity Error")]
		RxParity = 0x04,
		/// <summary>
		/// Framing Error
		/// </summary>
		[Description("Framing Error")]
		Frame = 0x08,
		/// <summary>
		/// Transmit Buffer Full
		/// </summary>
		[Description("Transmit Full")]
		TxFull = 0x0100
	}

	/// <summary>
	/// Enumeration that indicates the type of characters that have been received from the SerialPort.
	/// </summary>
	[Flags]
	public enum SerialReceived
	{
		/// <summary>
		/// Character received on the reception.
		/// </summary>
		[Description("Received Chars")]
		ReceivedChars = 0x0001,
		/// <summary>
		/// End Of File Character Received.
		/// </summary>
		[Description("End of Receive")]
		EofReceived = 0x0002
	}

	/// <summary>
	/// Enumeration that indicates the type of pin changes that have been received from the SerialPort.
	/// </summary>
	[Flags]
	public enum SerialPinChanges
	{
		/// <summary>
		/// CTS Changed State
		/// </summary>
		[Description("CTS Changed")]
		CtsChanged = 0x0008,
		/// <summary>
		/// DSR Changed State
		/// </summary>
		[Description("DSR Changed")]
		DsrChanged = 0x0010,
		/// <summary>
		/// CD Changed State
		/// </summary>
		[Description("CD Changed")]
		CDChanged = 0x0020,
		/// <summary>
		/// A break was detected on input.
		/// </summary>
		[Description("Break")]
		Break = 0x0040,
		/// <summary>
		/// A ring indicator was detected.
		/// </summary>
		[Description("Ring")]
		Ring = 0x0100
	}
	
#endregion

#region Delegates

	/// <summary>
	/// Pin-change handler. SerialPinChanges members are distinct bits, so one value can report
	/// several lines at once. For example, CtsChanged | Ring is 0x0108. Test each member with a
	/// bitwise AND rather than comparing for equality.
	/// </summary>
	public delegate void SerialPinChangedEventHandler(object sender, SerialPinChangedEventArgs e);

	/// <summary>
	/// Error handler. SerialErrors keeps the CommErrorFlags bit values for the five errors it names
	/// (0x01, 0x02, 0x04, 0x08 and 0x0100). BREAK, IOE and MODE have no member here, so those bits
	/// stay unnamed after a cast.
	/// </summary>
	public delegate void SerialErrorEventHandler(object sender, SerialErrorEventArgs e);

	/// <summary>
	/// Receive handler. ReceivedChars is 0x0001 and EofReceived is 0x0002, so both can come in one
	/// value (0x0003). A check for one should not assume the other is absent.
	/// </summary>
	public delegate void SerialReceivedEventHandler(object sender, SerialReceivedEventArgs e);

#endregion

}
