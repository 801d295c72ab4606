/*
 * Imports predefined substrates from an XML file and reports progress through messenger messages.
 * ProcessFile loads and deserializes the file as a background set. For each background,
 * ProcessBackground divides its reflection values by 100 and stores the result as a substrate plus
 * reflectance through the add command handler. Progress starts at 0 and always ends at 100,
 * whether the import succeeds or fails. Failures are logged and turned into a false result.
 */
using JaltaVan.Valviza.Standards;
using JaltaVan.Valviza.Standards.Base;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Common.Messages;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using System;
using System.IO;
using System.Xml;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class PredefinedSubstrateService : IPredefinedSubstrateService
    {
        private IMessengerService _messengerService;
        private readonly ICommandHandler<AddPredefinedSubstrateCommand> _addPredefinedSubstrateCommand;
        private ILogger _logger;

        public PredefinedSubstrateService(IMessengerService messengerService, ILogger logger, ICommandHandler<AddPredefinedSubstrateCommand> addPredefinedSubstrateCommand)
        {
            _messengerService = messengerService;
            _logger = logger;
            _addPredefinedSubstrateCommand = addPredefinedSubstrateCommand;
        }

        public bool ProcessFile(string fileName)
        {
            // FileInfo is built outside the try, so an invalid path throws to the caller before
            // any progress message is sent.
            FileInfo fileInfo = new FileInfo(fileName);
            _messengerService.BeginSend(new ProgressMessage(fileInfo.Name, 0));
            try
            {
                XmlDocument d = new XmlDocument();
                // With no resolver, external resources such as DTDs or entities named in the file
                // are not fetched while loading.
                d.XmlResolver = null;
                d.Load(fileName);
                BackgroundSet backgroundSet = BaseSerialization<BackgroundSet>.Deserialize(d);
                int count = backgroundSet.Backgrounds.Length;
                // Progress is i × 100 / count in integer math, so four backgrounds report 0, 25,
                // 50 and 75 before the final 100; an empty set sends 0 then 100 and returns true.
                for (int i = 0; i < count; i++)
                {
                    _messengerService.BeginSend(new ProgressMessage(fileInfo.Name, (i * 100 / count)));
                    ProcessBackground(backgroundSet.Backgrounds[i]);
                }
                _messengerService.BeginSend(new ProgressMessage(fileInfo.Name, 100));
                return true;
            }
            catch (Exception ex)
            {
                // Backgrounds handled before the exception stay added; the method then reports 100
                // and returns false.
                _logger.LogError(ex);
            }
            _messengerService.BeginSend(new ProgressMessage(fileInfo.Name, 100));
            return false;
        }

        private void ProcessBackground(Background background)
        {
            // Divides both arrays in place by 100, for example 45 becomes 0.45; the SCE array must
            // be at least as long as the main one or indexing throws.
            for (int i = 0; i < background.Reflections.Reflections.Length; i++)
            {
                background.Reflections.Reflections[i] /= 100d;
                background.Reflections.ReflectionsSCE[i] /= 100d;
            }

            // Serialized after the scaling, so the stored Data holds the divided values.
            string reflectionsXML = BaseSerialization<Reflections>.Serialize(new Reflections() { ReflectionsData = background.Reflections }).OuterXml;

            // Lab components map in order to CieL, Ciea and Cieb, and RGB becomes two hex digits
            // per channel, for example 255, 128, 0 gives "FF8000".
            AddPredefinedSubstrateCommand cmd = new AddPredefinedSubstrateCommand(
                new Substrate()
                {
                    SubstrateId = background.Id,
                    Name = background.Name
                },
                new Reflectance()
                {
                    Acc = "",
                    CieL = background.Reflections.D65CIE10Gloss.Lab[0],
                    Ciea = background.Reflections.D65CIE10Gloss.Lab[1],
                    Cieb = background.Reflections.D65CIE10Gloss.Lab[2],
                    Rgb = string.Format("{0:X2}{1:X2}{2:X2}",
                    background.Reflections.D65CIE10Gloss.RGB[0],
                    background.Reflections.D65CIE10Gloss.RGB[1],
                    background.Reflections.D65CIE10Gloss.RGB[2]),
                    GlossDataColor = null,
                    Gloss2014 = null,
                    Data = reflectionsXML
                });

            _addPredefinedSubstrateCommand.Handle(cmd);
        }
    }
}
