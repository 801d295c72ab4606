using System;


namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers.Abstracts
{
    /// <summary>
    /// Holds general abstract props and methods for packets to and from (AFA)
    /// </summary>
    public abstract class PacketBase
    {
        #region Constants
        /// <summary>
        /// Header 1
        /// </summary>
        protected const byte Header1 = 0xCD;

        /// <summary>
        /// Header 2
        /// </summary>
        protected const byte Header2 = 0xCD;
        #endregion

        /// <summary>
        /// Type of operation targeted towards the device
        /// </summary>
        public Enumerations.ConversationIds ConversationId { get; set; }
        
        /// <summary>
        /// Length of the payload which we want to send to the AFA
        /// </summary>
        public byte PayLoadDataLength => (byte)PayloadData.Length;

        /// <summary>
        /// Data which is to be send alooooong
        /// </summary>
        public byte[] PayloadData { get; set; } = new byte[0];

        /// <summary>
        /// CRC32 checksum
        /// </summary>
        public uint CheckSum { get; set; }

        /// <summary>
        /// Retrieves payload as a string to make debugging nice and easy
        /// </summary>
        public string PayloadAsString => BitConverter.ToString(this.PayloadData);

        /// <summary>
        /// Provides a quick way to calculate a CRC32 value for a given byte array
        /// </summary>
        protected uint CalculateCrc32(byte[] bytes, int offset, int length)
        {
            // Reflected polynomial 0xEDB88320, processed one bit at a time from the low end. The
            // register starts at 0 and the result is not inverted. Changing either changes every
            // checksum, and the comparison in CommandResponsePacket would then fail.
            uint crc = 0;
            // Reads bytes offset through offset + length - 1. The caller must keep that range
            // inside the array.
            for (int bytePointer = offset; bytePointer < offset + length; bytePointer++)
            {
                crc = crc ^ bytes[bytePointer];

                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 0x0000001) == 0x0000001)
                    {
                        crc = (crc >> 1) ^ 0xEDB88320;
                    }
                    else
                    {
                        crc = crc >> 1;
                    }
                }
            }

            return crc;
        }
    }
}
