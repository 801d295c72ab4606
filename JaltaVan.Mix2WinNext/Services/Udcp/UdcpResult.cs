/*
 * Wraps a parsed UDCP result and reads its sections on demand. The constructor requires the
 * "General", "CanisterContents" and "MsgValues" sections, throwing when any is missing, and keeps
 * the optional "ErrorLog", "Features" and "Version" sections. Every property reparses those
 * sections on each access and returns a fresh value or list. Canister names prefer the colorant
 * configured for a canister id over the name in the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Models.Shared.Udcp;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
using SharpConfig;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpResult : IUdcpResult
    {
        /// <summary>
        /// Canister-to-colorant mapping that Canisters searches by CanisterId to name each
        /// canister.
        /// </summary>
        private readonly IList<CfgCanisterColorant> _configuredCanisterColorants;

        private readonly Section _general;
        private readonly Section _canisterContents;
        private readonly Section _messageValues;
        private readonly Section _errorLog;
        private readonly Section _features;
        private readonly Section _version;

        /// <summary>
        /// The canister loop stops below this bound, so ids 1 to 99 are read.
        /// </summary>
        private const int _maxNrOfCanisters = 100;

        public UdcpResult(Configuration config, IList<CfgCanisterColorant> configuredCanisterColorants)
        {
            // Must be non-null whenever any canister has an _ml value, since Canisters searches it
            // with FirstOrDefault.
            this._configuredCanisterColorants = configuredCanisterColorants;

            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            _general = config["General"];
            if (_general == null)
            {
                throw new InvalidOperationException("Invalid response file. Section General not found");
            }

            _canisterContents = config["CanisterContents"];
            if (_canisterContents == null)
            {
                throw new InvalidOperationException("Invalid response file. Section CanisterContents not found");
            }

            _messageValues = config["MsgValues"];
            if (_messageValues == null)
            {
                throw new InvalidOperationException("Invalid response file. Section MsgValues not found");
            }

            // These three sections are optional; when one is absent, the matching Errors, Features
            // or Version list comes back empty.
            _errorLog = config["ErrorLog"];
            _features = config["Features"];
            _version = config["Version"];
        }

        public int ResultCode => this._general["Result"].StringValue.ParseAsInt();

        public int? OutputCode
        {
            get
            {
                var output = this._general["Output"].StringValue;

                // An empty Output value gives null instead of being parsed, so callers can tell no
                // output apart from output code 0.
                return string.IsNullOrEmpty(output) ? (int?)null : output.ParseAsInt();
            }
        }

        public string MessageResult
        {
            get
            {
                var messageResult = this._general["MsgResult"].StringValue;

                // Uses the same expansion as message text: "<brk>" becomes a newline and "$1$" to
                // "$Count$" are replaced by Parm1 to ParmCount; an empty MsgResult is returned as
                // is.
                if (!string.IsNullOrEmpty(messageResult))
                {
                    messageResult = messageResult.Replace("<brk>", Environment.NewLine);
                    var count = this._messageValues["Count"].StringValue.ParseAsInt();

                    for (var i = 1; i <= count; i++)
                    {
                        messageResult = messageResult.Replace(string.Format("${0}$", i), this._messageValues[$"Parm{i}"].StringValue);
                    }
                }

                return messageResult;
            }
        }

        public IList<IUdcpCanister> Canisters
        {
            get
            {
                var canisters = new List<IUdcpCanister>();

                if (this._canisterContents != null)
                {
                    for (var canisterId = 1; canisterId < _maxNrOfCanisters; canisterId++)
                    {
                        // A canister exists only when its Canister_{id}_ml value is non-empty, and
                        // the other keys for that id are read only then.
                        if (!string.IsNullOrEmpty(this._canisterContents[$"Canister_{canisterId}_ml"].StringValue))
                        {
                            var cfgColorant =
                                _configuredCanisterColorants.FirstOrDefault(cc => cc.CanisterId == canisterId)
                                    ?.CfgColorant.ColorantName;

                            var quantity = Convert.ToInt32(this._canisterContents[$"Canister_{canisterId}_ml"].StringValue.ParseAsInt());
                            var size = this._canisterContents[$"Canister_{canisterId}_size_ml"].StringValue.ParseAsInt();
                            var warning = this._canisterContents[$"Canister_{canisterId}_warn_ml"].StringValue.ParseAsInt();
                            var minimal = this._canisterContents[$"Canister_{canisterId}_min_ml"].StringValue.ParseAsInt();
                            // The file's Canister_{id}_colorantName is the fallback when no
                            // configured colorant matches this id, or when the match has no
                            // colorant name.
                            if (cfgColorant == null)
                            {
                                cfgColorant = this._canisterContents[$"Canister_{canisterId}_colorantName"].StringValue;
                            }

                            var name = cfgColorant;
                            // Read from the _dosed_ul key, unlike the _ml keys used for quantity,
                            // size, warning and minimum.
                            var dosedQty = this._canisterContents[$"Canister_{canisterId}_dosed_ul"].StringValue.ParseAsInt();

                            // A size below 0 drops the canister even though its _ml value is
                            // present; for example, size "-1" with ml "500" adds nothing.
                            if (size > -1)
                            {
                                canisters.Add(new UdcpCanister(canisterId, quantity, size, warning, minimal, name, dosedQty));
                            }
                        }
                    }
                }

                return canisters;
            }
        }

        public IList<string> Errors
        {
            get
            {
                var errors = new List<string>();

                if (this._errorLog != null)
                {
                    // Error1, Error2 and so on are read in order, and reading stops at the first
                    // empty entry, so an empty Error3 hides Error4 and all later ones.
                    for (var errNum = 1; !string.IsNullOrEmpty(this._errorLog[$"Error{errNum}"].StringValue); errNum++)
                    {
                        errors.Add(this._errorLog[$"Error{errNum}"].StringValue);
                    }
                }

                return errors;
            }
        }

        public IList<string> Features
        {
            get
            {
                var features = new List<string>();

                if (this._features != null)
                {
                    // Uses the same scan as Errors over Text1, Text2 and so on; the first empty
                    // entry ends the list.
                    for (var featureNum = 1; !string.IsNullOrEmpty(this._features[$"Text{featureNum}"].StringValue); featureNum++)
                    {
                        features.Add(this._features[$"Text{featureNum}"].StringValue);
                    }
                }

                return features;
            }
        }

        public IList<string> Version
        {
            get
            {
                var versions = new List<string>();
                if (this._version != null)
                {
                    // Version parts use the same Text{n} keys as Features, but in their own
                    // "Version" section.
                    for (var versionPart = 1; !string.IsNullOrEmpty(this._version[$"Text{versionPart}"].StringValue); versionPart++)
                    {
                        versions.Add(this._version[$"Text{versionPart}"].StringValue);
                    }
                }

                return versions;
            }
        }
    }
}
