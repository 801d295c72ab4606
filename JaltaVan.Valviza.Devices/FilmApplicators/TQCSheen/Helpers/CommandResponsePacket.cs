using System;

using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers.Abstracts;

namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers
{
    /// <summary>
    /// Reponse bytes from the FilmApplicator
    /// </summary>
    public class CommandResponsePacket : PacketBase
    {
        /// <summary>
        /// Backing field
        /// </summary>
        private byte[] _rawResponse = new byte[0];

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rawResponse">Response</param>
        public CommandResponsePacket(byte[] rawResponse)
        {
            // A null response keeps the empty raw array, which ResponseIsValid rejects on length.
            if (rawResponse != null)
            {
                _rawResponse = rawResponse;
                InterpreteResponse();
            }
        }

        /// <summary>
        /// Response packet type
        /// </summary>
        public Enumerations.ResponsePacketTypes PacketType { get; private set; }

        /// <summary>
        /// Raw response
        /// </summary>
        public byte[] RawResponse => _rawResponse;

        /// <summary>
        /// Is the packet valid?
        /// </summary>
        public bool ResponseIsValid
        {
            get
            {
                // Runs first, so indexes 2 and 3 below are known to exist in an array of at least
                // 9 bytes.
                if (!ValidateCommonValues())
                {
                    return false;
                }

                // Checking for packet type specific values
                if (_rawResponse[2] != (byte)Enumerations.ConversationIds.HeatedBedOption
                    && _rawResponse[2] != (byte)Enumerations.ConversationIds.MainBoard)
                {
                    return false;
                }

                if (_rawResponse[3] != (byte)Enumerations.ResponsePacketTypes.GetAFAValueResponse
                    && _rawResponse[3] != (byte)Enumerations.ResponsePacketTypes.SetAFAValueResponse
                    && _rawResponse[3] != (byte)Enumerations.ResponsePacketTypes.SpecialResponse
                    && _rawResponse[3] != (byte)Enumerations.ResponsePacketTypes.ReadDeviceInfoResponse)
                {
                    return false;
                }

                // So far all attributes fit
                return true;
            }
        }

        /// <summary>
        /// Sorts out the response into various properties
        /// </summary>
        private void InterpreteResponse()
        {
            // Cast to conversation id.
            if (_rawResponse.Length > 2)
            {
                // Each field is read only when the array reaches it. A short response leaves the
                // defaults, including the empty payload.
                ConversationId = (Enumerations.ConversationIds)_rawResponse[2];
            }

            // Cast to packet type for reponses
            if (_rawResponse.Length > 3)
            {
                PacketType = (Enumerations.ResponsePacketTypes)_rawResponse[3];
            }

            // Gets the length of the payload
            int payloadLength = 0;
            if (_rawResponse.Length > 4)
            {
                // The length byte counts the bytes from index 5 up to the CRC. Copying needs
                // Length above 5 plus that count: with length 2, an 8-byte response is copied,
                // though validation requires 11.
                payloadLength = _rawResponse[4];
            }

            // Retrieve payload only if there are enough bytes available
            if (_rawResponse.Length > 5 + payloadLength)
            {
                // Copies any payload available
                if (payloadLength > 0)
                {
                    PayloadData = new byte[payloadLength];
                    Array.Copy(_rawResponse, 5, PayloadData, 0, _rawResponse[4]);
                }
                else
                {
                    // Empty payload
                    PayloadData = new byte[0];
                }
            }
        }

        /// <summary>
        /// Validates general attributes available in any of the responses
        /// </summary>
        private bool ValidateCommonValues()
        {
            // Check for packet length
            if (_rawResponse.Length < 9)
            {
                // 9 bytes is the smallest frame: 5 leading bytes, an empty payload and 4 CRC
                // bytes.
                return false;
            }

            // Checking Headers
            if (_rawResponse[0] != Header1 || _rawResponse[1] != Header2)
            {
                return false;
            }

            // Checking PayLoadLength
            if (_rawResponse.Length - _rawResponse[4] < 9)
            {
                // Needs the 5 leading bytes, the payload and 4 CRC bytes, so a length byte of 2
                // requires at least 11 bytes. Longer arrays still pass, and the CRC is then read
                // from the last four bytes.
                return false;
            }

            // Check for CRC32
            uint sentCheckSum = BitConverter.ToUInt32(_rawResponse, _rawResponse.Length - 4);
            // The checksum comes from the final four bytes in machine byte order and covers every
            // byte before them.
            uint calculated = CalculateCrc32(_rawResponse, 0, _rawResponse.Length - 4);
            if (!sentCheckSum.Equals(calculated))
            {
                return false;
            }

            return true;
        }
    }
}
