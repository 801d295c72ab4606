/*
 * Defines the numeric code tables of the film applicator protocol: packet types, conversation ids,
 * device types, command ids, hardware status flags and special-response error codes. The static
 * read and write lists let CommandRequestPacket.RequestIsValid accept a command only when it
 * appears in the list matching both the conversation id and the request type. These values are
 * written into, or compared with, raw packet bytes, so their numbers must match what the device
 * sends and expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers
{
    public class Enumerations
    {
        /// <summary>
        /// Packet types for request
        /// </summary>
        public enum RequestPacketTypes : byte
        {
            ReadDeviceInfoRequest = 0x01,
            SetAFAValueRequest = 0x64,
            GetAFAValueRequest = 0x65,
        }

        /// <summary>
        /// Packet types for responses
        /// </summary>
        public enum ResponsePacketTypes : byte
        {
            /// <summary>
            /// Each response code is the bitwise complement of a request code: 0x65 pairs with
            /// 0x9A, 0x64 with 0x9B and 0x01 with 0xFE. ResponseIsValid accepts only these four
            /// values in byte 3.
            /// </summary>
            SpecialResponse = 0x00,
            SetAFAValueResponse = 0x9B,
            GetAFAValueResponse = 0x9A,
            ReadDeviceInfoResponse = 0xFE,
        }

        /// <summary>
        /// Command type
        /// </summary>
        public enum ConversationIds : byte
        {
            /// <summary>
            /// This value is written to byte 2 of each request. MainBoard is 0, which
            /// RequestIsValid tests as ConversationId == 0.
            /// </summary>
            MainBoard = 0x00,
            HeatedBedOption = 0x01,
        }

        /// <summary>
        /// DeviceType identification
        /// </summary>
        public enum DeviceTypes : ushort
        {
            AutomaticFilmApplicator = 0x14,
            WashabilityTester = 0x15,
            HeatedBed = 0x19
        }

        public enum LifterPostion : byte
        {
            Undefined = 0x00,
            A4 = 0x01,
            A3 = 0x02,
            Custom = 0x04,
            /// <summary>
            /// UNDEFINED is an alias sharing value 0 with Undefined, so ToString on a zero value
            /// may return either name.
            /// </summary>
            UNDEFINED = Undefined,
        }

        /// <summary>
        /// Read commands and their command id's
        /// </summary>
        public static List<MainBoardCommands> MainBoardReadCommands = new MainBoardCommands[]
        {
            MainBoardCommands.GetHardwareStatus,
            MainBoardCommands.Initialisation,
            MainBoardCommands.GetIsMoving,
            MainBoardCommands.GetPosition,
            MainBoardCommands.SetClamp,
            MainBoardCommands.SetVacuumPump,
            MainBoardCommands.SetVacuumValve,
            MainBoardCommands.GetLifterPosition
        }.ToList();

        /// <summary>
        /// Write commands and their id's
        /// </summary>
        public static List<MainBoardCommands> MainBoardWriteCommands = new MainBoardCommands[]
        {
            MainBoardCommands.Initialisation,
            MainBoardCommands.GenerateAudio,
            MainBoardCommands.MoveToBySpeed,
            MainBoardCommands.MoveToInTime,
            MainBoardCommands.MoveManual,
            MainBoardCommands.SetClamp,
            MainBoardCommands.SetVacuumPump,
            MainBoardCommands.SetVacuumValve
        }.ToList();

        /// <summary>
        /// Read commands and their command id's
        /// </summary>
        public static List<HeatedBedOptionCommands> HeatedBedOptionReadCommands = new HeatedBedOptionCommands[]
        {
            HeatedBedOptionCommands.GetHardwareStatus,
            HeatedBedOptionCommands.GetProbeTemperature
        }.ToList();

        /// <summary>
        /// Write commands and their id's
        /// </summary>
        public static List<HeatedBedOptionCommands> HeatedBedOptionWriteCommands = new HeatedBedOptionCommands[]
        {
            HeatedBedOptionCommands.SetBedTemperature
        }.ToList();

        /// <summary>
        /// Info
        /// </summary>
        public enum DeviceInfoCommands : ushort
        {
            SerialNumber = 0x00,
            FirmwareVersion = 0x01,
            HardwareVersion = 0x02,
            Name = 0x03,
            Manufacturer = 0x04,
            ManufacturedDate = 0x05,
            DeviceType = 0x66,
        }

        /// <summary>
        /// MainBoard Commands & Id's
        /// </summary>
        public enum MainBoardCommands : ushort
        {
            // TekSia
            GetHardwareStatus = 0x00,
            Initialisation = 0x02,
            GenerateAudio = 4,
            /// <summary>
            /// Command ids are ushort values that RequestBytes splits with BitConverter.GetBytes in
            /// the host's byte order. On a little-endian host, 0x0100 is sent as 0x00 then 0x01.
            /// </summary>
            MoveToBySpeed = 0x0100,
            MoveToInTime = 0x0101,
            MoveManual = 0x0103,
            StopMovement = 0x0108,
            GetIsMoving = 0x010A,
            GetPosition = 0x010B,
            /// <summary>
            /// Initialisation, SetClamp, SetVacuumPump and SetVacuumValve appear in both the read
            /// list and the write list, so RequestIsValid accepts them for get and set requests
            /// alike.
            /// </summary>
            SetClamp = 0x0300,
            SetVacuumPump = 0x0301,
            SetVacuumValve = 0x0302,
            GetLifterPosition = 0x0303
        }

        /// <summary>
        /// HardwareStatus Flags for the AFA MainBoard
        /// </summary>
        [Flags]
        public enum MainBoardHardwareStatus : uint
        {
            /// <summary>
            /// This is a flags enum, so a status word can combine bits; 0x0102 means
            /// MotorCarrierBlocked plus DeviceNotInitialized. Ok is 0, meaning no bit is set, so
            /// test it with equality, because HasFlag(Ok) is always true.
            /// </summary>
            Ok = 0x00,
            EmergencyButtonActivated = 0x01,
            DeviceNotInitialized = 0x02,
            NewAddOnDetected = 0x04,
            MotorCarrierBlocked = 0x0100,
            MotorClampBlocked = 0x0200,
            PaperLengthSensorChangedPosition = 0x0400,
        }

        /// <summary>
        /// HardwareStatus Flags for the HeatedBed option
        /// </summary>
        [Flags]
        public enum HeatedBedOptionHardwareStatus : uint
        {
            /// <summary>
            /// The heated bed uses the same flag scheme; 0x05 means SensorDisconnected together
            /// with Overheated.
            /// </summary>
            Ok = 0x00,
            SensorDisconnected = 0x01,
            DeviceNotInitialized = 0x02,
            Overheated = 0x04
        }

        /// <summary>
        /// HeatedBed option commands
        /// </summary>
        public enum HeatedBedOptionCommands : ushort
        {
            /// <summary>
            /// These ids overlap the main board ids: 0 is GetHardwareStatus in both, and 0x0300 is
            /// also SetClamp. Only the conversation id tells which set a command belongs to.
            /// </summary>
            GetHardwareStatus = 0x0000,
            SetBedTemperature = 0x0300,
            GetProbeTemperature = 0x0301,
        }

        /// <summary>
        /// Special response error values
        /// </summary>
        public enum SpecialResponseErrorValues : ushort
        {
            Ok = 0x00,
            UnknownError = 0x01,
            CommandCorrupt = 0x02,
            CommandOutOfSequence = 0x03,
            UnexpectedCommand = 0x04,
            DeviceBusy = 0x05,
            CommandNotSupported = 0x06,
            CommandEnumerationNotSupported = 0x07,
            BatchNotAvailable = 0x08,
            DataOutOfRange = 0x09,
            /// <summary>
            /// 0x0010 is sixteen. Codes 0x0A to 0x0F have no name here, so casting one of them
            /// yields an unnamed enum value.
            /// </summary>
            CmdModeNotSupported = 0x0010,
        }
    }
}
