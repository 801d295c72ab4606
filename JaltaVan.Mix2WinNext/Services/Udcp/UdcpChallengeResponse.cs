/*
 * Holds a challenge response string and renders it, through ToString, as a "[Reply]" section
 * header followed by a single Response= line.
 */
using System;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpChallengeResponse : IUdcpChallengeResponse
    {
        public string ChallengeResponse { get; }

        public UdcpChallengeResponse(string challengeResponse)
        {
            this.ChallengeResponse = challengeResponse;
        }

        public override string ToString()
        {
            return $"[Reply]{Environment.NewLine}Response={this.ChallengeResponse}";
        }
    }
}
