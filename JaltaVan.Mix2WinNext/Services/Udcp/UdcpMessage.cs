/*
 * Builds a read-only message from a parsed configuration. Code, dialog type, buttons, text and
 * challenge come from its "Msg" section, and the text is then filled in from "MsgValues". A null
 * configuration throws ArgumentNullException.
 */
using System;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums;
using SharpConfig;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpMessage : IUdcpMessage
    {
        public UdcpMessage(Configuration config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            var msg = config["Msg"];
            var msgValues = config["MsgValues"];

            this.MessageId = msg["Code"].StringValue.ParseAsInt();
            this.DialogType = (DialogType)(msg["DlgType"].StringValue.ParseAsInt());
            this.ButtonCode = msg["Buttons"].StringValue.ParseAsInt();
            this.MessageText = msg["Msg"].StringValue;
            this.FfmChallenge = msg["Challenge"].StringValue;

            // Text is expanded only when present: each "<brk>" becomes a newline, then for i from
            // 1 to Count each "$i$" is replaced by Parm{i}. For example, "Level $1$<brk>low" with
            // Count 1 and Parm1 "A" gives "Level A", a newline, then "low".
            if (!string.IsNullOrEmpty(this.MessageText))
            {
                this.MessageText = this.MessageText.Replace("<brk>", Environment.NewLine);

                var count = msgValues["Count"].StringValue;

                // An empty Count leaves any placeholders in the text untouched.
                if (!string.IsNullOrEmpty(count))
                {
                    for (var i = 1; i <= count.ParseAsInt(); i++)
                    {
                        MessageText = MessageText.Replace(string.Format("${0}$", i), msgValues[$"Parm{i}"].StringValue);
                    }
                }
            }
        }

        public int MessageId { get; }

        public DialogType DialogType { get; }

        public int ButtonCode { get; }

        public string MessageText { get; }

        public string FfmChallenge { get; }
        public override string ToString()
        {
            return
                $"MessageId: {MessageId}{Environment.NewLine}DialogType: {DialogType}{Environment.NewLine}ButtonCode: {ButtonCode}{Environment.NewLine}MessageText: {MessageText}";
        }
    }
}
