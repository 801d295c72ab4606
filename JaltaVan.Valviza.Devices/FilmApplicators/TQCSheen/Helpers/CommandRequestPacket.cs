using System;

using JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers.Abstracts;


namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers
{
    /// <summary>
    /// Command request packet
    /// </summary>
    public class CommandRequestPacket : PacketBase
    {
        /// <summary>
        /// For constructor
        /// </summary>
        public CommandRequestPacket(Enumerations.ConversationIds conversationId, Enumerations.RequestPacketTypes packetType)
        {
            ConversationId = conversationId;
            PacketType = packetType;
        }

        /// <summary>
        /// Type of the request packet
        /// </summary>
        public Enumerations.RequestPacketTypes PacketType { get; }

        /// <summary>
        /// Command to send to the TekArtis AFA
        /// </summary>
        public ushort CommandId { get; set; }

        /// <summary>
        /// Is the request ok?
        /// Checks the combination of packet type and command Id
        /// </summary>
        public bool RequestIsValid
        {
            // Only the two conversation ids with the get or set packet types are accepted; any
            // other pairing is invalid. CommandId is cast to that conversation's command enum and
            // must appear in its read or write list.
            get
            {
                // Check for matching commands with read or write requests
                if (ConversationId == 0 && PacketType == Enumerations.RequestPacketTypes.SetAFAValueRequest)
                {
                    return Enumerations.MainBoardWriteCommands.Contains((Enumerations.MainBoardCommands)CommandId);
                }

                if (ConversationId == 0 && PacketType == Enumerations.RequestPacketTypes.GetAFAValueRequest)
                {
                    return Enumerations.MainBoardReadCommands.Contains((Enumerations.MainBoardCommands)CommandId);
                }

                if (ConversationId == Enumerations.ConversationIds.HeatedBedOption && PacketType == Enumerations.RequestPacketTypes.SetAFAValueRequest)
                {
                    return Enumerations.HeatedBedOptionWriteCommands.Contains((Enumerations.HeatedBedOptionCommands)CommandId);
                }

                if (ConversationId == Enumerations.ConversationIds.HeatedBedOption && PacketType == Enumerations.RequestPacketTypes.GetAFAValueRequest)
                {
                    return Enumerations.HeatedBedOptionReadCommands.Contains((Enumerations.HeatedBedOptionCommands)CommandId);
                }
                
                return false;
            }
        }

        /// <summary>
        /// Converts the current setup CommandResponse packet into a bytes array that can be sent as is to the TekArtis AFA
        /// </summary>
        /// <returns>Bytes array that can be sent as is to the TekArtis AFA</returns>
        public byte[] RequestBytes()
        {
            // Creates zeroed bytes array of the right size
            byte[] request = new byte[11 + PayLoadDataLength];

            // Adds the headers (2x 0xCD)
            request[0] = PacketBase.Header1;
            // Layout: two headers, conversation id, packet type, length, two command bytes,
            // payload and four CRC bytes, hence 11 plus the payload. For a 3-byte payload the
            // array is 14 bytes and the length byte holds 5. Payloads above 253 bytes wrap the
            // length byte.
            request[1] = PacketBase.Header2;

            // Adds the conversation id
            request[2] = (byte)ConversationId;

            // Adds the command packet type
            request[3] = (byte)PacketType;

            // Adds the length of the payload
            request[4] = (byte)(PayLoadDataLength + 2); // We need to add 2 bytes used for command

            // Adds the command
            byte[] tempCommand = BitConverter.GetBytes(CommandId);
            // BitConverter uses machine byte order, so on little-endian hardware the low byte of
            // CommandId goes first.
            request[5] = tempCommand[0];
            request[6] = tempCommand[1];
            
            // Adds the payload
            Array.Copy(PayloadData, 0, request, 7, PayLoadDataLength);
            
            // Adds the CRC32 (4 bytes)
            byte[] bytes = BitConverter.GetBytes(CalculateCrc32(request, 0, request.Length - 4));
            // The CRC covers every byte before it, headers included: 10 bytes for a 3-byte
            // payload. It is also stored in machine byte order.
            Array.Copy(bytes, 0, request, request.Length - 4, 4);

            return request;
        }
    }
}
